/*
 * Grants a product a fixed amount of stock at no cost through Store.Give. It refuses when the
 * transaction is buy-once and the product is already bought. The outcome goes to an optional
 * callback before Excecute returns.
 */
using UnityEngine;

namespace AlbeTix.Store
{
    public class TransactionFree
    {
        public delegate void ExcecuteDelegate(TransactionFree transaction, bool success);

        private float m_stock;

        private Product m_product;

        /// <summary>
        /// When true, a product whose IsBought is true is refused.
        /// </summary>
        private bool m_buyOnce;

        public TransactionFree(float stock, Product Product, bool buyOnce)
        {
            this.stock = stock;
            this.product = Product;
            this.buyOnce = buyOnce;
        }

        public float stock { get { return m_stock; } set { m_stock = value; } }
        public Product product { get { return m_product; } set { m_product = value; } }
        public bool buyOnce { get { return m_buyOnce; } set { m_buyOnce = value; } }

        public void Excecute(Store store, ExcecuteDelegate callback)
        {
            if (buyOnce && product.IsBought())
            {
                if (callback != null)
                    callback(this, false);
                return;
            }

            // Give returns false for a null product or a zero stock, and that result goes to the
            // callback.
            if (store.Give(product, stock))
            {
                if (callback != null)
                    callback(this, true);
            }
            else
            {
                if (callback != null)
                    callback(this, false);
            }
        }
    }
}
