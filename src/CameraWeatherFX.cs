/*
 * Switches the rain, thunder and focus objects and their particle systems on or off, and reacts to
 * road-module messages from GameMessenger. Entering a tokio road type shows _monster. Entering the
 * canyon tunnel stops every cached particle system and leaving it restarts them; _emitParticles
 * prevents repeated Stop or Play calls. The listener is added in Start and removed in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// Script en charge de generar las particulas de lluvia y el trueno al entrar a los mapas
/// </summary>
public class CameraWeatherFX : MonoBehaviour {

    #region VARIABLES

    [SerializeField,Header("Weather Config")]
    private GameObject _weatherRain;

	[SerializeField]
    private GameObject _weatherThunder;
	
	[SerializeField]
	private GameObject _weatherFocus;
	
	[SerializeField]
	private GameObject _monster;
	
	private ParticleSystem[] particleS;
	
	private bool _emitParticles = true;
    #endregion

    #region BASIC_METHODS
    // Use this for initialization
    void Start () {
        GameMessenger.AddListener(GameMessageType.enteredRoadModule, EnteredRoad);
		// Includes inactive children, so systems under disabled weather objects are cached too.
		particleS = GetComponentsInChildren<ParticleSystem>(true);
    }

    void OnDestroy()
    {
        GameMessenger.RemoveListener(GameMessageType.enteredRoadModule, EnteredRoad);
    }
    #endregion


    #region PUBLIC_METHODS
    public void SetWeather(bool rain, bool thunder, bool focus)
    {
        _weatherRain.SetActive(rain);
        _weatherThunder.SetActive(thunder);
		_weatherFocus.SetActive(focus);
       	// This rebuilds the cache with active systems only, so particles under objects switched
       	// off here are no longer in the list.
       	particleS = GetComponentsInChildren<ParticleSystem>();
    }

    /// <summary>
    /// Each call cuts every cached system's constant rate to 75%, so repeated calls compound, e.g.
    /// 100, then 75, then 56.25. A call with no cache only builds the cache.
    /// </summary>
    public void ReduceWeather(){
        if(particleS == null){
            particleS = GetComponentsInChildren<ParticleSystem>();
        }else{
            foreach(ParticleSystem p in particleS){
                var emission = p.emission;
                float rate = emission.rateOverTime.constant * 0.75f;
                emission.rateOverTime = rate;
            }
        }
    }
    #endregion


    #region EVENTS
    public void EnteredRoad(int roadtype)
    {
        eRoadType type = (eRoadType)roadtype;
        bool enableMonster = (type == eRoadType.tokio || type == eRoadType.tokio_bridgeA1 || type == eRoadType.tokio_bridgeA2 || type == eRoadType.tokio_garden);
        _monster.SetActive(enableMonster);

        bool isCanyonTunnel = type == eRoadType.canyon_tunnel;

        if(isCanyonTunnel){
            if (_emitParticles){
                _emitParticles = false;
                ChangeParticlesState(false);
            }
        }
        else {
            if (!_emitParticles){
                _emitParticles = true;
                ChangeParticlesState(true);                
            }
        }    
    }

    private void EnableMonster(bool enabled)
    {
        _monster.SetActive(enabled);
    }
    


    private void ChangeParticlesState(bool state)
    {
        for (int i = 0; i < particleS.Length; i++) {
            if (state) {
                particleS[i].Play();
            }
            else {
                particleS[i].Stop();
            }
        }
    }

    #endregion
}
