/*
 * Decides and persists the current language. GetCurrentLanguage prefers a language name saved in
 * PlayerPrefs. Without one, it reads the Language/Configuration text resource and takes the device
 * language if it is in the semicolon-separated supported list, otherwise the configured default.
 * SetCurrentLanguage saves a choice back to PlayerPrefs, and GetLanguagesSupported parses the same
 * list into SystemLanguage values.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System;

public class LanguageManager:ILanguageManager  {

    /// <summary>
    /// PlayerPrefs key whose value is a SystemLanguage name such as "Spanish".
    /// </summary>
    private const string m_idLanguage = "currentLanguage";
    private SystemLanguage m_currentLanguage;

    public SystemLanguage GetCurrentLanguage()
    {
        // A dash is the value returned when nothing has been saved yet.
        string languageSave = PlayerPrefs.GetString(m_idLanguage, "-");
        if (!languageSave.Equals("-")) {
            // Parsing ignores case. The parsed value is then written back through
            // SetCurrentLanguage.
            m_currentLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage),languageSave,true);
            SetCurrentLanguage(m_currentLanguage);
        } else {
            TextAsset textAsset = Resources.Load("Language/Configuration", typeof(TextAsset)) as TextAsset;            
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, the XML is parsed without fetching external entities.
            xmlDocument.XmlResolver = null;
            try {
                xmlDocument.LoadXml(textAsset.text);
                // Example: a languagessupported value of "English;Spanish" yields ["English",
                // "Spanish"], which is matched against SystemLanguage names.
                List<string> languagesSupported = new List<string>(getXMLelementByAttribute(xmlDocument, "languagessupported").Split(';'));
                SystemLanguage language = Application.systemLanguage;
                // The device language is used only when its exact enum name is in the list. This
                // check is case-sensitive, unlike the Enum.Parse calls.
                if (languagesSupported.Contains(language.ToString()))
                {
                    m_currentLanguage = language;
                }
                else {                    
                    m_currentLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), getXMLelementByAttribute(xmlDocument, "defaultlanguage"),true);
                }                
            }
            catch (IOException io)
            {
                Debug.LogError("Error load file Configuration " + textAsset + "\n" + io.Message);
            }
        }
        // A language chosen from the configuration is not saved here, so PlayerPrefs stays unset
        // until SetCurrentLanguage is called.
        return m_currentLanguage;
    }

    /// <summary>
    /// Scans every string element and returns the text of the last one whose first attribute equals
    /// id, or an empty string if none match.
    /// </summary>
    private string getXMLelementByAttribute(XmlDocument xmlDocument, string id)
    {
        string result = string.Empty;
        if (xmlDocument != null) {
            XmlNodeList strings = xmlDocument.GetElementsByTagName("string");
            if (strings != null) {
                foreach (XmlNode item in strings) {
                    if (item.Attributes[0].InnerText.Equals(id)) {
                        result = item.InnerText;
                    }
                }
            }
        }
        return result;
    }

    public void SetCurrentLanguage(SystemLanguage language)
    {
        m_currentLanguage = language;
        PlayerPrefs.SetString(m_idLanguage,language.ToString());
    }


    /// <returns>
    /// The ids current language supported.
    /// </returns>
    public SystemLanguage[] GetLanguagesSupported()
    {
        List<SystemLanguage> result = new List<SystemLanguage>();
        TextAsset textAsset = Resources.Load("Language/Configuration", typeof(TextAsset)) as TextAsset;
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        try {
            xmlDocument.LoadXml(textAsset.text);
            // An empty or missing languagessupported entry splits into a single empty string, and
            // Enum.Parse rejects it with an ArgumentException.
            List<string> languagesSupported = new List<string>(getXMLelementByAttribute(xmlDocument, "languagessupported").Split(';'));
            foreach (var language in languagesSupported) {
                result.Add((SystemLanguage)Enum.Parse(typeof(SystemLanguage),language,true));
            }
        }
        catch (IOException io) {
            Debug.LogError("Error load file Configuration " + textAsset + "\n" + io.Message);
        }
        return result.ToArray();
    }
}
