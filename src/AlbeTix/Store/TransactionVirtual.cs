/*
 * Buys stock of a product with a virtual currency. The cost is price times stock and is checked
 * with Enough. The product is then given and the currency taken. The result goes to an optional
 * callback before Excecute returns.
 */
using UnityEngine;

namespace AlbeTix.Store
{
    public class TransactionVirtual
    {
        public delegate void ExcecuteDelegate(TransactionVirtual transaction, bool success);

        private float m_price;
        private float m_stock;

        private Product m_product;
        private Currency m_currency;

        private bool m_buyOnce;

        public TransactionVirtual(float price, float stock, Product Product, Currency currency, bool buyOnce)
        {
            this.price = price;
            this.exchange = currency;
            this.stock = stock;
            this.product = Product;
            this.buyOnce = buyOnce;
        }

        public float price { get { return m_price; } set { m_price = value; } }
        public float stock { get { return m_stock; } set { m_stock = value; } }
        public Product product { get { return m_product; } set { m_product = value; } }
        public Currency exchange { get { return m_currency; } set { m_currency = value; } }
        public bool buyOnce { get { return m_buyOnce; } set { m_buyOnce = value; } }

        public void Excecute(Store store, ExcecuteDelegate callback)
        {
            if (buyOnce && product.IsBought())
            {
                if (callback != null)
                    callback(this, false);
                return;
            }

            bool success = false;
            // For price 10 and stock 3 the currency needs at least 30. With 25, nothing changes
            // and the callback gets false.
            if (store.Enough(exchange, price * stock))
            {
                // The product is given only after funds are checked, and the currency is taken
                // only after Give succeeds. So a refused Give, for example with zero stock, costs
                // nothing.
                if (store.Give(product, stock))
                {
                    if (store.Take(exchange, price * stock))
                    {
                        success = true;
                    }
                }
            }

            if (callback != null)
                callback(this, success);
        }
    }
}
