/*
 * Demonstrates the string component. At start it sets format arguments and a literal format text,
 * and it exposes methods that switch the scene between Spanish and English.
 */
using UnityEngine;
using Language.Components;

public class TestChangeLanguage : MonoBehaviour {

    [SerializeField]
    private StringLanguageSettings m_setParameterLanguageSettings;

    [SerializeField]
    private StringLanguageSettings m_setParameterAndTextLanguageSettings;


    // Use this for initialization
    void Start () {
        m_setParameterLanguageSettings.SetAttribute(" MultiLanguageTools");
        // SetText must run before SetAttribute, so the {0} placeholder exists when the arguments
        // are applied.
        m_setParameterAndTextLanguageSettings.SetText("Hola soy {0}");
        m_setParameterAndTextLanguageSettings.SetAttribute(" MultiLanguageTools");
    }


    public void ChangeLanguageSpanish()
    {
        // This overload also refreshes every active LanguageSettings object in the scene.
        Language.LanguageSettings.SetLanguage(SystemLanguage.Spanish);
    }

    public void ChangeLanguageEnglish()
    {
        Language.LanguageSettings.SetLanguage(SystemLanguage.English);
    }
}
