using UnityEngine;
using UnityEngine.UI.Extensions;

public class ScrollMenuMap : MonoBehaviour
{

	[SerializeField]
    private HorizontalScrollSnap _scroll;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Page index as used by HorizontalScrollSnap.
	/// </summary>
	public void SelectItem(int page)
	{
		_scroll.centerPage(page);
	}
}
