// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security). Receipts are the
// stand-in's own JSON: {"productId":"...","packageName":"<app identifier>","transactionId":"...",
// "purchaseTime":<unix ms>}. A receipt is valid when it parses and names this app; the key bytes
// are not used.
using System;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException()
        {
        }

        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public class CrossPlatformValidator
    {
        private readonly string appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.appBundleId = appBundleId;
        }

        // One receipt per valid purchase; throws IAPSecurityException for a malformed receipt or
        // one made for another app.
        public IPurchaseReceipt[] Validate(string receipt)
        {
            if (receipt == null)
            {
                throw new IAPSecurityException("no receipt");
            }
            StoreReceipt parsed;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(receipt))
                {
                    JsonElement root = document.RootElement;
                    if (root.ValueKind != JsonValueKind.Object)
                    {
                        throw new IAPSecurityException("receipt is not an object");
                    }
                    string packageName = root.GetProperty("packageName").GetString();
                    if (!string.Equals(packageName, appBundleId, StringComparison.Ordinal))
                    {
                        throw new IAPSecurityException("receipt is for another app: " + packageName);
                    }
                    parsed = new StoreReceipt(
                        root.GetProperty("productId").GetString(),
                        DateTimeOffset.FromUnixTimeMilliseconds(root.GetProperty("purchaseTime").GetInt64()).UtcDateTime,
                        root.GetProperty("transactionId").GetString());
                }
            }
            catch (IAPSecurityException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Bad JSON, missing properties, wrong value kinds, out-of-range time.
                throw new IAPSecurityException("malformed receipt: " + e.Message);
            }
            if (parsed.productID == null || parsed.transactionID == null)
            {
                throw new IAPSecurityException("malformed receipt");
            }
            return new IPurchaseReceipt[] { parsed };
        }

        private class StoreReceipt : IPurchaseReceipt
        {
            public StoreReceipt(string productID, DateTime purchaseDate, string transactionID)
            {
                this.productID = productID;
                this.purchaseDate = purchaseDate;
                this.transactionID = transactionID;
            }

            public string productID { get; private set; }
            public DateTime purchaseDate { get; private set; }
            public string transactionID { get; private set; }
        }
    }
}
