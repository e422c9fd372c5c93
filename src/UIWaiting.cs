using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller of the waiting screen (UiWaiting). The caller removes it with
/// GuiManager.DestroyGui("UiWaiting") when the work ends.
/// </summary>
public class UIWaiting : MonoBehaviour
{
    [SerializeField]
    private Text _text;

    public void SetProperties(string pText)
    {
        _text.text = pText;
    }
}
