/*
 * Wraps Unity IAP. InitializePurchasing registers consumable products and starts UnityPurchasing
 * with this object as listener. OnInitialized keeps the controller and caches purchasable
 * products. BuyProductID starts one purchase whose outcome comes back through ProcessPurchase or
 * OnPurchaseFailed. Callbacks are kept in single fields and cleared after firing, so each request
 * reports once and a new request replaces one still pending. The controller and extension provider
 * are static and shared by every instance, while each instance has its own product cache.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

namespace UnityIAP
{
	/// <summary>
	/// Pairs a product id with its Google Play store id.
	/// </summary>
	public class UnityIAPProductIDs
	{
		public string id;
		public string id_google;
		public UnityIAPProductIDs( string pId, string pId_google)
		{
			id = pId;
			id_google = pId_google;
		}
	}
	public class UnityIAPPurchaser : MonoBehaviour, IStoreListener
	{
		private static UnityIAPPurchaser _instance;

		private List<Product> _products = new List<Product>();

        // Unity IAP objects 
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        private System.Action<bool> _InitializeCallback;

        private System.Action<bool> _SuccessCallback;

        private System.Action<int, string> _FailedCallback;

        public static UnityIAPPurchaser Instance 
		{ 
			get 
			{
				// The first scene instance found is cached, and the result is null when none
				// exists.
				if( _instance == null )
				{
					_instance = GameObject.FindObjectOfType<UnityIAPPurchaser>() ;
				}
				return _instance ; 
			} 
		}

		void Start()
		{
			if (m_StoreController == null)
			{
				
			}
		}

		public void InitializePurchasing( List<UnityIAPProductIDs> ids, System.Action<bool> callback)
		{
			_InitializeCallback = callback;
			// When already initialized it returns here, leaving callback stored but not invoked.
			if (IsInitialized()){return;}

			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach(var id in ids)
			{
				// Each product is registered as consumable, with id.id_google as its
				// GooglePlay-specific id.
				builder.AddProduct(id.id, ProductType.Consumable, new IDs(){{id.id_google, "GooglePlay"}});
			}
            UnityPurchasing.Initialize(this, builder);
		}

        private bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public void BuyProductID(string productId, System.Action<bool> SuccessCallback, System.Action<int, string> FailedCallback)
        {

            if (IsInitialized())
            {
                _SuccessCallback = SuccessCallback;
                _FailedCallback = FailedCallback;

                // The callbacks are set before the product check, so they replace earlier ones
                // even when this purchase does not start. In that case only a log line is written
                // and neither callback runs.
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {    
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // Restore is done only on Apple platforms, through IAppleExtensions; other platforms
            // just log.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");
                IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) => {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
            // Only products available to purchase are cached, and the price lookups below search
            // only this cache.
            foreach (var product in controller.products.all)
            {
                if (product.availableToPurchase)
                {
                    _products.Add(product);
                }
            }

            if (_InitializeCallback != null)
                _InitializeCallback(true);
            _InitializeCallback = null;
        }

        /// <summary>
        /// Only logs, and the initialize callback is not invoked on failure.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));


            // The success callback fires for any purchased product, without matching it to the id
            // passed to BuyProductID.
            if (_SuccessCallback != null)
                _SuccessCallback(true);
            _SuccessCallback = null;

            // Complete tells Unity IAP that the purchase is finished and need not be delivered
            // again.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // The error code is always 0, and the reason reaches the callback as its enum name.
            if (_FailedCallback != null)
                _FailedCallback(0, failureReason.ToString());
            _FailedCallback = null;

            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }

        /// <summary>
        /// Gives 0 when no cached product has id. The decimal localized price is cast to float, and
        /// the last match wins.
        /// </summary>
        public float GetProductPrice(string id)
        {
            float price = 0;
            foreach (var p in _products)
            {
                if (p.definition.id == id)
                {
                    price = (float)p.metadata.localizedPrice;
                }
            }
            return price;
        }

        /// <summary>
        /// Returns an empty string when no cached product has id.
        /// </summary>
        public string GetProductLocalizedPriceString(string id)
        {
            string price = string.Empty;
            foreach (var p in _products)
            {
                if (p.definition.id == id)
                {
                    price = p.metadata.localizedPriceString;
                }
            }
            return price;
        }
    }
}
