/*
 * Keeps a screen-space label above an opponent bike. Init picks the story or detailed view and
 * fills in the name and either a flag or a friend avatar. Update hides the label while the
 * opponent is behind the player on z. Otherwise it eases the label toward the opponent's screen
 * position and swaps between the detailed and basic views by distance.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyInfo : MonoBehaviour
{
	[SerializeField]
	private GameObject _detailedView;
	[SerializeField]
	private GameObject _basicView;
	[SerializeField]
	private GameObject _StoryModeView;
	[SerializeField]
	private float _viewDistance;
	[SerializeField]
	private float _scaleDistance;

	[SerializeField]
	private Image _flag;
	[SerializeField]
	private Image _distantPos;
	[SerializeField]
	private Text _name;

	private GameObject _playerBike;
	private GameObject _oponentBike;

	private Vector3 _lastScreendpos = Vector3.zero;
	private Vector3 _oponentPosition;
	private Camera cam;

	private bool _storyMode;

	public void Init(GameObject opponent)
	{
		_storyMode = Configuration.Instance.GameMode.GetStoryMode();
		cam = Camera.main;
		_basicView.SetActive(false);
		// The detailed view starts shown only outside story mode. Name and flag are filled only
		// there, and only when the opponent has a GhostBikeController.
		_detailedView.SetActive(true && !_storyMode);
		_StoryModeView.SetActive(_storyMode);
		_playerBike = Game.Instance.getPlayerBikeController().gameObject;
		bool _playChallenge = Main.Instance.GhostBikeManager.PlayChallenge;
		_oponentBike = opponent;
		GhostBikeController goc = _oponentBike.GetComponent<GhostBikeController>();
		if (!_storyMode && goc != null)
		{
			SetName(goc.GetGhostBike().PlayerName);
			if (_playChallenge)
			{
				SetAvatar(Main.Instance.GhostBikeManager.FriendAvatar);
			}
			else
			{
				SetCountry(goc.GetGhostBike().Country);
			}
		}
	}

	private void Update()
	{
		if (_playerBike != null && _oponentBike != null)
		{
			if (_oponentBike.transform.position.z < _playerBike.transform.position.z)
			{
				_detailedView.SetActive(false);
				_basicView.SetActive(false);
				_StoryModeView.SetActive(false);
			}
			else
			{
				float distance = Mathf.Abs(_oponentBike.transform.position.z - _playerBike.transform.position.z);

				Vector3 tmpVect = _oponentBike.transform.position;
				// The anchor rises with distance: at 10 units away it sits 1.8 + 0.8 = 2.6 above
				// the bike.
				tmpVect.y += 1.8f + 0.08f * (distance);
				Vector3 screenpos = cam.WorldToScreenPoint(tmpVect);
				// Zero means no position yet, so the first frame snaps into place instead of
				// sliding in from the screen origin.
				if (_lastScreendpos == Vector3.zero)
				{
					_lastScreendpos = screenpos;
				}
				screenpos.x = Mathf.Lerp(_lastScreendpos.x, screenpos.x, Time.deltaTime * 20);
				screenpos.y = Mathf.Lerp(_lastScreendpos.y, screenpos.y, Time.deltaTime * 20);
				_lastScreendpos = screenpos;
				transform.position = screenpos;

				if (_storyMode)
				{
					if(!_StoryModeView.activeSelf)
					{
						_StoryModeView.SetActive(true);
					}
					// Scale falls from 1 toward the view distance. With _viewDistance 50,
					// _scaleDistance 20 and the bikes 35 units apart, (50-35)/30 = 0.5. Story mode
					// clamps the result to 0.5..1.
					float scaleV = Mathf.Clamp((_viewDistance - distance) / (_viewDistance - _scaleDistance), 0.5f, 1);
					_StoryModeView.transform.localScale = new Vector3(scaleV, scaleV, 1);
				}
				else if (_detailedView.activeSelf)
				{
					// Within _scaleDistance the last scale is kept. Beyond _viewDistance the
					// detailed view gives way to the basic one, which swaps back once the opponent
					// is closer than _viewDistance again.
					if (distance > _scaleDistance)
					{
						if (distance < _viewDistance)
						{
							float scaleT = ((_viewDistance - distance) / (_viewDistance - _scaleDistance));
							_detailedView.transform.localScale = new Vector3(scaleT, scaleT, 1);
						}
						else
						{
							_detailedView.SetActive(false);
							_basicView.SetActive(true);
						}
					}
				}
				else if (_basicView.activeSelf)
				{
					if (distance < _viewDistance)
					{
						_detailedView.SetActive(true);
						_basicView.SetActive(false);
					}
				}
				else
				{
					// Both views are off, as after the opponent was behind, so the detailed view
					// comes back on.
					_detailedView.SetActive(true);
				}
			}
		}
	}

	public void SetName(string name)
	{
		_name.text = name;
	}

	private void SetCountry(string country)
	{
		Sprite sprite = PrefabsList.Instance.GetCountryFlag(country);
		_flag.sprite = sprite;
		_distantPos.sprite = sprite;
	}

	/// <summary>
	/// A missing friend avatar falls back to the "default" country flag.
	/// </summary>
	private void SetAvatar(Sprite s)
	{
		if (s != null)
		{
			_flag.sprite = s;
			_distantPos.sprite = s;
		}
		else
		{
			Sprite sprite = PrefabsList.Instance.GetCountryFlag("default");
			_flag.sprite = sprite;
			_distantPos.sprite = sprite;
		}
	}
}
