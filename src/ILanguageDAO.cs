/*
 * Looks up strings by id, in either the current language or a given one.
 */
using UnityEngine;

public interface ILanguageDAO
{

    string GetString(string id);
    string GetStringByLanguage(string id, SystemLanguage language);
    void SetCurrentLanguage(SystemLanguage language);
}
