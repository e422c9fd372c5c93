using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse drag Orbit with zoom")]

public class DragMouseOrbit : MonoBehaviour
{
	private Transform target;
	private float rotationYAxis= 0f;
	private float rotationXAxis= 0f;
	private float velocityX= 0f;
	private float velocityY= 0f;

	public float distance = 4f;

	public float xSpeed = 2.5f;
	public float ySpeed = 2.5f;

	public float yMinLimit = 5f;
	public float yMaxLimit = 80f;

	public float distanceMin = 3f;
	public float distanceMax = 4f;

	public float smoothTime = 2f;
	// Use this for initialization
	void Start()
	{
		Vector3 angles = transform.eulerAngles;
		rotationYAxis = angles.y;
		rotationXAxis = angles.x;
		
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;

		gameObject.transform.position =  new Vector3(-0.2000211f, 1.680671f, -7.085715f);
		gameObject.transform.rotation =  Quaternion.Euler (new Vector3 (13.73f, 0, 0));

	}

	/// <summary>
	/// Each enable restores fixed limits and the start pose, overwriting values set in the
	/// Inspector.
	/// </summary>
	void OnEnable()
	{
		distance = 4f;

		xSpeed = 2.5f;
		ySpeed = 2.5f;

		yMinLimit = 2f;
		yMaxLimit = 80f;

		distanceMin = 2.5f;
		distanceMax = 5.6f;

		smoothTime = 2f;

		gameObject.transform.position = new Vector3(-0.2000211f, 1.680671f, -7.085715f);
		gameObject.transform.rotation = Quaternion.Euler(new Vector3(13.73f, 0, 0));

		Vector3 angles = transform.eulerAngles;
		rotationYAxis = angles.y;
		rotationXAxis = angles.x;
	}

	void LateUpdate()
	{
		if (target)
		{

			leerTouch ();
			rotationYAxis += velocityX;
			rotationXAxis -= velocityY;
			
			// Only the pitch is clamped, to yMinLimit and yMaxLimit; yaw can turn freely.
			rotationXAxis = ClampAngle (rotationXAxis, yMinLimit, yMaxLimit);

			Quaternion toRotation = Quaternion.Euler (rotationXAxis, rotationYAxis, 0);
			Quaternion rotation = toRotation;


			if (Input.touchCount == 2) {
				if (Input.GetTouch(0).phase == TouchPhase.Moved) 
				{
					if (Input.GetTouch(1).phase == TouchPhase.Moved) {					//se mueven los dedos en un movimiento de zoon
						Vector3 inicio = Input.GetTouch (0).position-Input.GetTouch (1).position;				//Separacion actual entre los dedos
						Vector3 fin = (Input.GetTouch (0).position - Input.GetTouch (0).deltaPosition) - (Input.GetTouch (1).position - Input.GetTouch (1).deltaPosition);									//Separacion pasada entre los dedos
						if(inicio.magnitude>fin.magnitude) {
							// The zoom step is fixedDeltaTime times 5 each frame, not scaled by
							// frame time. With a 0.02 step that is 0.1 units per frame.
							distance = Mathf.Clamp (distance-Time.fixedDeltaTime * 5, distanceMin, distanceMax);						//Reducimos la distancia al objeto hasta dejarla en el minimo permitido (distanceMin)
							}
						else {
							distance = Mathf.Clamp (distance+Time.fixedDeltaTime * 5, distanceMin, distanceMax);						//Aumentamos la distancia al objeto hasta dejarla en el máximo permitido (distanceMax)
						}
					} 
				}
			} 




			Vector3 negDistance = new Vector3 (0.0f, 0.0f, -distance);
			
			Vector3 position = rotation * negDistance + target.position;
			transform.rotation = rotation;
			transform.position = position;

			// The leftover drag speed decays toward zero each frame, so the orbit coasts after the
			// finger lifts.
			velocityX = Mathf.Lerp (velocityX, 0, Time.deltaTime * smoothTime);
			velocityY = Mathf.Lerp (velocityY, 0, Time.deltaTime * smoothTime);

		}
	}




	public static float ClampAngle(float angle, float min, float max)
	{

		// This only folds angles that are one turn beyond ±360; larger values rely on the clamp.
		if (angle < -360f)
			angle += 360f;
		if (angle > 360f)
			angle -= 360f;
		return Mathf.Clamp(angle, min, max);
	}



	void leerTouch() {

		foreach (Touch touch in Input.touches) {
			
			Vector3 pos = Vector3.zero;
			pos.x = touch.position.x;
			pos.y = touch.position.y;

			if (touch.phase == TouchPhase.Moved) { 
				
				// The yaw speed is scaled by distance, so the orbit feels the same when zoomed
				// out. Each moving touch adds once, so a pinch also rotates.
				velocityX += xSpeed * Input.GetAxis ("Mouse X") * distance * 0.02f;
				velocityY += ySpeed * Input.GetAxis ("Mouse Y") * 0.02f;
				

			}

		}



	}






	public void setTarget(Transform _val) {	
		target = _val;

	}
}
