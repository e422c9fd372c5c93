/*
 * Spins an object about its local forward axis with a speed that decays toward zero; Spin adds
 * speed and Stop halves it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Spinner : MonoBehaviour {

    [SerializeField]
    private GameObject _object;

    [SerializeField]
    private Text _text;

    private float _holdtimer = 0;
    private float _Velocity;

    const int TargetVelocity = 0;
    const int MaxVelocity = 200;


	void Start () 
	{
        _Velocity = 0;
	}
	
	void Update () 
	{
        // Lerp factor is deltaTime times 0.2. At 60 fps each frame keeps about 99.7% of the speed,
        // so 200 falls to roughly 164 after one second.
        _Velocity = Mathf.Lerp(_Velocity, TargetVelocity, Time.deltaTime * 0.2f);
        
        _object.transform.Rotate(_Velocity * Vector3.forward * Time.deltaTime);
	}

    public void Spin()
    {
        Debug.Log("Spin");
        // Spins stack, so two quick calls give about 400 degrees per second.
        _Velocity += MaxVelocity;
    }

    public void Stop()
    {
        Debug.Log("Stop");
        _Velocity =  _Velocity *0.5f;
    }
}
