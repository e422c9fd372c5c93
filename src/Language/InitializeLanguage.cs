/*
 * Runs LanguageSettings.InitLanguage in Awake, so the language manager and string source exist
 * before Start methods use them.
 */
using UnityEngine;

namespace  Language
{
    public class InitializeLanguage : MonoBehaviour
    {
        void Awake()
        {
            LanguageSettings.InitLanguage();
        }
    }
}
