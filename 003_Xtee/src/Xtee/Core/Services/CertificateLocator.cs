/*
 * Looks up an X.509 certificate by thumbprint in the Personal (My) store. It searches the current
 * user's store before the local machine's and returns the first match. If neither store has one,
 * it throws an exception naming the thumbprint.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Xtee.Core.Services
{
    public class CertificateLocator
    {
        public static X509Certificate2 Locate(string thumbprint)
        {
            X509Certificate2 certificate = null;
            foreach (var storeName in new[] { StoreName.My })
            {
                foreach (var storeLocation in new[] { StoreLocation.CurrentUser, StoreLocation.LocalMachine })
                {
                    var store = new X509Store(storeName, storeLocation);
                    store.Open(OpenFlags.ReadOnly);
                    // Spaces are removed from the requested thumbprint and the match ignores case,
                    // so "ab cd 01" finds a certificate whose thumbprint is "ABCD01".
                    certificate = store.Certificates.Cast<X509Certificate2>().FirstOrDefault(x => !String.IsNullOrEmpty(x.Thumbprint) && x.Thumbprint.Equals(thumbprint.Replace(" ", ""), StringComparison.InvariantCultureIgnoreCase));
                    if (certificate != null)
                    {
                        break;
                    }
                }
                if (certificate != null)
                {
                    break;
                }
            }
            if (certificate == null)
                throw new Exception(String.Format("Couldn't locate certificate for thumbprint {0}. Places looked Current User/Local Machine Personal store.", thumbprint));
            return certificate;
        }
    }
}
