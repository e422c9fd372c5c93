using UnityEngine;

/// <summary>
/// Steps the particle system with real time, so it keeps animating when Time.timeScale is 0.
/// </summary>
public class ParticaleAnimator : MonoBehaviour
{
    double lastTime;
    ParticleSystem particle;

    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

    // Use this for initialization
    void Start ()
    {
        lastTime = Time.realtimeSinceStartup;	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // The double is cast to float, so precision drops after long sessions.
        float deltaTime = Time.realtimeSinceStartup - (float)lastTime;

        // The false argument keeps the system running on from its current state instead of
        // restarting it.
        particle.Simulate(deltaTime, true, false);
        lastTime = Time.realtimeSinceStartup;
	}
}
