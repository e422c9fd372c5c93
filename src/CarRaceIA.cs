/*
 * Steers and throttles a car when IsIA is set, writing to the car's Inputer in every physics step
 * and tuning its top speed against the player. A coroutine started in Start compares z positions
 * with PlayerCar every _RubberBandingUpdateTime seconds and lowers or raises the engine's max KPH
 * by up to _rangoVelocidadKPH. FixedUpdate sphere-casts ahead over a speed-based distance; when
 * another car is found it looks for a clear x position, steers toward it and brakes if the
 * obstacle is under 5 m away, and otherwise drives straight at full throttle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarRaceIA : MonoBehaviour
{
    [SerializeField] private float _velocity;
    private CarController _carController;
    private GameObject _playerCar;
    private Inputer inputer;
    private Game _game;
    private Collider _collider;
    private float _obstacleDistance;
    private int _originalMaxKPH;

    [SerializeField][Header("Config RB")] private int _distanciaCambioEstado = 15;
    [SerializeField] private int _rangoVelocidadKPH = 70;
    [SerializeField] private float _ratioDistanciaVelocidad = 0.5f;
    [SerializeField] private float _RubberBandingUpdateTime = 1;
    [SerializeField][Header("Debug")] private eIAState _state = eIAState.neutral;

    /// <summary>
    /// Only ever set in Start.
    /// </summary>
    private float _Reaction = 0.5f;

    private void Start()
    {
        _carController = GetComponent<CarController>();
        _collider = _carController.Collider;
        _game = _carController.Game;
        inputer = _carController.getInputer();
        _originalMaxKPH = _carController.MaxKPH;
        _Reaction = 0.05f;
        _velocity = _originalMaxKPH;
        // The coroutine's first pass runs inside StartCoroutine, so PlayerCar must already be set
        // when Start runs.
        StartCoroutine(iRubberBanding());
    }

    /// <summary>
    /// Must be assigned before Start.
    /// </summary>
    public GameObject PlayerCar { set { _playerCar = value; } }
  

    /// <summary>
    /// der maps to horizontal +1 and izq to -1.
    /// </summary>
    private enum eDirection { none, der, izq }

    private void FixedUpdate()
    {
        if (_carController.InGame && _carController.IsIA)
            updateInputIACarRace(Time.fixedDeltaTime);
    }


    private IEnumerator iRubberBanding()
    {
        while (true)
        {
            // Positive when this car is ahead of the player on z. With ratio 0.5 and cap 70: 40 m
            // ahead lowers max KPH by 20, and 200 m ahead would lower it by 100 but is capped at
            // 70.
            float distancePlayer = transform.position.z - _playerCar.transform.position.z;
            if (distancePlayer > _distanciaCambioEstado)
            {
                _state = eIAState.perdida;

                float ajusteVel = _ratioDistanciaVelocidad * distancePlayer;
                if (ajusteVel > _rangoVelocidadKPH)
                {
                    ajusteVel = _rangoVelocidadKPH;
                }
                _carController.Engine.SetMaxKPH(_originalMaxKPH - ajusteVel);
                _velocity = _originalMaxKPH - ajusteVel;
            }

            // Behind by more than the threshold gives a negative adjustment, so subtracting it
            // raises max KPH, capped at +70. Within ±_distanciaCambioEstado nothing changes, and
            // the last limit and state are kept.
            if (distancePlayer < -_distanciaCambioEstado)
            {
                _state = eIAState.ganancia;

                float ajusteVel = _ratioDistanciaVelocidad * distancePlayer;

                if (ajusteVel < -_rangoVelocidadKPH)
                {
                    ajusteVel = -_rangoVelocidadKPH;
                }
                _carController.Engine.SetMaxKPH(_originalMaxKPH - ajusteVel);
                _velocity = _originalMaxKPH - ajusteVel;
            }

            yield return new WaitForSeconds(_RubberBandingUpdateTime);
        }
        
    }


    private void updateInputIACarRace(float deltatime)
    {
        _obstacleDistance = 0;
        // 0.2777778 turns km/h into m/s. At 100 KPH and a 0.02 s step: 27.78 * 0.02 * 20 = 11.1 m
        // of look-ahead, clamped to 0 to 50 m.
        float dist = _carController.Speedometer.KPH * 0.2777778f * deltatime*20f;
        dist = Mathf.Clamp(dist,0,50);
        sObstacle obs = detectForwardCar(gameObject.transform.position, dist, Vector3.forward);
        if (obs.gameObject != null && obs.gameObject != _carController.Collider.gameObject)
        {
            // Distance along z from this car to the hit point, used both for the lane search and
            // for the braking check below.
            _obstacleDistance = (obs.hitPoint.z) - (transform.position.z);
            eDirection lane = detectFreeLane(_obstacleDistance);//Es necesario para salvarnos o cambiar de lane
            if (lane == eDirection.der)
                inputer.horizontal = 1;
            else if (lane == eDirection.izq)
                inputer.horizontal = -1;
            else
                inputer.horizontal = 0;

            if (_obstacleDistance < 5)
            {
                // Under 5 m it brakes; farther away it neither brakes nor accelerates while
                // steering around.
                inputer.vertical = -1;
            }else
            {
                inputer.vertical = 0;
            }           
        }
        else
        {
            inputer.horizontal = 0;
            inputer.vertical = 1;
        }       
    }

    private sObstacle detectForwardCar(Vector3 pos, float dist, Vector3 dir)
    {
        pos.y = 0.5f;
        return RaycastCar(pos, dir, dist);
    }
	
    private eDirection detectFreeLane(float dist)
    {
			eDirection d = eDirection.none;
			Vector3 myPos = transform.position;
			Vector3 testPos = transform.position;
			myPos.y = 0.5f;
			//La primer pista debe ser la mas cercana a mi carro para evitar estar rebotando de carril
			float targetLane = 10;
			float step = 0.5f;
			// Tests 20 x positions from -5 to 4.5 in steps of 0.5, at y 0.5 and at this car's z.
			for (int i = 0; i < 10 * (1 / step); i++)
			{
					myPos.x = i * step - 5;
					if (RaycastCar(myPos, Vector3.forward, dist).gameObject == null)
					{
							// A candidate also needs a clear sideways cast, 1 unit up from the
							// car, covering the gap between the car's x and the candidate x.
							if (RaycastCar(testPos + Vector3.up, Vector3.right * Mathf.Sign(myPos.x - testPos.x), Mathf.Abs(myPos.x - testPos.x)).gameObject == null)
							{
									// The 10 starting value lies beyond every tested x, so the
									// first clear candidate always replaces it; later ones replace
									// it only when closer.
									if (Mathf.Abs(myPos.x - testPos.x) < Mathf.Abs(targetLane - testPos.x))
									{
											targetLane = myPos.x;
									}
									// izq when the car's x is greater than the best x so far,
									// otherwise der.
									if (testPos.x > targetLane)
									{
											d = eDirection.izq;
									}
									else
									{
											d = eDirection.der;
									}
							}
					}
			}
			// With no clear x the look-ahead is halved and the search repeats: 8 goes to 4, 2,
			// then 1, where it stops because 1 is not above 1 and returns none.
			if (d == eDirection.none && dist > 1)
			{
					return detectFreeLane(dist * 0.5f);
			}

			return d;
    }

 
    /// <summary>
    /// Takes the first hit tagged IACarCollider or MotoCollider, other than this car's own, radius 0.3. SphereCastAll results
    /// are not sorted by distance. A null gameObject means nothing was found.
    /// </summary>
    private sObstacle RaycastCar(Vector3 pos, Vector3 dir, float dist)
    {
        sObstacle s;
        s = new sObstacle();
        s.gameObject = null;
        s.hitPoint = Vector3.zero;

        Debug.DrawRay(pos, dir * dist, Color.green);
        RaycastHit[] hit = Physics.SphereCastAll(pos, 0.3f, dir, dist);
        foreach (var obs in hit)
        {
            if ((obs.collider.gameObject.tag == "IACarCollider" || obs.collider.gameObject.tag == "MotoCollider") && obs.collider.gameObject != _carController.Collider.gameObject)
            {
                s.gameObject = obs.collider.gameObject;
                s.hitPoint = obs.point;
                break;
            }
        }
        return s;
    }

    /// <summary>
    /// _state starts at neutral; the coroutine sets perdida when ahead and ganancia when behind,
    /// and nothing sets it back.
    /// </summary>
    private enum eIAState { perdida, ganancia, neutral };
    /// <summary>
    /// When no car is found, hitPoint stays Vector3.zero.
    /// </summary>
    private struct sObstacle { public GameObject gameObject; public Vector3 hitPoint; }
}
