/*
 * Shows one results row after a delay. SetInfo fills placeholders and stores the real values.
 * Update then accumulates time until the delay passes and shows those values once.
 */
using UnityEngine;
using UnityEngine.UI;

public class PositionInfo : MonoBehaviour {

	[SerializeField] Text _name;
	[SerializeField] Text _time;
	[SerializeField] Image _flag;

	[SerializeField] GameObject _playerGlow;

	bool _infoShown = false;
	float _timeToWait;
	float _waitedTime = 0;

	string _playerName;
	Sprite _playerFlag;
	float _playerTime;

	void Update()
	{
		if (!_infoShown) {
			_waitedTime += Time.deltaTime;
			if (_waitedTime >= _timeToWait)
			{
				ShowInfo(_playerFlag, _playerName, _playerTime);
				_infoShown = true;
			}
		}
	}

	public void SetInfo(Sprite flag, string name, float time, float timeToWait)
	{
		_name.text = "-------------";
		_flag.sprite = PrefabsList.Instance.GetCountryFlag("default");

		if(_time != null)
		{
			_time.text = "--";
		}

		_playerGlow.SetActive (false);

		_playerName = name;
		_playerTime = time;
		_playerFlag = flag;
		_timeToWait = timeToWait;
	}

	void ShowInfo(Sprite flag, string name, float time)
	{
		_flag.sprite = flag;
		_name.text = name;
		if(_time != null)
		{
			// "n2" gives two decimals with group separators; for example, 1234.567 becomes
			// "1,234.57s" under an English culture.
			_time.text = time.ToString("n2") + "s";
		}
		// The glow marks the row whose name equals the configured player name.
		_playerGlow.SetActive (name == Configuration.Instance.GetPlayerName() ? true : false);
	}
}
