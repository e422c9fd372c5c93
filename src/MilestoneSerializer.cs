/*
 * Converts milestone data between a small quoted key-value text form and a fixed 1024-byte buffer.
 * Serialize writes "id":"<id>","<reward>":"<count>", and DesSerializeFromString splits that back
 * into a dictionary. The byte conversion stores one byte per char, so only char codes up to 255
 * survive a round trip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public static class MilestoneSerializer
{
    public static string DeserializeFromByteArray(byte[] bytes)
    {
        string rtn = string.Empty;

        // Each byte becomes the char with the same code; the zero padding is then trimmed from the
        // end.
        foreach (byte b in bytes)
        {
            rtn += (char)b;
        }

        return rtn.TrimEnd('\0');
    }


    public static byte[] SerializeToByteArray(string s)
    {
        int maxBytes = 1024;
        // The buffer is always 1024 bytes with zero padding after the text; deserializing drops
        // trailing zeros.
        byte[] serializedData = new byte[maxBytes];

        for (int i = 0; i < s.Length; i++)
        {
            // Each char is cut to its low 8 bits, and the text must be no longer than 1024
            // characters to fit the buffer.
            serializedData[i] = (byte)s[i];
        }

        return serializedData;
    }


    public static Dictionary<string, string> DesSerializeFromString(string data)
    {
        Dictionary<string, string> rtn = new Dictionary<string, string>();

        // For example, "id":"m1","gold":"5" splits into `"id":"m1` and `gold":"5"`; the inner
        // split and quote removal then give id=m1 and gold=5.
        string[] array = data.Split(new string[] { "\",\"" }, StringSplitOptions.RemoveEmptyEntries);

        foreach (string item in array) {

            string[] item_split = item.Split(new string[] { "\":\"" }, StringSplitOptions.None);
            // Pieces that do not split into exactly two parts are skipped. A repeated key makes
            // Dictionary.Add throw, and any quotes inside keys or values are lost.
            if (item_split.Length == 2) {
                for (int i = 0; i < item_split.Length; i++) {
                    item_split[i] = item_split[i].Replace("\"", string.Empty);
                }
                rtn.Add(item_split[0], item_split[1]);
            }

        }

        return rtn;
    }


    private static string Serialize(string key, string value)
    {
        return string.Format("\"{0}\":\"{1}\"", key, value);
    }

    public static string Serialize(string id, string reward, string count)
    {

        List<string> serialized_val = new List<string>();

        serialized_val.Add(Serialize("id", id));
        // The reward name becomes the key and the count its value.
        serialized_val.Add(Serialize(reward, count));

        return string.Join(",", serialized_val.ToArray());
    }

}
