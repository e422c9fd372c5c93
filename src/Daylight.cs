using UnityEngine;

public class Daylight : MonoBehaviour 
{

	//timer.
	[SerializeField]
	private float m_hour;
	private float m_hoursElapsed;
	private float m_realSecondsPerHour;


	//speed of the day night cycle.
	[Range(0.0F, 1F)]
	[SerializeField]
	private float m_speed;


	//rotation axis of the sun-moon.
	[SerializeField]
	private Vector3 m_orbitAxis;


	//reference to both sun and moon.
	[SerializeField]
	private Light			m_sun;
	[SerializeField]
	private Light			m_moon;


	//our light intensity curve.
	[SerializeField]
	private AnimationCurve 	m_lightIntensity;


	//ambient light blending.
	[SerializeField]
	private Color			m_dayAmbientLight;
	[SerializeField]
	private Color			m_nightAmbientLight;


	//fog blending.
	[SerializeField]
	private Color			m_dayFog;
	[SerializeField]
	private Color			m_nightFog;


	//skybox material.
	[SerializeField]
	private Material		m_skybox;


	//orbit phase handlers.
	private float 			m_elapsedSunPhase;
	private float 			m_elapsedMoonPhase;

	private float			m_initialSunIntensity;


	//public accessors.
	public float hour {
		get { return m_hour; }
		set { m_hour = value; }
	}

	public float hoursElapsedTotal {
		get { return m_hoursElapsed; }
	}

	public float days {
		get { return m_hoursElapsed / 24.0f; }
	}

	public float realSecondsPerHour {
		get { return m_realSecondsPerHour; }
	}



	/// <summary>
	/// The starting intensity is the reference for both the curve scale and the day/night blend.
	/// </summary>
	void Start() {
		//grab our initial sun intensity.
		m_initialSunIntensity = m_sun.intensity;
	}

	/// <summary>
	/// m_speed is in game hours per real second. For example, 0.5 makes a full day last 48 seconds.
	/// </summary>
	void Update() {
		//handle hours.
		float timeMultiplier = Time.deltaTime * m_speed;

		m_hour += timeMultiplier;
		m_hoursElapsed += timeMultiplier;

		// Wraps into 0 to 24. Exactly 24 is kept, and negative hours wrap upward.
		while(m_hour > 24.0f)
			m_hour -= 24.0f;

		while (m_hour < 0.0f)
			m_hour += 24.0f;

		// An m_speed of 0 gives positive infinity here.
		m_realSecondsPerHour = 1.0f / m_speed;


		//handle the orbiting.
		transform.eulerAngles = m_orbitAxis * InterpolateOrbit(m_hour);


		//handle light intensity.
		m_sun.intensity = InterpolateSunIntensity(m_hour);


		//take care of ambient light colour interpolation and fog.
		RenderSettings.ambientLight = InterpolateAmbientLight(m_sun.intensity);

		RenderSettings.fogColor = InterpolateFogColor(m_sun.intensity);
	}



	Color InterpolateAmbientLight(float sunIntensity) {
		return Color.Lerp(m_dayAmbientLight, m_nightAmbientLight, 1.0f - InterpolateSkyboxBlending(sunIntensity));
	}

	Color InterpolateFogColor(float sunIntensity) {
		return Color.Lerp(m_dayFog, m_nightFog, 1.0f - InterpolateSkyboxBlending(sunIntensity));
	}

	/// <summary>
	/// A ratio of 1 means full day and 0 means night. Color.Lerp clamps its factor, so brighter
	/// than the start still gives day colours.
	/// </summary>
	float InterpolateSkyboxBlending(float sunIntensity) {
		return sunIntensity / m_initialSunIntensity;
	}



	//[0...24] => [180, 540].
	float InterpolateOrbit(float hour) {
		// For example, hour 6 gives 270 degrees and hour 12 gives 360 degrees.
		return (hour / 24.0f) * 360.0f + 180.0f;
	}



	/// <summary>
	/// The curve is sampled in hours, so its keys should span 0 to 24.
	/// </summary>
	float InterpolateSunIntensity(float hour) {
		return m_initialSunIntensity * m_lightIntensity.Evaluate(hour);
	}
}
