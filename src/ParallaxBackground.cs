/*
 * Moves a background sideways with device tilt: each frame it eases toward its start x shifted by
 * accelerometer x times _deltaGrade, subtracted unless _inverted, while keeping the start y and
 * forcing z to 0.
 */
using UnityEngine;

public class ParallaxBackground : MonoBehaviour {

    private Vector3 _initialPosition;

    [SerializeField]
    private bool _inverted = false;

    [SerializeField]
    private float _moveMultiplier = 1f;

    [SerializeField]
    private float _deltaGrade = 20f;
    // Use this for initialization
    void Start () {
        _initialPosition = transform.position;
    }
	
	// Update is called once per frame
	void Update () {
        Vector3 accelerometer = Input.acceleration;

        if (!_inverted)
        {
            // The Lerp factor is deltaTime*2, so at 60 fps about 3% of the remaining gap closes
            // per frame; a tilt of 0.5 with _deltaGrade 20 aims 10 units left of the start.
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(_initialPosition.x - accelerometer.x * _deltaGrade, _initialPosition.y, 0f), Time.deltaTime * 2);
        }
        else
        {
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(_initialPosition.x + accelerometer.x * _deltaGrade, _initialPosition.y, 0f), Time.deltaTime * 2);
        }
    }
}
