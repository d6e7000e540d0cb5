// Stand-in of the app store's in-app billing for running the game here: the store can't be had, so
// every purchase is answered unpaid, with no purchase data and no signature, and nothing is charged.
using System;

namespace InAppBilling
{
    /// <summary>
    /// The store's answer to a purchase: whether it was paid and, when paid, the purchase's data and
    /// the store's signature of it.
    /// </summary>
    public class PurchaseAnswer
    {
        public string ProductId;
        public bool Paid;
        public string PurchaseJson;
        public string Signature;
    }

    public static class InAppStore
    {
        public static void Purchase(string productId, Action<PurchaseAnswer> onAnswer)
        {
            onAnswer(new PurchaseAnswer { ProductId = productId, Paid = false });
        }
    }
}
