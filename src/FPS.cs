/*
 * Counts frames over roughly each second of unscaled time, shows the count in text when one is
 * assigned, and keeps it in LastFps. Instance finds the scene's FPS object on first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
	private static FPS _instance;
	private float _timer = 0;
	private int _fps = 0;
	private int _lastFps = 0;
	[SerializeField]
	private Text text;
	private bool _active;
	[SerializeField]
	private int _MinimumFPS = 30;

	public static FPS Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<FPS>();
			}
			return _instance;
		}
	}

	public int LastFps
	{
		get
		{
			return _lastFps;
		}
		set
		{
			_lastFps = value;
		}
	}

	public int MinimumFPS
	{
		get
		{
			return _MinimumFPS;
		}

		set
		{
			_MinimumFPS = value;
		}
	}

	private void Start()
	{
		_active = true;
		_lastFps = 0;
		if (_active)

		{
			if (text != null)
			{
				text.gameObject.SetActive(true);
			}
			_timer = 0;
			_fps = 0;
		}
		else
		{
			text.gameObject.SetActive(false);
			_timer = 0;
			_fps = 0;
		}
	}

	private void Update()
	{
		// Unscaled time keeps counting while timeScale is 0. The timer resets to 0 rather than
		// carrying the excess, so each window runs a little past one second.
		_timer += Time.unscaledDeltaTime;
		_fps++;
		if (_timer > 1)
		{
			_timer = 0;
			if (text != null)
			{
				text.text = _fps.ToString();
			}
			_lastFps = _fps;
			_fps = 0;
		}
	}
}
