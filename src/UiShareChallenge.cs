/*
 * Fills a challenge result card with the winner's and loser's pictures, bikes, names and times. It
 * then asks the native share plugin to share a screenshot together with a localized defeat
 * message. Closing by Escape or exit goes through a one-second Invoke before the GUI manager
 * removes the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiShareChallenge : MonoBehaviour
{
    [SerializeField]
    private Image _playerWinImage;
    [SerializeField]
    private Image _playerLoseImage;
    [SerializeField]
    private Image _playerWinMotoImage;
    [SerializeField]
    private Image _playerLoseMotoImage;

    [SerializeField]
    private Text _PlayerWinName;
    [SerializeField]
    private Text _PlayerLoseName;
    [SerializeField]
    private Text _PlayerWinTime;
    [SerializeField]
    private Text _PlayerLoseTime;
    [SerializeField]
    private Text _PlayerWinBig;
    [SerializeField]
    private Animator _anim;

    // Use this for initialization
    void Start()
    {

    }
    public void SetValues(Sprite pPlayerWinTexture, Sprite pPlayerLoseTexture, Sprite pPlayerWinMotoTexture, Sprite pPlayerLoseMotoTexture, string pPlayerWinId, string pPlayerLoseId, string pPlayerWinTime, string pPlayerLoseTime)
    {
        // Each sprite is replaced only when one is given, so a null leaves the image the prefab
        // already shows.
        if (pPlayerWinTexture != null)
        {
            _playerWinImage.sprite = pPlayerWinTexture;
        }
        if (pPlayerLoseTexture != null)
        {
            _playerLoseImage.sprite = pPlayerLoseTexture;
        }
        if (pPlayerWinMotoTexture != null)
        {
            _playerWinMotoImage.sprite = pPlayerWinMotoTexture;
        }
        if (pPlayerLoseMotoTexture != null)
        {
            _playerLoseMotoImage.sprite = pPlayerLoseMotoTexture;
        }
        _PlayerWinName.text = pPlayerWinId;
        // The localized templates take the winner as {0} and, in the defeat message, the loser as
        // {1}.
        _PlayerWinBig.text = string.Format(Language.LanguageSettings.GetString("txtShareWin"), pPlayerWinId);
        _PlayerLoseName.text = pPlayerLoseId;
        _PlayerWinTime.text = pPlayerWinTime;
        _PlayerLoseTime.text = pPlayerLoseTime;

        string description = string.Format(Language.LanguageSettings.GetString("txtShareHasDefeated"), pPlayerWinId, pPlayerLoseId);
        // Sharing starts inside SetValues, right after the texts are set, with a fixed file name.
        BxNativeShare.GetInstance().ShareScreenshot(description, "ChallengeScreen.png");
    }

    // Update is called once per frame
    void Update()
    {
        // Unlike the other screens, Escape is handled here without checking which GUI is in front.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Invoke("destroyGui", 1);
        }
    }

    public void exit()
    {
        Invoke("destroyGui", 1);
    }

    void destroyGui()
    {
        GuiManager.Instance.DestroyGui(gameObject);
    }
}
