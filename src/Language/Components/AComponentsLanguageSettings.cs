using UnityEngine;
using System.Collections.Generic;


namespace Language.Components
{

    /// <summary>
    /// Componet that allows us manage ui automatic ..
    /// </summary>
    public abstract class AComponentsLanguageSettings<T,H> : MonoBehaviour, IObjectLanguageSettings where H : AComponentLanguageSetting<T>, new()
    {
        /// <summary>
        /// The Component that change automatic
        /// </summary>
        [SerializeField]
        protected T m_component;

        /// <summary>
        /// Handles the default setting of the component.        
        /// </summary>
        [SerializeField]
        private H m_settingDefault = new H();

        /// <summary>
        /// Information persistent
        /// </summary>
        [SerializeField]
        private List<H> m_listSettingComponent = new List<H>();


        public T component
        {
            get { return m_component; }
            set { m_component = value; }
        }


        public List<H> listSettingComponent
        {
            get
            {
                return m_listSettingComponent;
            }
        }

        /// <summary>
        /// Looks up the component on this object when none is assigned.
        /// </summary>
        protected virtual void Start()
        {
            if (m_component == null)
            {
                m_component = GetComponent<T>();
            }
        }

        /// <summary>
        /// Setting the specified language.
        /// </summary>
        /// <param name="language">Language Id.</param>
        public virtual void Setting(SystemLanguage language)
        {
            H lSetting = null;
            for (int i = 0; i < m_listSettingComponent.Count; i++)
            {
                // When the list holds a language more than once, the last entry wins; the same
                // applies in the lookups below.
                H setting = m_listSettingComponent[i];
                if (setting.GetLanguage() == language)
                {
                    lSetting = setting;
                }
            }
            if (lSetting == null)
            {
                lSetting = new H();
                lSetting.Setting(m_component);
                lSetting.SetLanguage(language);
                m_listSettingComponent.Add(lSetting);
            }
            else
            {
                lSetting.Setting(m_component);
            }
        }


        /// <summary>
        /// Sets the object with current language setting.
        /// </summary>
        /// <param name="language">Language Id.</param>
        public virtual void SetObject(SystemLanguage language)
        {            
            H lSetting = null;
            
            for (int i = 0; i < m_listSettingComponent.Count; i++)
            {
                H setting = m_listSettingComponent[i];
                if (setting.GetLanguage() == language)
                {
                    lSetting = setting;
                }
            }
            if (lSetting == null)
            {
                m_settingDefault.SetObject(ref m_component);
            }
            else
            {
                lSetting.SetObject(ref m_component);
            }
           
        }

        /// <summary>
        /// Sets the default setting.
        /// </summary>
        public virtual void SetDefaultSetting()
        {
            m_settingDefault = new H();
            m_settingDefault.Setting(m_component);
        }

        /// <summary>
        /// Compares the current setting.
        /// </summary>
        /// <returns><c>true</c>, if current setting was compared, <c>false</c> otherwise.</returns>
        /// <param name="language">Language.</param>
        public virtual bool CompareCurrentSetting(SystemLanguage language)
        {
            H lSetting = null;
            for (int i = 0; i < m_listSettingComponent.Count; i++)
            {
                H setting = m_listSettingComponent[i];
                if (setting.GetLanguage() == language)
                {
                    lSetting = setting;
                }
            }
            if (lSetting == null)
            {
                return false;
            }
            else
            {
                H currentSetting = new H();
                currentSetting.Setting(m_component);
                return lSetting.Equals(currentSetting);
            }
        }

        /// <summary>
        /// Defaults the setting is null.
        /// </summary>
        /// <returns><c>true</c>, if setting is null, <c>false</c> otherwise.</returns>
        public virtual bool DefaultSettingIsNull()
        {
            // A freshly built H serves as the "empty" reference, so this relies on H.Equals
            // comparing values.
            H lSetting = new H();
            return m_settingDefault.Equals(lSetting);
        }

        /// <summary>
        /// Returns false and copies nothing when obj is of another runtime type; obj must not be
        /// null.
        /// </summary>
        public virtual bool Clone(object obj)
        {
            if (GetType() != obj.GetType())
            {
                return false;
            }

            // The clone keeps this instance's settings list separate from the source's list.
            m_settingDefault = ((AComponentsLanguageSettings<T, H>)obj).m_settingDefault.Clone() as H;            
            m_listSettingComponent.Clear();
            AComponentsLanguageSettings<T, H> aComponentsLanguageSettings = (AComponentsLanguageSettings<T, H>)obj;
            foreach (H hsetting in aComponentsLanguageSettings.listSettingComponent)
            {
                m_listSettingComponent.Add(hsetting.Clone() as H);
            }

            return true;
        }
    }
}
