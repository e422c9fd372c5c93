/*
 * In-game debug overlay that works only when Main.Instance.DebugTools is on. Each frame it lights
 * one arrow object per joystick direction, and it offers buttons for weather, jumping to the
 * checkpoint and toggling car mirrors.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTestIngame : MonoBehaviour
{
    [SerializeField]
    private GameObject _testL;

    [SerializeField]
    private GameObject _testR;
    
    [SerializeField]
    private GameObject _testU;
    
    [SerializeField]
    private GameObject _testD;

    [SerializeField]
    private GameObject _uiTest;

    private UiJoystik _joystick;
    
    // control test bools
    private GameObject[] _mirrors;
    private bool automaticCarMove = true;
    
    void Start()
    {
        // Disabling the component stops Update, so the joystick arrows are not refreshed when
        // debug tools are off.
        enabled = Main.Instance.DebugTools;
        _uiTest.SetActive(Main.Instance.DebugTools);
        _joystick = GetComponent<UiJoystik>();
    }

    void Update()
    {
        UpdateTest();
    }
    
    private void UpdateTest()
    {
        // Each arrow shows only for a strictly positive or negative axis value; at 0, both arrows
        // of that axis are hidden.
        _testL.SetActive(_joystick.EjeX < 0);
        _testR.SetActive(_joystick.EjeX > 0);
        _testU.SetActive(_joystick.EjeY > 0);
        _testD.SetActive(_joystick.EjeY < 0);
    }

    public void ChangeWeather()
    {
        WeatherController.Instance.ChangeWeather();
    }

    public void ChangeShader()
    {
    }
    
    public void IAcarInactive()
    {
        automaticCarMove = !automaticCarMove;
    }
    
    public void WinRace()
    {
        // Places the bike at (0, 0, checkpoint position), on the world z axis at the checkpoint's
        // distance.
        Game.Instance.getPlayerBike().transform.position = Vector3.forward * (Game.Instance.Checkpoint.Position);
    }
    
    public void DeactivateMirror()
    {
        // Mirrors are taken from the first CarMirrors found in the scene and cached; each call
        // then flips every mirror's active state.
        if(_mirrors == null || _mirrors.Length == 0)
        { 
            _mirrors = FindObjectOfType<CarMirrors>().GetComponent<CarMirrors>().Mirrors;
        }
        
        if(_mirrors != null && _mirrors.Length >= 0)
        {
            foreach(GameObject itemMirror in _mirrors)
            {
                itemMirror.SetActive(!itemMirror.activeSelf);
            }
        }
    }
}
