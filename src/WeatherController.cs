/*
 * Picks the race's weather from the game configuration and applies it to global render settings,
 * shared scene materials, road reflection colours, particle objects and a camera effect. Init runs
 * from Start, reads the weather and night flag, sets ambient light and day/night textures, then
 * calls one set method. Each set method switches the particle objects, fog, skybox and textures
 * and records the particle systems to throttle in particleS, or null for clear weather. Update
 * keeps this object at the player bike's z and, once per second and a limited number of times,
 * halves particle emission while the frame rate is under a limit. Road module messages hide
 * particles inside canyon tunnels and afterwards restore storm or snow particles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class WeatherController : MonoBehaviour {
	
	/// <summary>
	/// Finds the scene's controller on first access and caches it; it stays null while none exists,
	/// so later reads search again.
	/// </summary>
	public static WeatherController Instance 
	{
		get 
		{
			if(_instance == null)
			{
				_instance = UnityEngine.Object.FindObjectOfType<WeatherController> ();
			}
			return _instance;
		}
	}
	private static WeatherController _instance;
	private GameObject _PlayerBike;
	
	[HeaderAttribute("Cleared Config")]
	[SerializeField] private Material  _ClearedSkybox;
	[SerializeField] private Color  _ClearedFogColor;
	[SerializeField] private float   _ClearedFogValue;
	[SerializeField] private Color _ClearedRoadColor;
	[SerializeField] private Material  _SunsetSkybox;
	[SerializeField] private Color  _SunsetFogColor;
	[SerializeField] private float   _SunsetFogValue;
	[SerializeField] private Color _SunsetRoadColor;
	[SerializeField] private FogMode _ClearedFogMode=FogMode.Linear;

	[HeaderAttribute("Sunset Config")]
	[SerializeField] private int _SunsetProbability=30;

	[HeaderAttribute("Fog Config")]
	[SerializeField] private GameObject  _Fog;
	[SerializeField] private Material  _FogSkybox;
	[SerializeField] private Color  _FogFog;
	[SerializeField] private float   _FogFogValue;
	[SerializeField] private Color _FogRoadColor;
	[SerializeField] private FogMode _FogFogMode=FogMode.Linear;

	[HeaderAttribute("Rain Config")]
	[SerializeField] private GameObject  _Rain;
	[SerializeField] private Material  _RainSkybox;
	[SerializeField] private Color  _RainFog;
	[SerializeField] private float   _RainFogValue;
	[SerializeField] private Color _RainRoadColor;
	[SerializeField] private FogMode _RainFogMode=FogMode.Linear;
	
	[HeaderAttribute("TStorm Config")]
	[SerializeField] private GameObject  _Tstorm;
	[SerializeField] private Material  _TStormSkybox;
	[SerializeField] private Color  _TStormFog;
	[SerializeField] private float   _TStormFogValue;
	[SerializeField] private Color _StormRoadColor;
	[SerializeField] private FogMode _TStormFogMode=FogMode.Linear;

	[SerializeField]
	[HeaderAttribute("Snow Config")]
	private GameObject  _Snow;
	[SerializeField] private Material  _SnowSkybox;
	[SerializeField] private Color  _SnowFog;
	[SerializeField] private float   _SnowFogValue;
	[SerializeField] private Color _SnowRoadColor;
	[SerializeField] private FogMode _SnowFogMode=FogMode.Linear;

	[HeaderAttribute("Materials Config")]
	[SerializeField] private Material _Transparencies;
	[SerializeField] private Material _Woods;
	[SerializeField] private Material _City;
	[SerializeField] private Material _Road;
	[SerializeField] private Material _RoadUrban;
	
	[SerializeField] private Texture _TrsNormal;
	[SerializeField] private Texture _TrsSnow;
	[SerializeField] private Texture _WoodsNormal;
	[SerializeField] private Texture _WoodsSnow;
	[SerializeField] private Texture _CityNormal;
	[SerializeField] private Texture _CitySnow;
	[SerializeField] private Texture _RoadNormal;
	[SerializeField] private Texture _RoadSnow;
	[SerializeField] private Texture _RoadUrbanNormal;
	[SerializeField] private Texture _RoadUrbanSnow;

	/// <summary>
	/// Seconds gathered since the last frame-rate sample; reset to 0 at each sample.
	/// </summary>
	private float _sampleTimer;
	[SerializeField] private float LowerFpsLimit = 30f;
	[SerializeField] private int maxParticlesReductions = 8;
	/// <summary>
	/// Count of emission halvings so far; Update stops sampling once it reaches
	/// maxParticlesReductions, and ChangeWeather resets it to 0.
	/// </summary>
	private int particlesReductions;
	/// <summary>
	/// Particle systems under the active weather object; set to null by setCleared, so
	/// ReduceWeather does nothing in clear weather.
	/// </summary>
	private ParticleSystem[] particleS;

	private Material _SelectedSkybox;
	private Color _SelectedFog;
	private float _SelectedFogValue;
	
	private eWeather _weather;
	private bool _night;
	
	[SerializeField] private List<sDayNightMaterial> _dayNightMaterials;

	/// <summary>
	/// One material whose main texture Init replaces, with an emission strength written only when
	/// EmissiveMaterial is set.
	/// </summary>
	[Serializable] private struct sDayNightMaterial
	{
		public Material material;
		public Texture texture;
		public bool EmissiveMaterial;
		[Range(0f, 2f)]
		public float Emission;
	}
	
	[HeaderAttribute("Road Reflections Config")]
	[SerializeField] private Material [] _Roads;
	
	// Use this for initialization
	private void Start () {
		Init();		
	}

	public void Init()
	{
		// True only for a quick-match race; together with challenge it forms the flag passed to
		// the weather configuration.
		bool storyRace_Battle = Game.Instance.getGameMode() == eGameMode.Race &&
		                        Game.Instance.getRaceMode() == eRaceMode.Quickmatch;
		// True only for a challenge race when the ghost bike manager is set to play the challenge.
		bool challenge =
			Game.Instance.getGameMode() == eGameMode.Race &&
			Game.Instance.getRaceMode() == eRaceMode.RaceFBChallenge &&
			Main.Instance.GhostBikeManager.PlayChallenge;
		
		bool randomW = Configuration.Instance.Weather.GetWeatherRandomMode();
		if (randomW)
		{
			Configuration.Instance.Weather.setWeather(this._weather, false, (storyRace_Battle || challenge), randomW);	
		}
		
		// The weather used below comes from the configuration, after the random-mode call above
		// when that mode is on.
		this._weather = Configuration.Instance.Weather.getWeather(
			Configuration.Instance.GameMode.GetStoryMode(), 
			(storyRace_Battle || challenge),
			randomW);
		
		this._night = Game.Instance.NightMode;

		if (_night)
		{
			RenderSettings.ambientLight = Color.grey;
		}
		else
		{
			RenderSettings.ambientLight = Color.white;	
		}
		
		// Exponential fog is the default; every set method called below replaces the mode, so it
		// remains only when the weather matches none of the switch cases.
		RenderSettings.fogMode = FogMode.Exponential;
        RenderSettings.fog=true;
        _PlayerBike = Game.Instance.getPlayerBike();
        // Moves only along z to match the bike, keeping this object's x and y.
        if(_PlayerBike!=null)	transform.position=new Vector3 (transform.position.x,transform.position.y,_PlayerBike.transform.position.z);

        foreach (var day in _dayNightMaterials)
        {
	        day.material.mainTexture = day.texture;
	        if (day.EmissiveMaterial)
	        {
		        day.material.SetFloat("_EmissionStrength", day.Emission);	        
	        }
        }
        
        switch (this._weather)
        {
	        case eWeather.cleared:
		        setCleared();
	        break;

	        case eWeather.storm:
		        setStorm();
	        break;

	        case eWeather.fog:
		        setFog();
	        break;

	        case eWeather.snow:
		        setSnow();
	        break;

	        // Any other weather value applies no settings, leaving the render settings made above
	        // and the materials as they were.
	        default:
	        break;
        }

        _emitParticles = true;
        // Subscribes to road-module entry messages; OnDestroy removes the same handler.
        GameMessenger.AddListener(GameMessageType.enteredRoadModule, ControlModuleWeather);  
	}

	public void ReduceWeather()
	{
		Debug.Log("reduce");
		// Only acts when a weather with particle systems is active; the camera effect is reduced
		// only in that case too.
		if (particleS != null && particleS.Length > 0)
		{
			foreach (var psystem in particleS)
			{
				var emmisionMod = psystem.emission;
				// Halves the constant rate each call; a rate of 200 becomes 100, then 50, and
				// after the default 8 reductions 200/256, about 0.78.
				var reductedRate = emmisionMod.rateOverTime.constant * .5f;
				// Emission is a module handle, so writing to the local copy changes the particle
				// system itself.
				emmisionMod.rateOverTime = reductedRate;
			}
			
			var weatherFX = GameObject.FindObjectOfType<CameraWeatherFX>();
			if (weatherFX != null)
			{
				weatherFX.ReduceWeather();
			}
		}
	}
	
	public void ChangeWeather()
	{
		// Resetting the counter lets Update resume frame-rate sampling for the new weather.
		particlesReductions = 0;
		// Steps the weather value by one and wraps past 4 back to 0, so five values cycle; values
		// the switch does not handle apply nothing.
		int t_weat=(int)_weather+1;
		if(t_weat>4) t_weat=0;
		_weather=(eWeather)t_weat;
		
		
		switch (_weather)
		{
			case eWeather.cleared:
			setCleared();
			break;
			
			case eWeather.storm:
			setStorm();
			break;
			
			case eWeather.fog:
			setFog();
			break;

			case eWeather.snow:
			setSnow();
			break;
			
			default:
			break;
		}
	}
	
	// Update is called once per frame
	private void Update () {
	    if(_PlayerBike!=null)
        {
            // Follows the bike each frame so this object stays level with it along the track.
            transform.position = new Vector3(transform.position.x, transform.position.y, _PlayerBike.transform.position.z);
        }
        else
        {
            // Retries the lookup every frame until a bike exists.
            _PlayerBike = Game.Instance.getPlayerBike();
        }


		// Sampling stops after maxParticlesReductions halvings, so emission is not reduced without
		// limit.
		if (particlesReductions < maxParticlesReductions)
		{
			_sampleTimer += Time.deltaTime;
			
			// Samples once per second and only when an FPS instance exists; without one the timer
			// keeps growing.
			if (_sampleTimer >= 1f && FPS.Instance)
			{

				_sampleTimer = 0;
				// A reading of 0 is ignored; with the default limit of 30, a reading of 24
				// triggers one reduction and 30 does not.
				if (FPS.Instance.LastFps < LowerFpsLimit && FPS.Instance.LastFps > 0)
				{

					particlesReductions++;
					ReduceWeather();
				}
			}
		}
	}

	public  void setSnow()
	{
		_Rain.SetActive(false);
		_Tstorm.SetActive(false);
		_Snow.SetActive(true);
		_Fog.SetActive(false);
		RenderSettings.skybox = _SnowSkybox;
	    RenderSettings.fogColor = _SnowFog;
        // Density and end distance come from one value; which one matters depends on the fog mode,
        // density for exponential modes and start/end for linear.
        RenderSettings.fogDensity = _SnowFogValue;
		RenderSettings.fogMode = _SnowFogMode;
        RenderSettings.fogStartDistance = 20;
        RenderSettings.fogEndDistance = _SnowFogValue;

		// These materials are shared assets, so swapping textures affects every renderer using
		// them until another set method restores the normal ones.
		_Transparencies.mainTexture=_TrsSnow;
		_Woods.mainTexture=_WoodsSnow;
		_City.mainTexture=_CitySnow;
		_Road.mainTexture=_RoadSnow;
		_RoadUrban.mainTexture=_RoadUrbanSnow;

		// Records the snow's particle systems so frame-rate reductions act on them.
		particleS=_Snow.GetComponentsInChildren<ParticleSystem>();

		for (int i=0; i<_Roads.Length; i++)
		{
			_Roads[i].SetColor("_ReflectColor",_SnowRoadColor);
		}

		CameraWeatherFX weatherFX = GameObject.FindObjectOfType<CameraWeatherFX>();
		if (weatherFX!=null)
		{
			weatherFX.SetWeather(false,false,true);
		}
	}
	
	public  void setRain()
	{
		_Rain.SetActive(true);
		_Tstorm.SetActive(false);
		_Snow.SetActive(false);
		_Fog.SetActive(false);
		RenderSettings.skybox = _RainSkybox;
        RenderSettings.fogColor = _RainFog;
		RenderSettings.fogMode = _RainFogMode;
        RenderSettings.fogDensity = _RainFogValue;
        RenderSettings.fogStartDistance = 20;
        RenderSettings.fogEndDistance = _RainFogValue;
		
		// _City is reset here too, so snow textures on it do not stay after switching from snow to rain.
		_Transparencies.mainTexture=_TrsNormal;
		_City.mainTexture=_CityNormal;
		_Woods.mainTexture=_WoodsNormal;
		_Road.mainTexture=_RoadNormal;
		_RoadUrban.mainTexture=_RoadUrbanNormal;

		particleS=_Rain.GetComponentsInChildren<ParticleSystem>();

		for (int i=0; i<_Roads.Length; i++)
		{
			_Roads[i].SetColor("_ReflectColor",_RainRoadColor);
		}

		CameraWeatherFX weatherFX = GameObject.FindObjectOfType<CameraWeatherFX>();
		if (weatherFX!=null)
		{
			weatherFX.SetWeather(true,false,true);
		}
	}
	public  void setCleared()
	{
		_Rain.SetActive(false);
		_Tstorm.SetActive(false);
		_Snow.SetActive(false);
		_Fog.SetActive(false);
		 // Random.Range with int bounds returns 0 to 99, so with the default 30 a roll of 0 to 29
		 // gives sunset and 30 to 99 clear, a 30% sunset chance.
		 int prob=UnityEngine.Random.Range(0,100);
		 if(prob>=_SunsetProbability)
		 {
			 RenderSettings.fogColor = _ClearedFogColor;
             RenderSettings.fogDensity = _ClearedFogValue;
             RenderSettings.fogEndDistance = _ClearedFogValue;
			 RenderSettings.skybox=_ClearedSkybox;
			 for (int i=0; i<_Roads.Length; i++)
			 {
				_Roads[i].SetColor("_ReflectColor",_ClearedRoadColor);
			 }
			
		 }
		 else
		 {
			 RenderSettings.fogColor = _SunsetFogColor;
             RenderSettings.fogDensity = _SunsetFogValue;
             RenderSettings.fogEndDistance = _ClearedFogValue;
			 RenderSettings.skybox=_SunsetSkybox;
			 for (int i=0; i<_Roads.Length; i++)
			 {
			  	_Roads[i].SetColor("_ReflectColor",_SunsetRoadColor);
			 }
		 }
		RenderSettings.fogMode = _ClearedFogMode;
        // Clear weather starts fog at 50 units, further than the 20 used by the other set methods.
        RenderSettings.fogStartDistance = 50;

		_Transparencies.mainTexture=_TrsNormal;
		_Woods.mainTexture=_WoodsNormal;
		_Road.mainTexture=_RoadNormal;
		_RoadUrban.mainTexture=_RoadUrbanNormal;
		_City.mainTexture=_CityNormal;

		particleS=null;

		CameraWeatherFX weatherFX = GameObject.FindObjectOfType<CameraWeatherFX>();
		if (weatherFX!=null)
		{
			weatherFX.SetWeather(false,false,false);
		}
	}
    
	public  void setStorm()
	{
		_Rain.SetActive(false);
		_Tstorm.SetActive(true);
		_Snow.SetActive(false);
		_Fog.SetActive(false);
		RenderSettings.skybox = _TStormSkybox;
        RenderSettings.fogColor = _TStormFog;
        RenderSettings.fogDensity = _TStormFogValue;
		RenderSettings.fogMode = _TStormFogMode;
        RenderSettings.fogStartDistance = 20;
        RenderSettings.fogEndDistance = _TStormFogValue;

		_Transparencies.mainTexture=_TrsNormal;
		_Woods.mainTexture=_WoodsNormal;
		_Road.mainTexture=_RoadNormal;
		_RoadUrban.mainTexture=_RoadUrbanNormal;
		_City.mainTexture=_CityNormal;

		particleS=_Tstorm.GetComponentsInChildren<ParticleSystem>();

		for (int i=0; i<_Roads.Length; i++)
		{
			_Roads[i].SetColor("_ReflectColor",_StormRoadColor);
		}

		CameraWeatherFX weatherFX = GameObject.FindObjectOfType<CameraWeatherFX>();
		if (weatherFX!=null)
		{
			weatherFX.SetWeather(true,true,true);
		}
	}
	public  void setFog()
	{
		_Rain.SetActive(false);
		_Tstorm.SetActive(false);
		_Snow.SetActive(false);
		_Fog.SetActive(false);
		RenderSettings.skybox = _FogSkybox;
        RenderSettings.fogColor = _FogFog;
        RenderSettings.fogDensity = _FogFogValue;
		RenderSettings.fogMode = _FogFogMode;
        RenderSettings.fogStartDistance = 20;
        RenderSettings.fogEndDistance = _FogFogValue;

		_Transparencies.mainTexture=_TrsNormal;
		_Woods.mainTexture=_WoodsNormal;
		_Road.mainTexture=_RoadNormal;
		_RoadUrban.mainTexture=_RoadUrbanNormal;
		_City.mainTexture=_CityNormal;

		particleS=_Fog.GetComponentsInChildren<ParticleSystem>();

		for (int i=0; i<_Roads.Length; i++)
		{
			_Roads[i].SetColor("_ReflectColor",_FogRoadColor);
		}

		CameraWeatherFX weatherFX = GameObject.FindObjectOfType<CameraWeatherFX>();
		if (weatherFX!=null)
		{
			weatherFX.SetWeather(false,false,true);
		}
    }

	private void OnDestroy()
	{
		 // Restores normal textures and clear settings on the shared materials before the handler
		 // is removed.
		 setCleared();
		GameMessenger.RemoveListener(GameMessageType.enteredRoadModule, ControlModuleWeather);
	}
	
	public eWeather GetWeather()
	{
		return _weather;
	}

	public bool GetNight()
	{
		return _night;
	}

	/// <summary>
	/// Tracks whether weather particle objects are shown; false while the bike is in a canyon
	/// tunnel, and Init sets it true.
	/// </summary>
	private bool _emitParticles=true;
	
	public void ControlModuleWeather(int roadtype)
    {
        // The message carries the road type as an int; only canyon tunnels hide weather particles.
        eRoadType t_roadtype=(eRoadType)roadtype;
        bool canyontunnel=t_roadtype==eRoadType.canyon_tunnel;

        if(canyontunnel)
        {
            // The flag makes repeated tunnel messages hide the objects only once.
            if(_emitParticles)
            {
	            _emitParticles = false;

				_Rain.SetActive(false);
				_Tstorm.SetActive(false);
				_Snow.SetActive(false);
				_Fog.SetActive(false);
			}
        }
        else
        {
	        if (!_emitParticles)
	        {
		        _emitParticles = true;
		        
		        // Leaving a tunnel reactivates only storm and snow objects; rain and fog objects
		        // stay hidden.
		        switch (_weather)
		        {
			
			        case eWeather.storm:
				        _Tstorm.SetActive(true);
				        break;
			
			        case eWeather.snow:
				        _Snow.SetActive(true);
				        break;
			
			        default:
				        break;
		        }
	        }
        }
    }
}
