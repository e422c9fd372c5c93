/*
 * Sets up a car's lights once, one frame after it starts. While in a race the flares are hidden
 * and the front lights and dashboard glow follow the Game's night mode; otherwise the flares stay
 * visible and the lights are turned off. SwitchLightState can be called again later to change both
 * at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarLights : MonoBehaviour
{
    public Light[] rearLights;
    public Light[] frontLights;
    public GameObject[] _flares;

    public GameObject[] _dashboardLights;
    [SerializeField][Range(0,2)] private float _dashboardLightsIntensity = 1;

    private float DashboardLightsIntensity = 1;

    private CarController _carController;
    private Inputer inputer;

    private void Start()
    {
        StartCoroutine(iStart());
    }

    private IEnumerator iStart()
    {
        // CarController is fetched only after this one-frame yield.
        yield return null;
        _carController = GetComponent<CarController>();
        inputer = _carController.getInputer();

        // Game.Instance is read only on this in-game branch.
        if (_carController.InGame)
        {
            for (int i = 0; i < _flares.Length;i++)
            {
                _flares[i].SetActive(false);
            }
            SwitchLightState(Game.Instance.NightMode);
        }else
        {
            for (int i = 0; i < _flares.Length; i++)
            {
                _flares[i].SetActive(true);
            }
            SwitchLightState(false);
        }
    }

    void Update()
    {

    }

    private void ColorRearLights(Color color, bool pEnabled)
    {
    }

    public void SwitchLightState(bool state)
    {
        for (int i = 0; i < frontLights.Length; i++)
        {
            frontLights[i].enabled = state;
        }

        for (int i = 0; i < frontLights.Length; i++)
        {
            frontLights[i].enabled = state;
        }

        // The dashboard emission uses the serialized 0 to 2 intensity when the lights are on and 0
        // when they are off.
        if (state)
        {
            DashboardLightsIntensity = _dashboardLightsIntensity;
        }else
        {
            DashboardLightsIntensity = 0;
        }

        for (int i = 0; i < _dashboardLights.Length; i++)
        {
            // Each dashboard object needs a Renderer; reading .material gives it its own material
            // instance, which receives the emission value.
            _dashboardLights[i].GetComponent<Renderer>().material.SetFloat("_EmissionStrength", DashboardLightsIntensity);
        }
    }
}
