/*
 * Keeps one product id per store platform, six in all, plus a six-slot array rebuilt from those
 * fields, and uses them to answer whether any id is set and whether a given id belongs to this
 * product. UpdateAll runs inside Set, AnyValidId and Contains, so both queries see values assigned
 * directly through the properties. The all property does not refresh anything: it returns the
 * array as last built, or null if none of those three methods has run yet.
 */
using UnityEngine;

namespace AlbeTix
{
    namespace Store
    {
        /// <summary>
        /// Class for providing a PID string associated to an "Inventory" Product used in several stores
        /// </summary>
        [System.Serializable]
        public class IAPIdProvider
        {
            ///////////
            // PUBLIC
            ///////////
            #region Constructors
            public IAPIdProvider(string gplay, string itunes, string amazon, string samsung, string yandex, string nokia)
            {
                Set(gplay, itunes, amazon, samsung, yandex, nokia);
            }

            /// <summary>
            /// Leaves every platform id null and the array unbuilt, so all stays null until Set,
            /// AnyValidId or Contains runs.
            /// </summary>
            public IAPIdProvider() { }
            #endregion
            #region Props
            public string googlePlay
            {
                get { return m_googlePlay; }
                set { m_googlePlay = value; }
            }
            public string itunes
            {
                get { return m_itunes; }
                set { m_itunes = value; }
            }
            public string amazon
            {
                get { return m_amazon; }
                set { m_amazon = value; }
            }
            public string samsung
            {
                get { return m_samsung; }
                set { m_samsung = value; }
            }
            public string yandex
            {
                get { return m_yandex; }
                set { m_yandex = value; }
            }
            public string nokia
            {
                get { return m_nokia; }
                set { m_nokia = value; }
            }

            /// <summary>
            /// Returns the cached array without refreshing it, so after assigning a property
            /// directly it still shows the old value until one of the methods calls UpdateAll.
            /// </summary>
            public string[] all
            {
                get { return m_all; }
            }
            #endregion
            #region Methods
            public void Set(string gplay, string itunes, string amazon, string samsung, string yandex, string nokia)
            {
                googlePlay = gplay;
                this.itunes = itunes;
                this.amazon = amazon;
                this.samsung = samsung;
                this.yandex = yandex;
                this.nokia = nokia;
                UpdateAll();
            }

            /// <summary>
            /// Refreshes the array first, then returns true as soon as one id is non-null and
            /// non-empty. With only amazon set to "x" it returns true; with every id null or "" it
            /// returns false.
            /// </summary>
            public bool AnyValidId()
            {
                UpdateAll();

                foreach (var pid in all)
                {
                    if (pid != null && pid.Length > 0)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Uses string.Equals, an exact, case-sensitive comparison, against each non-null slot.
            /// A null argument never matches, because Equals(null) on a non-null string is false.
            /// </summary>
            public bool Contains(string iap)
            {
                UpdateAll();

                foreach (var pid in all)
                {
                    if (pid != null && pid.Equals(iap))
                    {
                        return true;
                    }
                }
                return false;
            }
            #endregion
            //////////////
            // PRIVATE
            //////////////
            #region Variables
            [SerializeField]
            private string m_googlePlay;
            [SerializeField]
            private string m_itunes;
            [SerializeField]
            private string m_amazon;
            [SerializeField]
            private string m_samsung;
            [SerializeField]
            private string m_yandex;
            [SerializeField]
            private string m_nokia;

            /// <summary>
            /// Has no SerializeField attribute, so Unity does not store this private field; it is
            /// rebuilt from the six serialized ids on demand.
            /// </summary>
            private string[] m_all;
            #endregion
            #region Methods
            /// <summary>
            /// Allocates the array once and then overwrites it in a fixed order: Google Play,
            /// iTunes, Amazon, Samsung, Yandex, Nokia.
            /// </summary>
            private void UpdateAll()
            {
                if (m_all == null)
                {
                    m_all = new string[6];
                }
                m_all[0] = googlePlay;
                m_all[1] = itunes;
                m_all[2] = amazon;
                m_all[3] = samsung;
                m_all[4] = yandex;
                m_all[5] = nokia;
            }
            #endregion
        }
    }
}
