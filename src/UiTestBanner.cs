/*
 * Registers with GuiManager while alive and moves itself to the last sibling whenever any UI is
 * added, keeping it drawn above the others.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTestBanner : MonoBehaviour, IUiListener
{
    void Start()
    {
        GuiManager.Instance.AddListener(this);
    }

    void Update()
    {

    }

    private void OnDestroy()
    {
        GuiManager.Instance.RemoveListener(this);
    }

    public void onUiAdded(string pValue)
    {
        this.transform.SetAsLastSibling();
    }

    public void onUiRemove(string pValue)
    {
    }
}
