/*
 * Keeps store data in one JSON tree: a "Currencies" object, a "Products" object and flat string
 * values on the root. It moves that tree to and from a file under Application.persistentDataPath.
 * Awake builds an empty tree through Initialize. Read replaces the tree with the parsed file and
 * points the two sub-object fields at its children, and Save writes the whole root back as text.
 * SetCurrency and SetProduct write into the sub-objects, so their changes reach disk only once
 * Save is called.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VELMENIX.Util;

namespace AlbeTix.Store
{
    public class StorageSJSON : MonoBehaviour
    {
        /// <summary>
        /// Relative path, which Read and Save combine with Application.persistentDataPath.
        /// </summary>
        [SerializeField]
        protected string m_filePath;

        private JSONNode m_root;
        /// <summary>
        /// These two fields refer to children of m_root, so edits made through them are part of the
        /// tree that Save writes.
        /// </summary>
        private JSONNode m_products;
        private JSONNode m_currencies;

        public virtual string FilePath { get { return m_filePath; } }

        private void Awake()
        {
            Initialize();
        }

        /// <summary>
        /// The sub-objects are created first and then attached under fixed keys. Read looks up the
        /// same two keys, so renaming one here needs the same change there.
        /// </summary>
        protected virtual void Initialize()
        {
            m_root = InstanceRoot();
            m_currencies = new JSONClass();
            m_products = new JSONClass();
            m_root.Add("Currencies", m_currencies);
            m_root.Add("Products", m_products);
        }

        public virtual void SetValue(string key, string value)
        {
            // An empty key is ignored, and a null key would throw here on Length.
            if (key.Length <= 0)
                return;
            if (m_root != null)
            {
                m_root[key] = value;
            }
        }
        public virtual string GetValue(string key)
        {
            if (key.Length <= 0)
                return string.Empty;
            if (m_root != null)
            {
                return m_root[key];
            }
            return string.Empty;
        }

        /// <summary>
        /// Each pair of serialization becomes a string member of a new JSON object, which is stored
        /// under id in the Currencies object.
        /// </summary>
        public virtual void SetCurrency(string id, Dictionary<string, string> serialization)
        {
            JSONClass persistentIAPPlayerCoinHuman = new JSONClass();
            foreach (var kvp in serialization)
            {
                persistentIAPPlayerCoinHuman.Add(kvp.Key, kvp.Value);
            }
            m_currencies.Add(id, persistentIAPPlayerCoinHuman);
        }

        /// <summary>
        /// Only the keys of serialization are used, as the list of fields to read, and its values
        /// are ignored. For example, keys "stock" and "equipped" with only stock stored as "3" give
        /// {stock: "3", equipped: ""}. Null is returned when the lookup for id gives null.
        /// </summary>
        public virtual Dictionary<string, string> GetCurrency(string id, Dictionary<string, string> serialization)
        {
            var member = m_currencies[id];
            if (member != null)
            {
                var serial = new Dictionary<string, string>();
                foreach (var kvp in serialization)
                {
                    if (member[kvp.Key] != null)
                    {
                        serial.Add(kvp.Key, member[kvp.Key].Value);
                    }
                    else
                    {
                        serial.Add(kvp.Key, string.Empty);
                    }
                }
                return serial;
            }
            return null;
        }


        public virtual void SetProduct(string id, Dictionary<string, string> serialization)
        {
            JSONClass persistentIAPPlayerCoinHuman = new JSONClass();
            foreach (var kvp in serialization)
            {
                persistentIAPPlayerCoinHuman.Add(kvp.Key, kvp.Value);
            }
            m_products.Add(id, persistentIAPPlayerCoinHuman);
        }

        /// <summary>
        /// Same field-by-field read as GetCurrency, but against the Products object.
        /// </summary>
        public virtual Dictionary<string, string> GetProduct(string id, Dictionary<string, string> serialization)
        {
            var member = m_products[id];
            if (member != null)
            {
                var serial = new Dictionary<string, string>();
                foreach (var kvp in serialization)
                {
                    if (member[kvp.Key] != null)
                    {
                        serial.Add(kvp.Key, member[kvp.Key].Value);
                    }
                    else
                    {
                        serial.Add(kvp.Key, string.Empty);
                    }
                }
                return serial;
            }
            return null;
        }

        protected virtual JSONNode InstanceRoot()
        {
            return new JSONClass();
        }

        protected virtual JSONNode InstanceRoot(string data)
        {
            return JSON.Parse(data);
        }

        /// <summary>
        /// Returns false only when the file is missing. When the file exists the result is true,
        /// even if parsing gave no root.
        /// </summary>
        public virtual bool Read()
        {
            string filePath = Path.Combine(Application.persistentDataPath, this.FilePath);
            if (!File.Exists(filePath))
            {
                return false;
            }

            StreamReader sr = new StreamReader(filePath);
            m_root = JSON.Parse(sr.ReadToEnd());
            if (m_root != null)
            {
                m_currencies = m_root["Currencies"];
                m_products = m_root["Products"];
            }
            sr.Close();
            return true;
        }

        public virtual bool Save()
        {
            string filePath = Path.Combine(Application.persistentDataPath, m_filePath);
            StreamWriter sw = new StreamWriter(filePath);
            sw.Write(m_root.ToString());
            sw.Close();
            return true;
        }
    }
}
