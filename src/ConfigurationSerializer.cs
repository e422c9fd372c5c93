/*
 * Converts a string-to-string dictionary to and from a byte array. The format is a 32-bit count
 * followed by each key and value as length-prefixed strings, written by BinaryWriter and read by
 * BinaryReader. Deserializing clears the dictionary and then passes each pair through the virtual
 * SetConfigurationKey, so a subclass can intercept incoming keys.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class ConfigurationSerializer
{
    public ConfigurationSerializer() { }

    private Dictionary<string, string> m_configurationkeys = new Dictionary<string, string>();
    public Dictionary<string, string> configurationkeys {
        get { return m_configurationkeys; }
        set { m_configurationkeys = value; }
    }

    public byte[] SerializeToByteArray()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        // The count comes first so the reader knows how many pairs follow.
        writer.Write(configurationkeys.Count);
        foreach(KeyValuePair<string,string> kv in configurationkeys){
            writer.Write(kv.Key);
            writer.Write(kv.Value);
        }
        writer.Flush();
        writer.Close();

        // ToArray still works after Close, even though Close also closes the MemoryStream.
        return stream.ToArray();
    }

    public void DeserializeFromByteArray(byte[] buffer)
    {
        DeserializeFromByteArray(buffer, 0, buffer.Length);
    }

    public void DeserializeFromByteArray(byte[] buffer, int index, int count){

        // Existing entries are dropped before reading. If the buffer is truncated, the reader
        // throws EndOfStreamException and the dictionary keeps only the pairs read so far.
        configurationkeys.Clear();

        MemoryStream stream = new MemoryStream(buffer, index, count);
        BinaryReader reader = new BinaryReader(stream);
        int num = reader.ReadInt32();
        for (int i = 0; i < num; i++) {
            string id = reader.ReadString();
            string data = reader.ReadString();
            this.SetConfigurationKey(id, data);
        }
        reader.Close();
    }

    public virtual void SetConfigurationKey(string id, string data) {
        // Indexer assignment means a repeated key overwrites the earlier value instead of
        // throwing.
        configurationkeys[id] = data;
    }
}
