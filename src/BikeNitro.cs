/*
 * Keeps a bike's nitro charge: it drains while the input's nitro flag is held, gives a fixed force
 * and shows the flame effect while charge remains, and refills by a share of the base capacity on
 * each overtake message. Capacity scales with an upgrade level set through upgrade. Setup waits
 * one frame before filling the charge and subscribing, and OnDestroy unsubscribes only once that
 * has happened.
 */
using UnityEngine;
using System.Collections;

public class BikeNitro : MonoBehaviour {
	[SerializeField] float _maxCarga;
	[SerializeField] GameObject _flameEffect;
    protected int upgradeLevel;
    protected float coeficiente;

	float _carga;
    public float Carga
    {
        get { return _carga; }
    }

    float _nitroForce;

    public float NitroForce
    {
        get { return _nitroForce; }
    }
	/// <summary>
	/// Update reads this every frame, so it must be assigned through Inputer beforehand.
	/// </summary>
	Inputer _inputer;
    public Inputer Inputer
    {
        set { _inputer = value; }
    }

    bool _listenerAdded;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(iStart());
    }

    IEnumerator iStart()
    {
        // Waiting one frame lets an upgrade level set in the same frame as Start count when the
        // charge is filled.
        yield return null;

        _carga = getMaxCarga();

        GameMessenger.AddListener(GameMessageType.overtake, OnOvertake);
        _listenerAdded = true;
	}

    void OnDestroy()
    {
        if(_listenerAdded)
            GameMessenger.RemoveListener(GameMessageType.overtake, OnOvertake);
    }

    // Update is called once per frame
    void Update () {
        if (_inputer.nitro)
        {
            // Charge drains at one unit per second held, so it reads as seconds of nitro.
            _carga -= Time.deltaTime;
            if (_carga < 0)
                _carga = 0;

            if (_carga > 0)
            {
                _nitroForce = 0.5f;
                if (!_flameEffect.activeSelf)
                {
                    _flameEffect.SetActive(true);
                }
            }
            else
            {
                _nitroForce = 0;
                if (_flameEffect.activeSelf)
                    _flameEffect.SetActive(false);
            }
        }
        else
        {
            _nitroForce = 0;
            if (_flameEffect.activeSelf)
                _flameEffect.SetActive(false);
        }
	}
	
	void OnOvertake(int i)
	{
		// Each overtake adds 10% of the base _maxCarga times i, capped at the upgraded max; with
		// _maxCarga 5 at level 1 that is +0.5, capped at 10.
		_carga+= (0.1f) * _maxCarga * i;
		if (_carga > getMaxCarga())
			_carga = getMaxCarga();
	}

    public float getMaxCarga()
    {
		return (_maxCarga * upgradeFactor);
    }

    /// <summary>
    /// Returns the same value as getMaxCarga.
    /// </summary>
    public float getLevel()
    {
		return (_maxCarga * upgradeFactor);
    }

    public float getMaxLevel()
    {
        return (_maxCarga * maxUpgradeFactor);
    }

    public float getNextLevel()
    {
        return (_maxCarga * nextUpgradeFactor);
    }

    public void upgrade(int pLevel, float pCoeficiente)
    {
        upgradeLevel = pLevel;
        coeficiente = pCoeficiente;
    }

    /// <summary>
    /// Level 0 gives factor 1 and level 3 gives 4, matching maxUpgradeFactor.
    /// </summary>
    protected float upgradeFactor { get { return (upgradeLevel+1);  } }

    protected float maxUpgradeFactor { get { return 4; } }

    protected float nextUpgradeFactor
    {
        get
        {
            int a;
            // Level 3 is the top, so the next factor stays 4 there; level 1 gives 3.
            if (upgradeLevel == 3)
            {
                a = upgradeLevel;
            }
            else
            {
                a = upgradeLevel + 1;
            }
            return (a + 1);
        }
    }
}
