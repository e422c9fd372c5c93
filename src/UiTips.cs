/*
 * Picks the loading-screen tip, keeping the last tip if it was chosen under five seconds ago and
 * otherwise drawing a random one. Both the index and the time are stored in GuiManager across
 * screens.
 */
using UnityEngine;
using System.Collections.Generic;
using Language.Components;

public class UiTips : MonoBehaviour
{
    [SerializeField]
    private StringLanguageSettings _textTip;

    [SerializeField]
    private List<string> _tipList;
    
    void Start()
    {
        int tipIndex = GuiManager.Instance.TipIndex;
        float tipTime = GuiManager.Instance.TipTime;

        float diffTime = Time.realtimeSinceStartup - tipTime;
        if (diffTime > 5.0f)
        {
            // change Tip
            tipIndex = UnityEngine.Random.Range(0, _tipList.Count);
            // Example: a tip chosen at 10 s and a screen starting at 13 s reuses the index, while
            // one starting at 16 s draws 0 to Count - 1.
            GuiManager.Instance.TipIndex = tipIndex;
            GuiManager.Instance.TipTime = Time.realtimeSinceStartup;
        }

        _textTip.SetIdString(_tipList[tipIndex]);
    }

    void Update()
    {
        
    }

    public void Close()
    {
        GuiManager.Instance.DestroyGui(this.gameObject);
    }
}
