/*
 * Buys stock of a product with real money through UnityIAPPurchaser, then gives that stock through
 * the store once the purchase reports back. Excecute keeps the store and callback in fields until
 * OnPurchaseSucceded or OnPurchaseFailed runs. This means one instance handles one purchase at a
 * time.
 */
using AlbeTix.Store;
using UnityEngine;

namespace UnityIAP
{
    public class TransactionIAP
    {
        public delegate void ExcecuteDelegate(TransactionIAP transaction, bool success);

        protected float m_stock;

        protected Product m_product;

        private bool m_buyOnce;

        private Store m_store;
        private ExcecuteDelegate m_callback;

        public TransactionIAP(Product product, float stock, bool buyOnce)
        {
            this.product = product;
            this.buyOnce = buyOnce;
            this.stock = stock;
        }

        public float stock { get { return m_stock; } set { m_stock = value; } }
        public Product product { get { return m_product; } set { m_product = value; } }
        public bool buyOnce { get { return m_buyOnce; } set { m_buyOnce = value; } }

        public virtual void Excecute(Store store, ExcecuteDelegate callback)
        {
            if (buyOnce && product.IsBought())
            {
                if (callback != null)
                {
                    callback(this, false);
                }
                return;
            }

            // If product is an IAP:
            if (product.IsIAP())
            {
                this.m_callback = callback;
                m_store = store;
                // Set -> Success | Failed [ product_id : string ]
                UnityIAPPurchaser.Instance.BuyProductID(product.id, this.OnPurchaseSucceded, this.OnPurchaseFailed);
            }
        }

        protected virtual void OnPurchaseSucceded(bool p)
        {
            // The bool from the purchaser is ignored. The callback gets the result of Give, so
            // zero stock reports false even after a completed purchase.
            bool success = m_store.Give(product, stock);
            if(m_callback != null)
            {
                m_callback(this, success);
                m_callback = null;
                m_store = null;
            }
        }

        protected virtual void OnPurchaseFailed(int codError, string message)
        {
            if(m_callback != null)
            {
                m_callback(this, false);
                m_callback = null;
                m_store = null;
            }
        }
    }
}
