/*
 * Stores the store's products and currencies in PlayerPrefs as strings, one key per entry of a
 * serialized dictionary. The Set methods write each entry under a type and id prefix. The Get
 * methods read back exactly the keys of a caller-supplied dictionary of defaults. Save writes
 * pending PlayerPrefs changes to disk.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlbeTix.Store
{
    /// <summary>
    /// Keeps the store's products and currencies in PlayerPrefs, one string key per serialized
    /// field: "Store.Product.&lt;id&gt;.&lt;field&gt;" and "Store.Currency.&lt;id&gt;.&lt;field&gt;".
    /// </summary>
    public class StoragePlayerPrefs : MonoBehaviour
    {
        /// <summary>
        /// With product id p1 and field Stock, the key becomes "Store.Product.p1.Stock".
        /// </summary>
        private const string cProductPrefix = "Store.Product.";
        private const string cCurrencyPrefix = "Store.Currency.";

        public virtual void SetCurrency(string id, Dictionary<string, string> serialization)
        {
            // The trailing dot separates the id from each field name.
            SetValues(cCurrencyPrefix + id + ".", serialization);
        }

        /// <summary>
        /// serialization gives the keys to read and the value each one takes when nothing was
        /// saved under it.
        /// </summary>
        public virtual Dictionary<string, string> GetCurrency(string id, Dictionary<string, string> serialization)
        {
            return GetValues(cCurrencyPrefix + id + ".", serialization);
        }

        public virtual void SetProduct(string id, Dictionary<string, string> serialization)
        {
            SetValues(cProductPrefix + id + ".", serialization);
        }

        public virtual Dictionary<string, string> GetProduct(string id, Dictionary<string, string> serialization)
        {
            return GetValues(cProductPrefix + id + ".", serialization);
        }

        public virtual bool Save()
        {
            PlayerPrefs.Save();
            // Always returns true.
            return true;
        }

        private void SetValues(string prefix, Dictionary<string, string> serialization)
        {
            // Overwrites keys already saved. Saved keys that are missing from this dictionary stay
            // untouched.
            foreach (var kvp in serialization)
            {
                PlayerPrefs.SetString(prefix + kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Only the keys of serialization are read, so the result has the same keys as the input.
        /// </summary>
        private Dictionary<string, string> GetValues(string prefix, Dictionary<string, string> serialization)
        {
            var serial = new Dictionary<string, string>();
            foreach (var kvp in serialization)
            {
                // A key never saved returns the default value taken from serialization.
                serial.Add(kvp.Key, PlayerPrefs.GetString(prefix + kvp.Key, kvp.Value));
            }
            return serial;
        }
    }
}
