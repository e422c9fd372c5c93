/*
 * Shows an opponent card as an empty placeholder that changes to the filled card after a delay.
 * SetInfo fills in the name, score, country, flag, bike and character and picks the player or
 * opponent background. Update adds up frame time until the delay passes, then swaps the two
 * containers once.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpponentContainer : MonoBehaviour
{
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _score;
    [SerializeField]
    private Text _country;
    [SerializeField]
    private Image _character;
    [SerializeField]
    private Image _bike;
    [SerializeField]
    private Image _flag;
    [SerializeField]
    private GameObject _emptyContainer;
    [SerializeField]
    private GameObject _playerContainer;
    [SerializeField]
    private Sprite _playerBackground;
    [SerializeField]
    private Sprite _opponentBackground;

    /// <summary>
    /// Set once the filled card is shown; Update does nothing after that, and later SetInfo calls
    /// do not hide the card again.
    /// </summary>
    private bool _infoShown;
    private float _timeToWait;
    private float _waitedTime;

    // Use this for initialization
    void Start ()
    {
        _emptyContainer.SetActive(true);
        _playerContainer.SetActive(false);
    }
    
    // Update is called once per frame
    void Update ()
    {
        if (!_infoShown)
        {
            // The delay runs on Time.deltaTime, so it stretches with Time.timeScale; if SetInfo
            // was never called, _timeToWait is 0 and the first Update reveals the card.
            _waitedTime += Time.deltaTime;
            if (_waitedTime >= _timeToWait)
            {
                _emptyContainer.SetActive(false);
                _playerContainer.SetActive(true);
                _infoShown = true;
            }
        }
    }

    public void SetInfo(string name, float score, string country, eBike bike, eDriver character, bool isPlayer, float timeToWait)
    {
        _name.text = name;
        // n0 rounds to a whole number with the current culture's group separator, for example
        // 12345.6 as 12,346 under en-US.
        _score.text = score.ToString("n0");
        // Needs a CountryNames object in the scene to turn the code into a country name.
        _country.text = GameObject.FindObjectOfType<CountryNames>().GetCountryNameByCode(country);
        _flag.sprite = PrefabsList.Instance.GetCountryFlag(country);

        if (isPlayer)
        {
            _playerContainer.GetComponent<Image>().sprite = _playerBackground;
        }
        else
        {
            _playerContainer.GetComponent<Image>().sprite = _opponentBackground;
        }

        _bike.sprite = PrefabsList.Instance.GetBikeIcon(bike);
        _character.sprite = PrefabsList.Instance.GetCharacterIcon(character);
        _timeToWait = timeToWait;
    }
}
