/*
 * Keeps the in-memory lists of products and currencies and changes their stock and equipped state.
 * The lists are created in Awake, so the Add, Find, Give and Take methods that touch them need
 * Awake to have run first. Give and Take adjust stock directly, and Enough checks a balance before
 * a currency is spent. Equip and IsEquipped both require positive stock. The lookup methods scan
 * the lists in insertion order and return the first match.
 */
using System;
using System.Collections.Generic;

namespace AlbeTix.Store
{
    public class Store : UnityEngine.MonoBehaviour
    {

        private List<Product> m_products;
        private List<Currency> m_currencies;

        public virtual List<Product> products { get { return m_products; } }
        public virtual List<Currency> currencies { get { return m_currencies; } }

        private bool m_initialized = false;
        public virtual bool initialized { get { return m_initialized; } }
        #region Loop
        protected virtual void Awake()
        {
            // The flag makes the lists be created only once, so a later Awake leaves existing
            // items in place.
            if (!m_initialized)
            {
                m_products = new List<Product>();
                m_currencies = new List<Currency>();
                m_initialized = true;
            }
        }

        protected virtual void OnEnabled()
        {

        }

        protected virtual void OnDisabled()
        {

        }

        protected virtual void Start()
        {

        }

        protected virtual void OnDestroy()
        {

        }
        #endregion

        #region Setup
        public virtual bool AddCurrency(Currency c)
        {
            if (c == null)
                return false;
            currencies.Add(c);
            return true;
        }

        /// <summary>
        /// AddCurrency(Currency) skips null items inside collection, and the result is true
        /// whenever collection itself is not null.
        /// </summary>
        public virtual bool AddCurrency(IEnumerable<Currency> collection)
        {
            if (collection == null)
                return false;
            foreach (Currency c in collection)
            {
                AddCurrency(c);
            }
            return true;
        }

        public virtual bool AddProduct(Product p)
        {
            if (p == null)
                return false;
            products.Add(p);
            return true;
        }

        public virtual bool AddProduct(IEnumerable<Product> collection)
        {
            if (collection == null)
                return false;
            foreach (Product p in collection)
            {
                AddProduct(p);
            }
            return true;
        }

        /// <summary>
        /// Returns false when p was not in the list.
        /// </summary>
        public virtual bool RemoveProduct(Product p)
        {
            if (p == null)
                return false;
            return products.Remove(p);
        }

        #endregion

        #region Products
        public virtual Product FindProduct(string id)
        {
            foreach (var t in m_products)
            {
                if (t.id == id)
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>
        /// A null or empty iap gives null without scanning. Otherwise the first product whose
        /// iapIdProvider contains iap is returned.
        /// </summary>
        public virtual Product FindProductByIAPId(string iap)
        {
            if (iap != null && iap.Length > 0)
            {
                foreach (var t in m_products)
                {
                    if (t.iapIdProvider.Contains(iap))
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gives null both when no product has id and when the found product is not a T.
        /// </summary>
        public virtual T FindProduct<T>(string id) where T : Product
        {
            Product t = FindProduct(id);
            if (t is T)
            {
                return (T)t;
            }
            return null;
        }
        #endregion

        #region Give
        /// <summary>
        /// Unlike the product overload, this one accepts a zero quantity and returns true. A
        /// negative quantity lowers stock.
        /// </summary>
        public virtual bool Give(Currency c, float quantity)
        {
            if (c == null)
                return false;
            c.stock += quantity;
            return true;
        }
        /// <summary>
        /// Products are searched before currencies, so an id used by both always goes to the
        /// product. Returns false when neither list has the id.
        /// </summary>
        public virtual bool Give(string id, float quantity)
        {
            Product p = FindProduct(id);
            if (p != null)
            {
                return Give(p, quantity);
            }
            else
            {
                Currency c = FindCurrency(id);
                if (c != null)
                    return Give(c, quantity);
                else
                    return false;
            }
        }
        public virtual bool Give(Product product, float quantity)
        {
            if (product == null)
                return false;
            // Zero is refused so the caller sees false, which also makes a transaction with stock
            // 0 fail.
            if (quantity == 0)
                return false;
            product.stock += quantity;
            return true;
        }
        #endregion

        #region Take
        public virtual bool Take(Product product, float quantity)
        {
            if (product == null)
                return false;
            if (quantity == 0)
                return false;
            // Stock must cover the amount. With stock 2, taking 3 returns false and leaves stock
            // at 2, while taking 2 leaves 0.
            if (product.stock < quantity)
                return false;

            product.stock -= quantity;

            if (product.stock <= 0 && this.IsEquipped(product))
            {
                this.Unequip(product);
            }

            return true;
        }

        /// <summary>
        /// Spends currency only when Enough passes. With stock 10, taking 10 leaves 0, while taking
        /// 11 returns false and changes nothing.
        /// </summary>
        public virtual bool Take(Currency exchange, float quantity)
        {
            if (exchange == null)
                return false;
            if (Enough(exchange, quantity))
            {
                exchange.stock -= quantity;
                return true;
            }
            return false;
        }

        public virtual bool Enough(Currency exchange, float quantity)
        {
            if (exchange == null)
                return false;
            if (exchange.stock < quantity)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Equip
        /// <summary>
        /// Stock of zero or less reports not equipped, whatever the equipped flag holds.
        /// </summary>
        public virtual bool IsEquipped(Product t)
        {
            if (t == null)
                return false;
            if (t.stock <= 0)
                return false;
            return t.equipped;
        }
        public virtual bool Equip(Product t)
        {
            if (t == null)
                return false;
            // An item with no stock can't be equipped.
            if (t.stock <= 0)
                return false;
            t.equipped = true;
            return true;
        }
        public virtual bool Unequip(Product t)
        {
            if (t == null)
                return false;
            // Returns false when the item is already unequipped, so the result tells whether
            // anything changed.
            if (!t.equipped)
                return false;
            t.equipped = false;
            return true;
        }
        #endregion

        #region Tools
        public virtual Currency FindCurrency(string id)
        {
            foreach (var t in m_currencies)
            {
                if (t.id == id)
                {
                    return t;
                }
            }
            return null;
        }
        #endregion
    }
}
