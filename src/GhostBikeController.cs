/*
 * Replays a ghost bike. Each frame it finds the pair of recorded states around Game's timer and
 * blends position, rotation and velocity, adding an offset from SetInitialDisplacement that fades
 * out. Outside story mode the ghost has no collider and its transparency follows its distance to
 * the player. SetGhostBike must be called before Start.
 */
using UnityEngine;

public class GhostBikeController : MonoBehaviour {

	Rigidbody _rigidbody;
	
	GhostBike _ghost;
	sGhostState _state0;
	sGhostState _state1;
	/// <summary>
	/// The search resumes from here, so the state search only moves forward through the recording.
	/// </summary>
	int _lastIndex = 0;
    GameObject _playerBike;
    CarAccesories _paints;
	
    bool _updateAlpha = false;

    float _displacementTimer;
    float _displacementMaxTimer;

    Vector3 _displacement = Vector3.zero;

    float _transparency = 1f;

	void Start () {

		_rigidbody = GetComponent<Rigidbody>();

		_state0 = _ghost.States[0];
		_state1 = _ghost.States[1];

		if(!Game.Instance.StoryMode)
		{
			GetComponent<CarController>().Collider.enabled = false;
			_updateAlpha = true;
		}
		else
		{
			_updateAlpha = false;
		}

        _playerBike = Game.Instance.getPlayerBike();
        _paints = GetComponent<CarAccesories>();
	}
	
	// Update is called once per frame
	void Update () {
	

		float timer = Game.Instance.Timer;
		// If no pair brackets the timer, the previous pair is kept. Vector3.Lerp clamps, so after
		// the last recorded time the ghost holds the final state.
		for(int i = _lastIndex;i<_ghost.States.Count-1;i++)
		{
			if(timer>=_ghost.States[i].time && timer <_ghost.States[i+1].time)
			{
				_lastIndex = i;
				_state0 = _ghost.States[i];
				_state1 = _ghost.States[i+1];
			}
		}

		setState(_state0,_state1,timer);

        if(_playerBike!=null)
        {
            if (_updateAlpha)
            {
                if (_playerBike.transform.position.z >= transform.position.z)
                {
                    // A ghost behind the player fades faster: 4 units gives alpha 0.6 here and 0.4
                    // when ahead. Alpha never drops below 0.2.
                    _transparency = Mathf.Clamp(Mathf.Abs(transform.position.z - _playerBike.transform.position.z) / 10f + 0.2f, 0.2f, 1f);
                }
                else
                {
                    _transparency = Mathf.Clamp(Mathf.Abs(transform.position.z - _playerBike.transform.position.z) / 20f + 0.2f, 0.2f, 1f);
                }
                _paints.SetAlpha(_transparency);
            }
        }
        else
        {
            // The player bike can be missing, so it is looked up again and the ghost is shown
            // opaque in the meantime.
            _playerBike = Game.Instance.getPlayerBike();
            _transparency = 1f;
        }

	}

	void setState(sGhostState state0,sGhostState state1,float timer)
	{
		// Example: states at 10.0 and 10.5 with the timer at 10.2 give a blend of 0.4.
		float i = (timer-state0.time)/(state1.time- state0.time);

		transform.position = Vector3.Lerp(state0.position,state1.position,i)+CalculateDisplacement();
		transform.eulerAngles = Vector3.Lerp(state0.rotation,state1.rotation,i);
		_rigidbody.velocity = Vector3.Lerp(state0.velocity,state1.velocity,i);
	}

    Vector3 CalculateDisplacement()
    {
        _displacementTimer -= Time.deltaTime;

        Vector3 ret = Vector3.zero;
        if(_displacementTimer>0)
        {
            // The offset shrinks linearly: with 2 seconds total and 0.5 left, t = 0.75 and a
            // quarter of the offset remains. Once the time runs out, no offset is added.
            float t = 1 - (_displacementTimer / _displacementMaxTimer);

            ret = Vector3.Lerp(_displacement, Vector3.zero, t);
        }

        return ret;
    }

	public void SetGhostBike(GhostBike ghost)
	{
		_ghost = ghost;
	}

	public GhostBike GetGhostBike()
	{
		return _ghost;
	}

    public void SetInitialDisplacement(float time)
    {
        // Measures how far the spawn point is from the first recorded state, so this must be
        // called after SetGhostBike.
        _displacement = transform.position - _ghost.States[0].position;
        _displacementTimer = time;
        _displacementMaxTimer = time;
    }
}
