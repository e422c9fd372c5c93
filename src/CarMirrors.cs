/*
 * Keeps rear-view mirrors only on the player's bike during a game and renders the shared mirror
 * camera now and then, backing off when the frame rate drops. Start places the Game's mirror
 * camera with the serialized pose and field of view, or destroys the mirror objects on any other
 * bike or outside a game. Update turns the camera on for one frame and then leaves it off for a
 * number of frames that rises while FPS is below its minimum.
 */
using UnityEngine;

public class CarMirrors : MonoBehaviour {
    private bool _hasMirrors;
    [SerializeField] private GameObject[] _mirrors;
    private int _framesToUpdateRender;
    [SerializeField] private Vector3 _cameraPos = new Vector3(0, -0.8f, -0.8f);
    [SerializeField] private Vector3 _cameraRot = new Vector3(155, 0, 180);
    [SerializeField] private int _cameraFOV = 90;

    private Camera _mirrorCamera;
    private int framesCount;

    private bool _ingame;
    private bool _isPlayerBike;

    void Start ()
    {
        // The UnityEngine.Object bool conversion: true when a Game instance exists.
        _ingame = (bool)Game.Instance;

        if (_ingame) {
            _isPlayerBike = (Game.Instance.getPlayerBike() == gameObject);
        }

        _hasMirrors = _mirrors.Length > 0;

        if (_hasMirrors && _ingame && _isPlayerBike) {
            _mirrorCamera = Game.Instance.MirrorCamera.GetComponent<Camera>();
           
            _mirrorCamera.transform.localPosition = _cameraPos;
            _mirrorCamera.transform.eulerAngles = _cameraRot;
            _mirrorCamera.fieldOfView = _cameraFOV;
        } else {
            foreach (GameObject mirror in _mirrors) {
                Destroy(mirror);
            }
        }
    }

    void Update () {
        if (_hasMirrors && _ingame && _isPlayerBike) {
            if (FPS.Instance.LastFps < FPS.Instance.MinimumFPS)
            {
                // Each slow frame adds one frame of delay, up to 60; each frame at or above the
                // minimum takes one away, down to 0.
                if (_framesToUpdateRender < 60)
                {
                    _framesToUpdateRender++;
                }
            } else if (_framesToUpdateRender > 0)
            {
                _framesToUpdateRender--;
            }

            // The camera is on for one Update in every _framesToUpdateRender + 2. With 2: it is
            // switched off (count 0), then the count rises to 1 and to 2, and on the next frame 2
            // >= 2 turns it on again, four frames in all.
            if (_mirrorCamera.enabled)
            {
                _mirrorCamera.enabled = false;
                framesCount = 0;
            } else if (framesCount >= _framesToUpdateRender)
            {
                _mirrorCamera.enabled = true;
                framesCount = 0;
            }
            else
            {
                framesCount++;
            }
        }
	}

    public GameObject[] Mirrors {
        get {
            return _mirrors;
        }

        // Setting this after Start does not update _hasMirrors or destroy mirrors.
        set {
            _mirrors = value;
        }
    }
}
