/*
 * Shows story mode progress as a percentage, moves an arrow between two markers and sets a bar
 * width to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiMenuMap_Panel_StoryMode : MonoBehaviour {

	[SerializeField] Text _progress;
	[SerializeField] RectTransform _progressLine;
	[SerializeField] RectTransform _arrowOrigin;
	[SerializeField] RectTransform _arrowEnd;
	[SerializeField] RectTransform _arrow;

	public void Show() {
		float progress = Main.Instance.StoryMode.GetProgress();
		gameObject.SetActive(true);
		_progress.text = progress+" %";
		// Progress is a percentage, so it is scaled by 0.01. At 40, the arrow sits 40% of the way
		// along and the bar is 100 wide (250 × 0.4).
		_arrow.localPosition = Vector3.Lerp(_arrowOrigin.localPosition, _arrowEnd.localPosition, progress * 0.01f);
		_progressLine.sizeDelta = new Vector2(250 * progress * 0.01f, 13);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
