using System.Collections.Generic;
using UnityEngine;

namespace AlbeTix
{
    namespace Store
    {
        /// <summary>
        /// An inventory item sold by the store. Stock is how many the player owns; any stock above
        /// zero counts as bought.
        /// </summary>
        [System.Serializable]
        public class Product
        {
            ///////////
            // PUBLIC
            ///////////
            ///
            #region Constructor
            public Product(string id, IAPIdProvider iapIdProvider, string name, string description, float quantity)
            {
                this.id = id;
                this.iapIdProvider = iapIdProvider;
                this.m_name = name;
                this.description = description;
                this.stock = quantity;
            }
            #endregion
            #region Props
            public string id
            {
                get { return m_id; }
                set { m_id = value; }
            }

            public string description
            {
                get { return m_description; }
                set { m_description = value; }
            }

            public float stock
            {
                get { return m_stock; }
                set { m_stock = value; }
            }

            public bool equipped
            {
                get { return m_equipped; }
                set { m_equipped = value; }
            }

            public IAPIdProvider iapIdProvider
            {
                get { return m_iapIdProvider; }
                set { m_iapIdProvider = value; }
            }
            #endregion
            #region Methods
            public virtual bool IsBought()
            {
                return stock > 0;
            }

            /// <summary>
            /// A product is sold for real money when it has a store id; the virtual items MyStore
            /// builds with an empty IAPIdProvider are not.
            /// </summary>
            public virtual bool IsIAP()
            {
                return iapIdProvider != null && iapIdProvider.AnyValidId();
            }

            #region Serialization
            public virtual Dictionary<string, string> Serialize()
            {
                // Same form as Currency: the stock, written with the current culture.
                return new Dictionary<string, string>() {
                { "Stock", stock.ToString() }
            };
            }

            public virtual bool Deserialize(Dictionary<string, string> keys)
            {
                // Returns false only for a null dictionary; when "Stock" is missing the stock is
                // left unchanged.
                if (keys == null) return false;

                if (keys.ContainsKey("Stock"))
                {
                    stock = float.Parse(keys["Stock"]);
                }
                return true;
            }

            #endregion

            #endregion
            //////////////
            // PRIVATE
            //////////////
            #region Variables
            [SerializeField]
            private string m_id;
            [SerializeField]
            private string m_name;
            [SerializeField]
            private string m_description;
            [SerializeField]
            private float m_stock;
            [SerializeField]
            private bool m_equipped;
            [SerializeField]
            private IAPIdProvider m_iapIdProvider;
            #endregion
        }
    }
}
