/*
 * Checks that a purchase JSON string carries a valid RSA signature under a public key given in
 * .NET XML key format. The JSON is encoded as UTF-8 and verified with SHA-1; a mismatch returns
 * false. Any exception, such as a malformed key, malformed base64 text or a null argument, is
 * logged and also returns false.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Controllers
{
    public static class GooglePlayPurchaseGuard
    {
        public static bool Verify(string purchaseJson, string base64Signature, string xmlPublicKey)
        {
            using (var rsaProvider = new RSACryptoServiceProvider())
            {
                try
                {
                    rsaProvider.FromXmlString(xmlPublicKey);
                    var signature = Convert.FromBase64String(base64Signature);
                    var sha = new SHA1Managed();
                    var purchaseJsonBytes = Encoding.UTF8.GetBytes(purchaseJson);
                    // RSACryptoServiceProvider.VerifyData checks a PKCS#1 v1.5 signature over the
                    // hash of these bytes.
                    return rsaProvider.VerifyData(purchaseJsonBytes, sha, signature);
                }
                catch (Exception ex)
                {
                    Debug.Log(ex);
                }
                return false;
            }
        }
    }
}
