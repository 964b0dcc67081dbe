// Stand-in for UnityEngine.Purchasing (codeless IAP): there is no store here. The store is never
// initialized and nothing is bought unless a test's own call sets initializationComplete or fires
// an IAPButton's events.
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        UserCancelled,
        DuplicateTransaction
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;

        public Product(string id)
        {
            definition = new ProductDefinition { id = id };
        }
    }

    public static class CodelessIAPStoreListener
    {
        public static bool initializationComplete;
    }

    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        [System.Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        [System.Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }
    }
}
