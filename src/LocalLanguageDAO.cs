/*
 * Loads the translated strings for one language at a time from XML text resources. The constructor
 * reads the folder path and file name from the Language/Configuration resource. SetCurrentLanguage
 * then loads the file for a language into an id-to-text dictionary, and GetString answers from
 * that dictionary. GetStringByLanguage skips the dictionary and parses the file of the given
 * language on each call.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System;


public class LocalLanguageDAO : ILanguageDAO
{
    /// <summary>
    /// Both fields stay empty if the configuration cannot be read, and the resource paths built
    /// later change with them.
    /// </summary>
    private string m_pathLanguage = string.Empty;
    private string m_nameFile = String.Empty;

    /// <summary>
    /// Holds only the strings of the language last passed to SetCurrentLanguage.
    /// </summary>
    private Dictionary<string, string> m_languageCurrentChached = new Dictionary<string, string>();

    public LocalLanguageDAO()
    {
        TextAsset textAsset = Resources.Load("Language/Configuration", typeof(TextAsset)) as TextAsset;
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        try
        {
            xmlDocument.LoadXml(textAsset.text);
            m_nameFile = getXMLelementByAttribute(xmlDocument, "namefile");
            m_pathLanguage = getXMLelementByAttribute(xmlDocument, "pathstrings");
        }
        catch (IOException io)
        {
            Debug.LogError("Error load file Configuration " + textAsset + "\n" + io.Message);
        }
    }

    /// <summary>
    /// Returns the text of the last string element whose first attribute equals id, or an empty
    /// string if none match.
    /// </summary>
    private string getXMLelementByAttribute(XmlDocument xmlDocument, string id)
    {
        string result = string.Empty;
        if (xmlDocument != null)
        {
            XmlNodeList strings = xmlDocument.GetElementsByTagName("string");
            if (strings != null)
            {
                foreach (XmlNode item in strings)
                {
                    if (item.Attributes[0].InnerText.Equals(id))
                    {
                        result = item.InnerText;
                    }
                }
            }
        }
        return result;
    }

    public string GetString(string id)
    {
        // An empty id returns an empty string without a lookup, so "no id" means "no text".
        if (id.Equals(string.Empty))
        {
            return string.Empty;
        }
        if (m_languageCurrentChached.ContainsKey(id))
        {
            return m_languageCurrentChached[id];
        }
        // A missing id returns the marker text "KEY NOT FOUND" instead of throwing.
        return "KEY NOT FOUND";
    }

    public void SetCurrentLanguage(SystemLanguage language)
    {
        // The dictionary is cleared first, so after a failed load every lookup returns the marker
        // text.
        m_languageCurrentChached.Clear();
        // The path is pathstrings/<enum name>/namefile. For Spanish, the folder is named Spanish.
        TextAsset textAsset = Resources.Load(m_pathLanguage + "/" + language.ToString() + "/" + m_nameFile , typeof(TextAsset)) as TextAsset;
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        try
        {
            xmlDocument.LoadXml(textAsset.text);
            XmlNodeList strings = xmlDocument.GetElementsByTagName("string");
            if (strings != null)
            {
                foreach(XmlNode item in strings )
                {
                    // Dictionary.Add throws on a duplicate id. The general Exception handler
                    // catches it, and the remaining strings are not loaded.
                    m_languageCurrentChached.Add(item.Attributes[0].InnerText, item.InnerText);
                }
            }
        }
        catch (IOException io)
        {
			Debug.LogErrorFormat("Error: language {0} not support",language.ToString() + "\n\n"+ io.Message);
        }
        catch (XmlException xml)
        {
            Debug.LogError(xml.Message);
        }
        catch (Exception e)
        {
            Debug.LogError("Error Fatal.\n " + e.Message);
        }
    }

	/// <summary>
	/// Reloads and parses the whole file on every call and leaves the cache unchanged. Returns an
	/// empty string for an unknown id or on any failure.
	/// </summary>
	public string GetStringByLanguage(string stringId, SystemLanguage language) {
		TextAsset textAsset = Resources.Load(m_pathLanguage + "/" + language.ToString() + "/" + m_nameFile , typeof(TextAsset)) as TextAsset;
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		try {
			xmlDocument.LoadXml(textAsset.text);
			return getXMLelementByAttribute(xmlDocument, stringId);
		}
		catch (IOException io) {
			Debug.LogErrorFormat("Error: language {0} not support",language.ToString() + "\n\n"+ io.Message);
		}
		catch (XmlException xml) {
			Debug.LogError(xml.Message);
		}
		catch (Exception e) {
			Debug.LogError("Error Fatal.\n " + e.Message);
		}
		return string.Empty;
	}
}
