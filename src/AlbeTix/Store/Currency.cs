/*
 * Holds one virtual currency's id, display name and float balance, and converts the balance to and
 * from a string dictionary so it can be saved and restored by key. Only the balance takes part in
 * that round trip; id and name come from the constructor or from Unity's serialized fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlbeTix
{
    namespace Store
    {
        /// <summary>
        /// A currency virtual item
        /// </summary>
        [System.Serializable]
        public class Currency
        {
            ///////////
            // PUBLIC
            ///////////
            ///
            #region Constructor
            public Currency(string id, float stock, string name)
            {
                this.id = id;
                this.stock = stock;
                this.name = name;
            }
            #endregion
            #region Props
            public string id
            {
                get { return m_id; }
                set { m_id = value; }
            }

            public float stock
            {
                get { return m_stock; }
                set { m_stock = value; }
            }
            public string name
            {
                get { return m_name; }
                set { m_name = value; }
            }
            #endregion
            #region Methods

            #region Serialization
            /// <summary>
            /// Only the balance is written, under the single key "Stock"; for example, a stock of
            /// 150 yields a one-entry dictionary mapping "Stock" to "150".
            /// </summary>
            public virtual Dictionary<string, string> Serialize()
            {
                return new Dictionary<string, string>() {
                { "Stock", stock.ToString() }
            };
            }

            /// <summary>
            /// Returns false only for a null dictionary. A dictionary without "Stock" leaves the
            /// balance unchanged and still returns true, and float.Parse throws if the stored text
            /// is not a number.
            /// </summary>
            public virtual bool Deserialize(Dictionary<string, string> keys)
            {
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
            private float m_stock;
            [SerializeField]
            private string m_name;
            #endregion
        }
    }
}
