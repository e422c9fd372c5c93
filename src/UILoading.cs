using UnityEngine;

/// <summary>
/// Controller of the loading screen (UiLoading). The tip panel (UiTips) stays hidden until
/// SetTips is called; UiTips picks the tip when it starts.
/// </summary>
public class UILoading : MonoBehaviour
{
    [SerializeField]
    private UiTips _tips;

    public void SetTips()
    {
        _tips.gameObject.SetActive(true);
    }
}
