/*
 * Turns player input into two axes, _ejeX for steering and _ejeY for throttle (1) or brake (-1),
 * and sends them with the horn and nitro flags to the player car's inputer each frame. Update
 * zeroes both axes and then, only in the play state, applies the touch flags, tilt and
 * input-manager axes in that order, so a later source overrides an earlier one wherever it sets a
 * value. Start shows the tilt panel or the button panel according to the configured controls. For
 * races other than RaceIA, Start swaps the pause image for the gear image.
 */
using UnityEngine;
using UnityEngine.UI;
[AddComponentMenu("Gui/MenuGui/UiJoystik")]
public class UiJoystik : MonoBehaviour
{
    [SerializeField]
    private GameObject Input1;
    [SerializeField]
    private GameObject Input2;
    [SerializeField]
    private Image _glowBrake;
    [SerializeField]
    private Image _glowThrottle;
    [SerializeField]
    private GameObject _imgPause;
    [SerializeField]
    private GameObject _imgGear;

    #region Test
    [SerializeField] private AnimationCurve _accelerometerCurve;
    /// <summary>
    /// Replacement curves that SetAccelerometerCurveIndex and TestNextCurve copy into
    /// _accelerometerCurve.
    /// </summary>
    [SerializeField] private AnimationCurve[] _accelerometerCurveList;
    private float _acelerometerInputDebug;
    [SerializeField]
    private float _inputDebug = 0;
    #endregion

    private eControls _inputmode;
    //INPUT DE TOUCH
    private bool _touchBrake;
    private bool _touchAccelerate;
    private bool _touchTurnLeft;
    private bool _touchTurnRight;
    private bool _touchHorn;
    private bool _touchNitro;

    /// <summary>
    /// Multiplies the curve output; this can push the value past 1, which leerAcelerometro then
    /// clamps.
    /// </summary>
    [Header("Acelerometro")]
    [SerializeField]
    private float _accelerometerFactor = 5f;



    private Game _game;
    private CarController _car;
    private float _ejeX;
    private float _ejeY;

    private float _lastTiltValue;

    /// <summary>
    /// Set for Race mode other than RaceIA; it makes OnApplicationPause surrender the race.
    /// </summary>
    private bool _quickrace;

    void Start()
    {
        _game = Game.Instance;
        _inputmode = Configuration.Instance.getControls();

        Input1.SetActive(false);
        Input2.SetActive(false);

        if (_inputmode == eControls.Tilt)
        {
            Input1.SetActive(true);
        }
        if (_inputmode == eControls.Buttons)
        {
            Input2.SetActive(true);
        }
        if (Game.Instance.getGameMode() == eGameMode.Race && Game.Instance.getRaceMode() != eRaceMode.RaceIA)
        {
            _imgPause.SetActive(false);
            _imgGear.SetActive(true);
            _quickrace = true;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Sending the app to the background during such a race surrenders it and opens a decision
        // popup with the connection-lost text.
        if(pauseStatus && _quickrace)
        {
            Game.Instance.setSurrender();
            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Desition, Language.LanguageSettings.GetString("txtServerErrorTitle"), Language.LanguageSettings.GetString("txtConectionLost"),null);
        }
    }

    void Update()
    {
        // Clearing the axes first means a released control reads 0, and outside the play state the
        // car receives 0 on both axes.
        _ejeX = 0;
        _ejeY = 0;

        if (_game.getGameState() == eGameState.play)
        {
            if (Input.GetKeyDown(KeyCode.Escape) && GuiManager.Instance.getIsFrontGui(this.gameObject))
            {
                pressPause();
            }
            leerTouch();
            leerAcelerometro();
            leerInputAxis();
        }

        if (_car != null)
        {
            SetCarAxis();
        }
        else
        {
            // The car is looked up lazily, and no axes are sent on the frame it is found.
            _car = _game.getPlayerBike().GetComponent<CarController>();
        }

        ButtonColors();
    }

    void ButtonColors()
    { 
        //updating colors of joystick buttons
        if (_ejeY < 0)
        {
            // The active side gets alpha 1 and the other side 0.39; at zero both are dimmed. Both
            // colours reuse the RGB of _glowBrake and differ only in alpha.
            _glowBrake.color = new Color(_glowBrake.color.r, _glowBrake.color.g, _glowBrake.color.b, 1);
            _glowThrottle.color = new Color(_glowBrake.color.r, _glowBrake.color.g, _glowBrake.color.b, 0.39f);
        }
        else
            if (_ejeY > 0)
        {
            _glowBrake.color = new Color(_glowBrake.color.r, _glowBrake.color.g, _glowBrake.color.b, 0.39f);
            _glowThrottle.color = new Color(_glowBrake.color.r, _glowBrake.color.g, _glowBrake.color.b, 1);
        }
        else
        {
            _glowBrake.color = new Color(_glowBrake.color.r, _glowBrake.color.g, _glowBrake.color.b, 0.39f);
            _glowThrottle.color = new Color(_glowBrake.color.r, _glowBrake.color.g, _glowBrake.color.b, 0.39f);
        }
    }

    void SetCarAxis()
    {
        // The horn and nitro flags are sent along with the axes; nothing is sent if the car has no
        // inputer.
        if (_car.getInputer() != null)
        {
            _car.getInputer().SetAxis(_ejeY, _ejeX);
            _car.getInputer().SetHorn(_touchHorn);
            _car.getInputer().SetNitro(_touchNitro);
        }
    }

    void leerInputAxis()
    {
        float h = Input.GetAxis("Horizontal");
        float v = Input.GetAxis("Vertical");

        bool buttonAx = Input.GetButton("Fire1");
        bool buttonBx = Input.GetButton("Fire2");

        // Analog values become full ±1 past dead zones of 0.1 vertically and 0.05 horizontally, so
        // v = 0.3 becomes 1. Fire1 forces throttle and Fire2 forces brake; Fire2 wins when both
        // are held because it is checked last.
        if (v > 0.1f)
        {
            _ejeY = 1;
        }
        if (v < -0.1f)
        {
            _ejeY = -1;
        }
        if (h > 0.05f)
        {
            _ejeX = 1;
        }
        if (h < -0.05f)
        {
            _ejeX = -1;
        }
        if (buttonAx)
        {
            _ejeY = 1;
        }
        if (buttonBx)
        {
            _ejeY = -1;
        }
    }

    void leerAcelerometro()
    {
        if (_inputmode == eControls.Tilt)
        {
            float value = Input.acceleration.x;
            float a = Mathf.Abs(value);
			// The curve is evaluated on the tilt magnitude and the sign is restored afterwards: a
			// tilt of -0.3, a curve value of 0.1 and a factor of 5 give -0.5.
			value = _accelerometerCurve.Evaluate(a) * _accelerometerFactor * Mathf.Sign(value);

            //Apply min side clamp
            if (a > 0.05f)
            {
                // Tilts of 0.05 or less give 0, so small hand movements do not steer.
                value = Mathf.Clamp(value, -1, 1);
            }
            else
            {
                value = 0;
            }

            //Smooth it
            value = Mathf.Lerp(_lastTiltValue, value, Time.deltaTime * 10);
            // The Lerp above moves Time.deltaTime × 10 of the gap each frame, about a sixth at 60
            // fps. The result is kept in _lastTiltValue as the starting point for the next frame.
            _inputDebug = value;
            _ejeX = value;

            _lastTiltValue = value;
        }
    }

    void leerTeclado()
    {
        if (Input.GetKey("n"))
        {
            _touchNitro = true;    
        }
        
        //TECL O ESQUERDA
        if (Input.GetKey(KeyCode.A))
        {           
            _ejeX = -1;
        }
        //TECL O DIREITA
        if (Input.GetKey(KeyCode.D))
        {
            _ejeX = 1;
        }
        //TECL O CIMA
        if (Input.GetKey(KeyCode.W))
        {
            _ejeY = 1;
        }
        //TECL O BAIXO
        if (Input.GetKey(KeyCode.S))
        {
            _ejeY = -1;
        }
    }

    void leerTouch()
    {
        //ACERELAR
        if (_touchAccelerate || _touchNitro)
        {
            // Nitro also implies throttle. Brake is checked afterwards, so holding brake wins.
            _ejeY = 1;
        }
        //FREAR
        if (_touchBrake)
        {
            _ejeY = -1;
        }
        //VIRAR
        if (_inputmode == eControls.Buttons)
        {
            //ESQUERDA
            if (_touchTurnRight)
            {
                // The turn buttons only act in Buttons mode. Left is checked last, so it wins when
                // both are held.
                _ejeX = 1;
            }
            //DIREITA
            if (_touchTurnLeft)
            {
                _ejeX = -1;
            }
        }	
    }

    /// <summary>
    /// Each flag set by these press methods stays until the method is called again with false;
    /// leerTouch or SetCarAxis reads it every frame.
    /// </summary>
    public void pressThrottle(bool pVale)
    {
        _touchAccelerate = pVale;
    }

    public void pressBrake(bool pVale)
    {
        _touchBrake = pVale;
    }

    public void pressLeft(bool pVale)
    {
        _touchTurnLeft = pVale;
    }

    public void pressRight(bool pVale)
    {
        _touchTurnRight = pVale;
    }

    public void pressNitro(bool pValue)
    {
        _touchNitro = pValue;
    }

    public void pressCamera()
    {
        // Searches the scene for the first CameraController on every press.
        FindObjectOfType<CameraController>().changeCamera();
    }

    public void pressPause()
    {
        if (_game.getGameState() == eGameState.play)
        {
            _game.setGameState(eGameState.pause);
        }
    }

    /// <summary>
    /// These return the values from the latest Update, which are 0 outside the play state.
    /// </summary>
    public float EjeX
    {
        get { return _ejeX; }
    }

    public float EjeY
    {
        get { return _ejeY; }
    }

    #region Test
    private int _testcurveIndex = -1;
    public void SetAccelerometerCurveIndex()
    {
        // Only list entry 3 is chosen, and only when the list is long enough to hold it; the
        // labels are updated only when Main.Instance.DebugTools is on.
        int id = 3;
        if(id < _accelerometerCurveList.Length)
        {
            _testcurveIndex = id;
            _accelerometerCurve = _accelerometerCurveList[id];

            if (Main.Instance.DebugTools)
            {
                GameObject.Find("TextBtnAccelerometer").GetComponent<Text>().text = " Acc Curve " + _testcurveIndex;
                GameObject.Find("TextBtnAccelerometerFactor").GetComponent<Text>().text = " Acc Factor " + _accelerometerFactor;
            }
        }
    }

    public void TestNextCurve()
    {
        // Starting from -1, the first call selects curve 0, and the index wraps to 0 after the
        // last curve.
        _testcurveIndex++;
        if (_testcurveIndex == _accelerometerCurveList.Length)
        {
            _testcurveIndex = 0;
        }

        GameObject.Find("TextBtnAccelerometer").GetComponent<Text>().text = " Acc Curve " + _testcurveIndex;
        _accelerometerCurve = _accelerometerCurveList[_testcurveIndex];
    }

    public void TestNextFactor()
    {
        // Steps the factor by one up to 10 and then back to 1, so 10 becomes 11 and is reset to 1;
        // from the initial 5 it goes to 6.
        _accelerometerFactor++;
        if (_accelerometerFactor > 10f)
        {
            _accelerometerFactor = 1f;
        }

        GameObject.Find("TextBtnAccelerometerFactor").GetComponent<Text>().text = " Acc Factor " + _accelerometerFactor;
    }
    #endregion
}
