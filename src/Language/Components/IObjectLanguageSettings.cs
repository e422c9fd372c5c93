using UnityEngine;

namespace Language.Components
{
    /// <summary>
    /// A component that re-applies its per-language settings; LanguageSettings calls every one
    /// below its object when the language changes.
    /// </summary>
    public interface IObjectLanguageSettings
    {
        void SetObject(SystemLanguage language);
    }
}
