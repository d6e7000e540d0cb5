/*
 * Checks GooglePlayPurchaseGuard.Verify against a purchase string signed with SHA-1 and PKCS#1
 * padding by a fresh 2048-bit RSA key. The public half is passed in as RSA XML. Only the unchanged
 * purchase with its own key's signature passes.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Controllers;
using Xunit;

namespace Game.Tests
{
    public class PurchaseGuardTests
    {
        [Fact]
        public void AcceptsOnlyAnUnchangedPurchaseSignedWithTheMatchingKey()
        {
            // A throwaway key pair made for this test; the game holds no key.
            using (var rsa = RSA.Create(2048))
            using (var otherRsa = RSA.Create(2048))
            {
                const string purchase = "{\"productId\":\"money_pack\",\"purchaseState\":0}";
                string signature = Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(purchase), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
                string otherSignature = Convert.ToBase64String(otherRsa.SignData(Encoding.UTF8.GetBytes(purchase), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
                string publicKey = rsa.ToXmlString(false);

                Assert.True(GooglePlayPurchaseGuard.Verify(purchase, signature, publicKey));
                // A changed purchase, a signature from another key and a string that is not a key
                // all have to return false rather than throw.
                Assert.False(GooglePlayPurchaseGuard.Verify(purchase.Replace("0}", "1}"), signature, publicKey));
                Assert.False(GooglePlayPurchaseGuard.Verify(purchase, otherSignature, publicKey));
                Assert.False(GooglePlayPurchaseGuard.Verify(purchase, signature, "not a key"));
            }
        }
    }
}
