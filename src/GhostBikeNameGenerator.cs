/*
 * Makes up display identities for ghost opponents: a country code chosen by weighted chance, then
 * a random first and last name from that country's language lists. A single instance is set in
 * Awake, reached through Instance, and cleared when that instance is destroyed. The first
 * percentage field of each language, set in the Inspector, makes up cumulative buckets over a roll
 * of 0 to 99; the string overload of getFullName maps each code that GetRandomCountryCode can
 * return back to the language it came from. The name arrays are indexed with no length check, so
 * each language that can be picked needs at least one first name and one last name.
 */
using UnityEngine;

public class GhostBikeNameGenerator : MonoBehaviour
{
    private static GhostBikeNameGenerator s_instance = null;

    public static GhostBikeNameGenerator Instance
    {
        get
        {
            return s_instance;
        }
        set
        {
            s_instance = value;
        }
    }

    [Header("Ingles")]
    [SerializeField]
    private string[] _usNames;
    [SerializeField]
    private string[] _usLastNames;
    [SerializeField]
    private int _usPercentage;

    [SerializeField]
    [Header("Español")]
    private string[] _esNames;
    [SerializeField]
    private string[] _esLastNames;
    [SerializeField]
    private int _esPercentage;

    [SerializeField]
    [Header("Aleman")]
    private string[] _deNames;
    [SerializeField]
    private string[] _deLastNames;
    [SerializeField]
    private int _dePercentage;

    [Header("Ruso")]
    [SerializeField]
    private string[] _ruNames;
    [SerializeField]
    private string[] _ruLastNames;
    [SerializeField]
    private int _ruPercentage;

    [SerializeField]
    [Header("Portugues")]
    private string[] _ptNames;
    [SerializeField]
    private string[] _ptLastNames;
    [SerializeField]
    private int _ptPercentage;

    [Header("Italiano")]
    [SerializeField]
    private string[] _itNames;
    [SerializeField]
    private string[] _itLastNames;
    [SerializeField]
    private int _itPercentage;

    [Header("Frances")]
    [SerializeField]
    private string[] _frNames;
    [SerializeField]
    private string[] _frLastNames;
    [SerializeField]
    private int _frPercentage;

    [Header("Indonesio")]
    [SerializeField]
    private string[] _inNames;
    [SerializeField]
    private string[] _inLastNames;
    [SerializeField]
    private int _inPercentage;

    [Header("Guest")]
    [SerializeField]
    private int GuestProbability = 15;

    private void Awake()
    {
        // A second copy destroys its whole GameObject, so only the first instance stays in
        // Instance.
        if (s_instance == null)
        {
            s_instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    void OnDestroy()
    {
        // Clears the static reference only when the instance being destroyed is the one
        // registered.
        if (s_instance == this)
        {
            s_instance = null;
        }
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Languages with no case here give an empty string; for an empty array, Random.Range(0, 0)
    /// returns 0 and the index is out of range.
    /// </summary>
    public string getFullName(SystemLanguage pLanguage)
    {
        string nameBuffer = string.Empty;

        switch (pLanguage)
        {
            case SystemLanguage.English:
                nameBuffer = _usNames[UnityEngine.Random.Range(0, _usNames.Length)] + " " + _usLastNames[UnityEngine.Random.Range(0, _usLastNames.Length)];
                break;
            case SystemLanguage.Spanish:
                nameBuffer = _esNames[UnityEngine.Random.Range(0, _esNames.Length)] + " " + _esLastNames[UnityEngine.Random.Range(0, _esLastNames.Length)];
                break;
            case SystemLanguage.Portuguese:
                nameBuffer = _ptNames[UnityEngine.Random.Range(0, _ptNames.Length)] + " " + _ptLastNames[UnityEngine.Random.Range(0, _ptLastNames.Length)];
                break;
            case SystemLanguage.Russian:
                nameBuffer = _ruNames[UnityEngine.Random.Range(0, _ruNames.Length)] + " " + _ruLastNames[UnityEngine.Random.Range(0, _ruLastNames.Length)];
                break;
            case SystemLanguage.Italian:
                nameBuffer = _itNames[UnityEngine.Random.Range(0, _itNames.Length)] + " " + _itLastNames[UnityEngine.Random.Range(0, _itLastNames.Length)];
                break;
            case SystemLanguage.French:
                nameBuffer = _frNames[UnityEngine.Random.Range(0, _frNames.Length)] + " " + _frLastNames[UnityEngine.Random.Range(0, _frLastNames.Length)];
                break;
            case SystemLanguage.German:
                nameBuffer = _deNames[UnityEngine.Random.Range(0, _deNames.Length)] + " " + _deLastNames[UnityEngine.Random.Range(0, _deLastNames.Length)];
                break;
            case SystemLanguage.Indonesian:
                nameBuffer = _inNames[UnityEngine.Random.Range(0, _inNames.Length)] + " " + _inLastNames[UnityEngine.Random.Range(0, _inLastNames.Length)];
                break;
            default:
                break;
        }
        return nameBuffer;
    }

    public string GetRandomCountryCode()
    {
        // With the default of 15, about 15 of every 100 calls return "in" before the weights are
        // used.
        if (Random.Range(0, 100) < GuestProbability) { return "in"; }

        // Integer Random.Range excludes 100, so num runs from 0 to 99.
        int num = Random.Range(0, 100);

        // The buckets stack in the order us, es, pt, ru, it, fr, de. With us at 30 and es at 20, a
        // num of 0 to 30 gives an English country and 31 to 50 a Spanish one; the first bucket
        // includes 0, so it covers one value more than its percentage.
        if (num <= _usPercentage)
        {
            // One of the listed codes, chosen with equal chance.
            string[] countries = { "us", "do", "gb" };
            return countries[Random.Range(0, countries.Length)];
        }
        else if (num > _usPercentage && num <= _usPercentage + _esPercentage)
        {
            string[] countries = { "ar", "bo", "cl", "co", "es", "hu", "ve", "mx" };
            return countries[Random.Range(0, countries.Length)];
        }
        else if (num > _usPercentage + _esPercentage && num <= _usPercentage + _esPercentage + _ptPercentage)
        {
            string[] countries = { "br", "pt" };
            return countries[Random.Range(0, countries.Length)];
        }
        else if (num > _usPercentage + _esPercentage + _ptPercentage && num <= _usPercentage + _esPercentage + _ptPercentage + _ruPercentage)
        {
            return "ru";
        }
        else if (num > _usPercentage + _esPercentage + _ptPercentage + _ruPercentage && num <= _usPercentage + _esPercentage + _ptPercentage + _ruPercentage + _itPercentage)
        {
            return "it";
        }
        else if (num > _usPercentage + _esPercentage + _ptPercentage + _ruPercentage + _itPercentage && num <= _usPercentage + _esPercentage + _ptPercentage + _ruPercentage + _itPercentage + _frPercentage)
        {
            return "fr";
        }
        else if (num > _usPercentage + _esPercentage + _ptPercentage + _ruPercentage + _itPercentage + _frPercentage 
            && num <= _usPercentage + _esPercentage + _ptPercentage + _ruPercentage + _itPercentage + _frPercentage + _dePercentage)
        {
            return "de";
        }
        else
        {
            // Any num above the total of all weights lands here, so weights adding up to less than
            // 99 give the rest to "in".
            return "in";
        }
    }

    public string GetRandomGuestName()
    {
        // The integer bound 10000 is excluded, so the number always has four digits, from 1000 to
        // 9999.
        return "guest_" + Random.Range(1000, 10000).ToString();
    }

    /// <summary>
    /// Each code returned by GetRandomCountryCode has a case here, and any other code falls back to
    /// English names.
    /// </summary>
    public string getFullName(string pCountry)
    {
        string nameBuffer = string.Empty;

        switch (pCountry)
        {
            case "us":
            case "do":
            case "gb":
                nameBuffer = getFullName(SystemLanguage.English);
                break;
            case "ar":
            case "bo":
            case "cl":
            case "co":
            case "es":
            case "hu":
            case "ve":
            case "mx":
                nameBuffer = getFullName(SystemLanguage.Spanish);
                break;
            case "br":
            case "pt":
                nameBuffer = getFullName(SystemLanguage.Portuguese);
                break;
            case "ru":
                nameBuffer = getFullName(SystemLanguage.Russian);
                break;
            case "it":
                nameBuffer = getFullName(SystemLanguage.Italian);
                break;
            case "fr":
                nameBuffer = getFullName(SystemLanguage.French);
                break;
            case "de":
                nameBuffer = getFullName(SystemLanguage.German);
                break;
            case "in":
                nameBuffer = getFullName(SystemLanguage.Indonesian);
                break;
            default:
                nameBuffer = getFullName(SystemLanguage.English);
                break;
        }
        return nameBuffer;
    }
}
