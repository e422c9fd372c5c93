/*
 * Samples the average frame rate over time windows and stores each sample in a list. On
 * destruction it averages the samples and picks an FPS band label. Outside a menu, only frames in
 * the play state are counted.
 */
using UnityEngine;
using System.Collections.Generic;

public class FramesPerSecond : MonoBehaviour {

	private bool _started=false;
	private bool _inMenu=false;

	[SerializeField]
	private List<float> _lista;
	[SerializeField]
	private float _interval=0f;

	private float _timer=0.0f;
	private int _frames=0;

	void Start(){
		_lista = new List<float>();
		// When no Game instance exists the component treats itself as being in a menu, where every
		// frame counts.
		_inMenu = (Game.Instance == null);
		StartTest ();
	}

	void Update () {
		if (_started) {
			if (_inMenu || Game.Instance.getGameState () == eGameState.play) {
				_timer += Time.deltaTime;
				_frames++;
				// An interval of 0 turns off periodic sampling, which leaves a single window
				// closed at destruction.
				if (_interval > 0f && _interval < _timer) {
					FinishTest ();
					StartTest ();
				}
			}
		}
	}

	public void StartTest(){
		_started = true;
		_timer=0f;
		_frames=0;
	}

	public void FinishTest(){
		// Windows of one second or less are discarded. For example, 90 frames over 1.5 s records
		// 60.
		if (_timer > 1) {
			_lista.Add (_frames/_timer);
		}
		_started = false;
		_timer=0f;
		_frames=0;
	}
	
	void OnDestroy(){
		FinishTest();

		if (_lista.Count > 0) {
			float sum=0f;
			foreach (float fr in _lista) {
				sum += fr;
			}
			sum /= _lista.Count;

			string strEvent = string.Empty;
			// An average of 25 falls in the 20-30 band, and anything from 30 up shares the top
			// label.
			if (sum < 20) {
				strEvent="FPS (0-20)";
			}else if (sum < 30) {
				strEvent="FPS (20-30)";
			} else {  
				strEvent="FPS (30-60)";
			}
		}
	}
}
