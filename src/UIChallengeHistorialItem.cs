using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's side of a history row: the race time, the avatar and the bike icon.
/// </summary>
public class UIChallengeHistorialItem : MonoBehaviour
{
    [SerializeField] private Text _txtTime;
    [SerializeField] private Image _imageAvatar;
    [SerializeField] private Image _imageBike;

    /// <summary>
    /// The time is shown with two decimals and "s", as the share screen shows it, and a time of 0
    /// (an abandoned race) as the abandon text. Without an avatar the avatar image stays hidden.
    /// </summary>
    public void SetValues(float time, Sprite avatar, Sprite bike)
    {
        _txtTime.text = (time != 0) ? time.ToString("n2") + "s" : Language.LanguageSettings.GetString("txtAbandon");

        _imageAvatar.sprite = avatar;
        _imageAvatar.gameObject.SetActive(avatar != null);

        _imageBike.sprite = bike;
    }
}
