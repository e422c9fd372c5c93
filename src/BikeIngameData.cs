using UnityEngine;

/// <summary>
/// Mensajes que puede emitir el coche mientras circula.
/// </summary>
public class BikeIngameData : MonoBehaviour {
	CarController _CarController;
	public float _highspeedTimer = 0;
	float _lastdistance;
	public float _badDirectionTimer = 0;

	void Start () {
		_CarController = GetComponent<CarController>();
		_lastdistance = transform.position.z;
		_highspeedTimer = 0;
	}
	
	void Update () {
		ReportData ();
	}
	
	void ReportData()
	{
		//Solo reportamos cuando esta en la carrera y no es IA
		if (_CarController.InGame && !_CarController.IsIA) 
        {
			//Mensajes de distancia recorrida
			if (transform.position.z - _lastdistance > 10)
			{
				// Every 10 units of forward z travel sends 10; moving backwards sends nothing and
				// keeps the mark.
				GameMessenger.Broadcast(GameMessageType.distancemts,10);
				_lastdistance = transform.position.z;
			}
			//Mensajes de que va rapido
			if (_CarController.Speedometer.KPH > 120 )
			{
				// Time above 120 KPH builds up and is never reset on slowing; each second past 1
				// sends one message and the remainder carries over.
				_highspeedTimer += Time.deltaTime;
				if (_highspeedTimer > 1)
				{
					GameMessenger.Broadcast(GameMessageType.highspeedseconds, 1);
					_highspeedTimer --;
				}
                //Mensaje de que va a contra-sentido
                if (transform.position.x < 0 && _CarController.Game.getGameMode() == eGameMode.TwoWay)
                {
                    // Wrong-way time only counts while also above 120 KPH, with x below 0 in
                    // TwoWay mode.
                    _badDirectionTimer += Time.deltaTime;
                    if (_badDirectionTimer > 1)
                    {
                        GameMessenger.Broadcast(GameMessageType.baddirectionseconds, 1);
                        _badDirectionTimer--;
                    }
                }

			}

			//Mostrar cuando choca fuerte
			if (_CarController.Collided)
			{
				if (_CarController.CollisionVelocityKPH > 150)
				{
					// Zeroed before the broadcast so one crash sends extremedie once.
					_CarController.CollisionVelocityKPH = 0;
                    GameMessenger.Broadcast(GameMessageType.extremedie);
				}
			}
		}
	}
}
