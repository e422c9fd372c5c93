using UnityEngine;

namespace Language.Components
{
    /// <summary>
    /// One language's saved state for a component of type T.
    /// </summary>
    [System.Serializable]
    public abstract class AComponentLanguageSetting<T> : System.ICloneable
    {
        [SerializeField]
        private SystemLanguage m_language;

        /// <summary>
        /// Saves the information of the component.
        /// </summary>
        /// <param name="obj">Object.</param>
        public abstract void Setting(T obj);

        /// <summary>
        /// Sets the object with stored values.
        /// </summary>
        /// <param name="obj">Object.</param>
        public abstract void SetObject(ref T obj);


        public SystemLanguage language
        {
            get { return m_language; }
            set { m_language = value; }
        }

        /// <summary>
        /// Gets the language.
        /// </summary>
        /// <returns>The language.</returns>
        public SystemLanguage GetLanguage()
        {
            return m_language;
        }

        /// <summary>
        /// Sets the language.
        /// </summary>
        /// <param name="language">Language.</param>
        public void SetLanguage(SystemLanguage language)
        {
            m_language = language;
        }

        /// <summary>
        /// Copies fields shallowly: object references such as fonts and materials stay shared.
        /// </summary>
        public virtual object Clone() {
            return MemberwiseClone() as AComponentLanguageSetting<T>;
        }
    }

}
