/*
 * Applies either a day look or a night look once, when the scene starts. One frame after Start it
 * asks WeatherController whether it is night. It then sets the sun intensity, ambient light, fog
 * colour and skybox material from the matching serialized pair, in both RenderSettings and the
 * camera's Skybox component. Nothing changes afterwards.
 */
using UnityEngine;
using System.Collections;

public class DayNight : MonoBehaviour {

	[SerializeField]
	private Light 	_sun;
	[SerializeField]
	private float 	_sunIntensityDay;
	[SerializeField]
	private float 	_sunIntensityNight;

	[SerializeField]
	private Color	_dayAmbientLight;
	[SerializeField]
	private Color	_nightAmbientLight;

	[SerializeField]
	private Color	_dayFog;
	[SerializeField]
	private Color	_nightFog;

	[SerializeField]
	private Material _daySkybox;
	[SerializeField]
	private Material _nightSkybox;

	[SerializeField]
	private Camera _camera;

	// Use this for initialization
	void Start () 
	{
		StartCoroutine(iStart());
	}
	IEnumerator iStart()
	{
		// Delays the weather query by one frame, until after the Start calls of the first frame
		// have run.
		yield return null;

		if(WeatherController.Instance.GetNight())
		{
			_sun.intensity = _sunIntensityNight;
			RenderSettings.ambientLight = _nightAmbientLight;
			RenderSettings.fogColor = _nightFog;
			RenderSettings.skybox = _nightSkybox;
			_camera.GetComponent<Skybox>().material = _nightSkybox;
		}
		else
		{
			_sun.intensity = _sunIntensityDay;
			RenderSettings.ambientLight = _dayAmbientLight;
			RenderSettings.fogColor = _dayFog;
			RenderSettings.skybox = _daySkybox;
			_camera.GetComponent<Skybox>().material = _daySkybox;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}


}
