/*
 * Holds an AI car's light objects and lens flares and switches them from per-frame flags.
 * InitLights applies the day or night look once. After that the controller sets TurnEnabled,
 * BrakeEnabled and EmergencyEnabled and calls UpdateLights, which blinks turn lights by Timer and
 * clears those three flags, so each flag lasts a single update. GameObject lights are skipped when
 * null, and a pair is used only when both of its sides are assigned.
 */
using UnityEngine;
/* ***************************
 * Las luces del auto IA. Es llamada desde el IAcarController. El estado de las luces siempre
 * se maneja desde el IACarController 
 */
[System.Serializable]
public class IACarLight 
{
    public GameObject TurnLeft;
    public GameObject TurnRight;
    public GameObject XenonLeft;
    public GameObject XenonRight;
    public GameObject BrakeLeft;
    public GameObject BrakeRight;
    public GameObject Halo;
    public LensFlare[] FrontFlares;
    public float frontFlareDayIntensity;
    public float frontFlareNightIntensity;
    public LensFlare[] BackFlares;
    public float backFlareDayIntensity;
    public float backFlareNightIntensity;
    /// <summary>
    /// Current blink phase, flipped by BlinkTurnLigths; collisions set it false so the blink
    /// restarts from off.
    /// </summary>
    private bool _blinkTurn;
    public bool BlinkTurn { get { return _blinkTurn; } set { _blinkTurn = value; } }
    private bool _TurnEnabled;
    public bool TurnEnabled { get { return _TurnEnabled; } set { _TurnEnabled = value; } }
    private bool _BrakeEnabled;
    public bool BrakeEnabled { get { return _BrakeEnabled; } set { _BrakeEnabled = value; } }
    private bool _EmergencyEnabled;
    public bool EmergencyEnabled { get { return _EmergencyEnabled; } set { _EmergencyEnabled = value; } }
    /// <summary>
    /// Seconds since the last blink flip.
    /// </summary>
    private float _Timer;
    public float Timer { get { return _Timer; } set { _Timer = value; } }
    private bool _nightMode;
    //Setea las luces en True o False
    public void InitLights()
    {
        _nightMode = Game.Instance.NightMode;
        if (XenonLeft != null && XenonRight != null&&_nightMode)
        {
            XenonLeft.SetActive(true);
            XenonRight.SetActive(true);
        }
        else if (XenonLeft != null && XenonRight != null)
        {
            XenonLeft.SetActive(false);
            XenonRight.SetActive(false);
        }
        if(Halo!=null){
           
            Halo.SetActive(_nightMode);

        }
        Timer = 0;
        foreach (LensFlare lf in FrontFlares)
        {
            if (_nightMode)
                lf.brightness = frontFlareNightIntensity;
            else
                lf.brightness = frontFlareDayIntensity;
        }
        foreach (LensFlare lf in BackFlares)
        {
            if (_nightMode)
                lf.brightness = backFlareNightIntensity;
            else
                lf.brightness = backFlareDayIntensity;
        }
    }
    //Se llama luego de calcular los estados en el auto
    public void UpdateLights(bool pLeft)
    {
        // Xenons are reapplied on every update from night mode, so anything else that switches
        // them is undone.
        if (XenonLeft != null && XenonRight != null && _nightMode)
        {
            XenonLeft.SetActive(true);
            XenonRight.SetActive(true);
        }
        else if (XenonLeft != null && XenonRight != null)
        {
            XenonLeft.SetActive(false);
            XenonRight.SetActive(false);
        }

        // The blink timer runs only while a turn or emergency is requested; otherwise phase and
        // timer keep their values.
        if (EmergencyEnabled || TurnEnabled)
        {
            BlinkTurnLigths();
        }
        ColorTurnLights(pLeft);
        ColorBrakeLights();
        TurnEnabled = false;
        BrakeEnabled = false;
        EmergencyEnabled = false;
    }
    //Son focos de parpadeo de acuerdo al tiempo q paso
    private void BlinkTurnLigths()
    {
        Timer += Time.deltaTime;
        // The phase flips every 0.25 s, a full on-off cycle of 0.5 s.
        if (Timer > 0.25f)
        {
            Timer = 0;
            BlinkTurn = !BlinkTurn;
        }
    }

    private void ColorTurnLights(bool pLeft)
    {
        //Una o ambas
        if (EmergencyEnabled && TurnLeft != null && TurnRight != null)
        {
            // Emergency wins over a turn request and blinks both sides, a turn blinks only the
            // side chosen by pLeft, and with neither request both sides go off.
            TurnLeft.SetActive(BlinkTurn);
            TurnRight.SetActive(BlinkTurn);
        }
        else if (TurnEnabled && TurnLeft != null && TurnRight != null)
        {
            TurnLeft.SetActive(BlinkTurn && pLeft);
            TurnRight.SetActive(BlinkTurn && !pLeft);
        }
        else if (TurnLeft != null && TurnRight != null)
        {
            TurnLeft.SetActive(false);
            TurnRight.SetActive(false);
        }
    }
    //Y traseras del auto
    private void ColorBrakeLights()
    {
        if (BrakeLeft != null && BrakeRight != null)
        {
            // At night the brake lights stay on as tail lights; by day they light only while
            // braking.
            BrakeLeft.SetActive(BrakeEnabled||_nightMode);
            BrakeRight.SetActive(BrakeEnabled||_nightMode);
        }
    }
}
