/*
 * Gets and sets the current language and lists the supported ones.
 */
using UnityEngine;

public interface ILanguageManager
{
    SystemLanguage GetCurrentLanguage();

    void SetCurrentLanguage(SystemLanguage language);

    SystemLanguage[] GetLanguagesSupported();
}
