/*
 * Extends the Text language component so that the displayed text, and not only its styling,
 * follows the language. When an id is set, UpdateText fetches the string for the current language
 * through LanguageSettings.GetString, optionally upper-cases it, fills {0}-style placeholders from
 * the stored values and turns literal backslash-n sequences into line breaks. With no id, the text
 * already on the component is cached and reused.
 */
using UnityEngine;
using System;

namespace Language.Components
{
    [AddComponentMenu("MultiLanguageTools/String")]
    public class StringLanguageSettings : TextLanguageSettings
    {
        [SerializeField]
        protected bool m_forceUpper;

        [SerializeField]
        protected string m_idString = string.Empty;

        /// <summary>
        /// Format arguments. Null means the cached string is shown without string.Format.
        /// </summary>
        object[] values;
        /// <summary>
        /// Last resolved text, taken from the table, from SetText or from the component's initial
        /// text. When it is empty, UpdateText leaves the component untouched.
        /// </summary>
        private string m_cachedLanguageValue = string.Empty;

        protected override void Start()
        {
            base.Start();
            SetObject(LanguageSettings.currenLanguage);
            // This runs after SetObject. On the first Start with no id, the cache is still empty
            // and the text is not rewritten, so only later refreshes reuse the captured text.
            if (m_idString.Equals(string.Empty) && !component.text.Equals(string.Empty))
            {
                m_cachedLanguageValue = component.text;
            }
        }

        public override void SetObject(SystemLanguage language)
        {
            base.SetObject(language);
            UpdateText();
        }

        public void UpdateText()
        {
            if (!m_idString.Equals(string.Empty))
            {
                m_cachedLanguageValue = LanguageSettings.GetString(m_idString);
            }
            if (m_forceUpper)
            {
                // The backslash-n replacement runs before ToUpper so the escape letter is not
                // turned into N and missed.
                m_cachedLanguageValue = m_cachedLanguageValue.Replace("\\n","\n").ToUpper();
            }
            if (!m_cachedLanguageValue.Equals(string.Empty))
            {
                if (values == null)
                {
                    m_component.text = m_cachedLanguageValue.Replace("\\n","\n");
                }
                else
                {
                    // Example: a cache of "Hola soy {0}" with values [" X"] shows "Hola soy  X".
                    m_component.text = string.Format(m_cachedLanguageValue, values).Replace("\\n", "\n");
                }
            }
        }


        /// <summary>
        /// Stores both the id and the arguments before refreshing, so one UpdateText call shows the
        /// formatted text.
        /// </summary>
        public void SetIdString(string idString, params object[] values)
        {
            m_idString = idString;
            this.values = values;
            UpdateText();
        }

        /// <summary>
        /// Sets the identifier string.
        /// </summary>
        /// <param name="idString">Identifier string.</param>
        public void SetIdString(string idString)
        {
            // Any earlier format arguments stay in place and are applied to the new string too.
            m_idString = idString;
            UpdateText();
        }

        /// <summary>
        /// Sets the text.
        /// </summary>
        /// <param name="newText">New text.</param>
        public void SetText(string newText)
        {
            // Sets the text without formatting. If an id is still set, the next UpdateText
            // replaces this text with the table string.
            m_cachedLanguageValue = newText.Replace("\\n","\n");
            m_component.text = m_cachedLanguageValue;
        }

        /// <summary>
        /// Sets the attribute.
        /// </summary>
        /// <param name="values">Values.</param>
        public void SetAttribute(params object[] values)
        {
            this.values = values;
            UpdateText();
        }
    }
}
