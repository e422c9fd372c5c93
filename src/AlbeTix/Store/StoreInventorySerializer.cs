/*
 * Holds products and currencies as id-to-field dictionaries. It packs them into a byte array with
 * BinaryWriter, or fills them back from one with BinaryReader. Products come first and currencies
 * second, and both sections use the same layout. Each section is an Int32 entry count, then per
 * entry its id, an Int32 field count and each field as a key string followed by a value string.
 * Deserializing merges through SetProduct and SetCurrency, so call Clear first to get an exact
 * copy of a buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AlbeTix.Store
{
    public class StoreInventorySerializer : MonoBehaviour
    {
        private Dictionary<string,Dictionary<string,string>> m_products;
        private Dictionary<string,Dictionary<string,string>> m_currencies;

        public StoreInventorySerializer()
        {
            products = new Dictionary<string, Dictionary<string, string>>();
            currencies = new Dictionary<string, Dictionary<string, string>>();
        }

        public Dictionary<string, Dictionary<string, string>> products { get { return m_products; } set { m_products = value; } }
        public Dictionary<string, Dictionary<string, string>> currencies { get { return m_currencies; } set { m_currencies = value; } }

        public virtual void SetCurrency(string id, Dictionary< string,string> data)
        {
            // The caller's dictionary reference is stored and replaces any earlier entry for id.
            currencies[id] = data;
        }
        /// <summary>
        /// Null when id is unknown. Otherwise the stored dictionary itself is returned, so edits to
        /// it change this serializer.
        /// </summary>
        public virtual Dictionary< string,string> GetCurrency(string id)
        {
            return currencies.ContainsKey(id) ? currencies[id] : null;
        }

        public virtual void SetProduct(string id, Dictionary<string, string> data)
        {
            products[id] = data;
        }
        public virtual Dictionary< string,string> GetProduct(string id)
        {
            return products.ContainsKey(id) ? products[id] : null;
        }

        /// <summary>
        /// BinaryWriter writes each string with a length prefix, which is what lets ReadString find
        /// its end. A null field value makes Write throw.
        /// </summary>
        public byte[] SerializeToByteArray()
        {
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            {
                bw.Write(this.products.Count);
                foreach (var entry in this.products)
                {
                    bw.Write(entry.Key);
                    bw.Write(entry.Value.Count);
                    foreach (var item in entry.Value)
                    {
                        bw.Write(item.Key);
                        bw.Write(item.Value);
                    }
                }

                bw.Write(this.currencies.Count);
                foreach (var entry in this.currencies)
                {
                    bw.Write(entry.Key);
                    bw.Write(entry.Value.Count);
                    foreach (var item in entry.Value)
                    {
                        bw.Write(item.Key);
                        bw.Write(item.Value);
                    }
                }
            }
            // Flush comes before ToArray so that every written byte is in the stream.
            // MemoryStream.ToArray still works after Close.
            bw.Flush();
            bw.Close();
            return ms.ToArray();
        }

        public void DeserializeFromByteArray(byte[] buffer)
        {
            this.DeserializeFromByteArray(buffer, 0, buffer.Length);
        }
        /// <summary>
        /// Only the count bytes starting at index are read. A buffer that ends early makes
        /// BinaryReader throw EndOfStreamException, and entries read before that point stay added.
        /// </summary>
        public void DeserializeFromByteArray(byte[] buffer, int index, int count)
        {
            var ms = new MemoryStream(buffer, index, count);
            var br = new BinaryReader(ms);
            {
                int size_of_products = br.ReadInt32();
                for (int i = 0; i < size_of_products; i++)
                {
                    string product_key = br.ReadString();
                    int size_of_product = br.ReadInt32();
                    Dictionary<string, string> product = new Dictionary<string, string>();
                    for (int j = 0; j < size_of_product; j++)
                    {
                        string key = br.ReadString();
                        string value = br.ReadString();
                        // If a field key repeats within one entry, the last value is kept.
                        product[key] = value;
                    }
                    this.SetProduct(product_key, product);
                }

                int size_of_currencies = br.ReadInt32();
                for (int i = 0; i < size_of_currencies; i++)
                {
                    string currency_key = br.ReadString();
                    int size_of_currency = br.ReadInt32();
                    Dictionary<string, string> currency = new Dictionary<string, string>();
                    for (int j = 0; j < size_of_currency; j++)
                    {
                        string key = br.ReadString();
                        string value = br.ReadString();
                        currency[key] = value;
                    }
                    this.SetCurrency(currency_key, currency);
                }
            }
            br.Close();
        }

        public void Clear()
        {
            products.Clear();
            currencies.Clear();
        }
    }
}
