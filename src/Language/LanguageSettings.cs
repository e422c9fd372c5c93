using UnityEngine;
using Language.Components;

namespace Language {
    /// <summary>
    /// Holds the current language and updates the language components of the scene.
    /// </summary>
    public class LanguageSettings : MonoBehaviour
    {
        private static ILanguageDAO languageDAO;

        private static bool isInitialized;

        private static ILanguageManager languageManager = null;

        private IObjectLanguageSettings[] m_listComponents;

        /// <summary>
        /// Gets a value indicating whether this 
        /// <see cref="Language.LanguageSettings"/> is initialized.
        /// </summary>
        /// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
        public static bool initialized
        {
            get
            {
                return isInitialized;
            }
        }

        /// <summary>
        /// Each read may reach PlayerPrefs and Resources, so avoid calling it every frame.
        /// </summary>
        public static SystemLanguage currenLanguage
        {
            get
            {
                return languageManager.GetCurrentLanguage();
            }
        }


        /// <summary>
        /// Initializes the language manager and the string source.
        /// </summary>
        public static void InitLanguage()
        {
            // Repeated calls keep the existing objects, so the DAO loads its language only once.
            if (languageManager == null)
            {
                languageManager = new LanguageManager();
            }
            if (languageDAO == null)
            {
                languageDAO = new LocalLanguageDAO();
                languageDAO.SetCurrentLanguage(languageManager.GetCurrentLanguage());
            }
            isInitialized = true;
        }

        /// <summary>
        /// Updates the components.
        /// </summary>
        public static void UpdateComponents()
        {
            // Only active LanguageSettings objects are found; inactive ones refresh in their own
            // OnEnable.
            LanguageSettings[] components = FindObjectsOfType<LanguageSettings>();
            for (int i = 0; i < components.Length; i++)
            {
                components[i].UpdateComponent();
            }
        }

        /// <summary>
        /// Sets the current language
        /// </summary>
        /// <param name="language">Language id.</param>
        public static void SetLanguage(SystemLanguage language)
        {
            SetLanguage(language, true);
        }

        /// <summary>
        /// Sets the current language
        /// </summary>
        /// <param name="language">Language id.</param>
        /// <param name="updateComponentScene">Whether update all component scene</param>
        public static void SetLanguage(SystemLanguage language, bool updateComponentScene)
        {
            // The string table is loaded before components refresh, so updated texts read the new
            // language.
            languageDAO.SetCurrentLanguage(language);
            languageManager.SetCurrentLanguage(language);
            if (updateComponentScene)
            {
                UpdateComponents();
            }
        }

        /// <summary>
        /// Returns the text in the current language
        /// </summary>
        /// <returns>The text of the current language.</returns>
        /// <param name="id">Text id.</param>
        public static string GetString(string id)
        {
			return languageDAO.GetString(id);
		}

		public static string GetStringByLanguage(string stringId, SystemLanguage language) {
			return languageDAO.GetStringByLanguage(stringId, language);
		}

        /// <summary>
        /// Returns current language supported
        /// </summary>
        /// <returns>The ids of languages supported.</returns>
        public static SystemLanguage[] GetLanguagesSupported()
        {
            return languageManager.GetLanguagesSupported();
        }

        /// <summary>
        /// Collects the components below this object once; components added later are not picked
        /// up.
        /// </summary>
        void Awake()
        {
            m_listComponents = GetComponentsInChildren<IObjectLanguageSettings>();
            UpdateComponent();
        }

        void OnEnable()
        {
            UpdateComponent();
        }

        public void UpdateComponent() {
            SystemLanguage language = languageManager.GetCurrentLanguage();
            for (int i = 0; i < m_listComponents.Length; i++)
            {
                m_listComponents[i].SetObject(language);
            }
        }
    }
}
