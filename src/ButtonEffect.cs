using UnityEngine;

/// <summary>
/// Scales a sprite button along curves on press and release, optionally drives a lens flare's
/// brightness and tints the sprite while a touch raycast hits it.
/// </summary>
public class ButtonEffect : MonoBehaviour
{
	
	private bool _ActivarScaleInicio     = false;
	private bool _ActivarScaleFin     = false;
    private float _MaxTimerAnim     = 0;
    private float _MaxTimerAnimEnd = 0;
	private float _TimerAnim  = 0;
    private float _TimerAnimEnd = 0;
	private Vector3 _ScalaOriginal;
	
	[SerializeField]
	private AnimationCurve ACInicio;
	[SerializeField]
	private AnimationCurve ACFin;
	[SerializeField]
	private GameObject _pos;

	[SerializeField]
	private bool _EscalarX 		= true;
	[SerializeField]
	private bool _EscalarY 		= true;

    [SerializeField]
    private bool _conFlare = false;
    [SerializeField]
    private AnimationCurve ACLens;
    [SerializeField]
    private LensFlare _flare;
	
    [SerializeField]
	private bool	_ActivarEfectoColor			= false;
	[SerializeField]
    private Color _Cambio_Color;
    private SpriteRenderer _Sprite;
    private Color _OrigColor;
    private bool _yaEscalo;


	// Use this for initialization
	void Start () 
	{
		// Captured once, so every curve value multiplies this scale and the release animation
		// returns exactly to it.
		_ScalaOriginal = transform.localScale;
		
        if (ACInicio.length > 0)
        {
            // Each animation's duration is the time of its curve's last key; an empty curve leaves
            // it at 0, so that animation ends on its first frame.
            Keyframe fr = ACInicio[ACInicio.length - 1];
		    _MaxTimerAnim = fr.time;
        }

		if (ACFin.length > 0)
        {
            Keyframe fr = ACFin[ACFin.length - 1];
		    _MaxTimerAnimEnd = fr.time;
        }

        // Starts the flare dark so it only shows while a curve drives it.
        this.setFlareValues();

        SpriteRenderer[] ListSR = this.gameObject.GetComponentsInChildren<SpriteRenderer>();

        // Only the last SpriteRenderer found is kept and tinted; with none, _Sprite stays null and
        // the tint effect has nothing to colour.
        foreach (SpriteRenderer item in ListSR)
        {
            this._Sprite = item;
            this._OrigColor = item.color;
        }

    }
	
	// Update is called once per frame
	void Update () 
	{
		if(_pos != null)
		{
			this.ConPosicionFija();
		}
		
		if (this._ActivarScaleInicio)
		{
			this.AnimarInicio();
		}

        // The release animation waits until the press animation finishes, since both share
        // _TimerAnim.
        if (this._ActivarScaleFin && !this._ActivarScaleInicio)
		{
			this.AnimarFin();
		}

        if (_ActivarEfectoColor)
        {
            EfectoGris();
        }
	}
	
	/// <summary>
	/// Posicona el elemento con otro GameObject		
	/// </summary>
	private void ConPosicionFija()
	{
		this.transform.position = _pos.transform.position;
	}
	
	/// <summary>
	/// Animar efecto de selección de items
	/// </summary>
	private void AnimarInicio()
	{
		// Dividing by timeScale keeps the animation at real-time speed when the game is slowed; a
		// timeScale of 0 makes this step infinite and ends the animation at once.
		_TimerAnim += Time.deltaTime / Time.timeScale;
		
		if (_TimerAnim <= _MaxTimerAnim)
		{
			Vector3 Escala = _ScalaOriginal;
			
			// With neither axis enabled the scale stays at the original value for the whole
			// animation.
			if (_EscalarX && _EscalarY)
			{
				Escala = _ScalaOriginal * ACInicio.Evaluate(_TimerAnim);
			}
			else if (_EscalarX)
			{
				Escala = _ScalaOriginal * ACInicio.Evaluate(_TimerAnim);
				// Keeps Y at its original value; Z still follows the curve.
				Escala = new Vector3(Escala.x, _ScalaOriginal.y, Escala.z);
			}
			else if (_EscalarY)
			{
				Escala = _ScalaOriginal * ACInicio.Evaluate(_TimerAnim);
				// Keeps X at its original value; Z still follows the curve.
				Escala = new Vector3(_ScalaOriginal.x, Escala.y, Escala.z);				
			}
			
			transform.localScale = Escala;

            if (_conFlare)
            {
                // The flare uses the same clock as the scale, so ACLens should span the same time
                // range as ACInicio.
                _flare.brightness = ACLens.Evaluate(_TimerAnim);
            }

		}
		else
		{
            // Reset to 0 so a later release animation starts from the beginning of ACFin.
            _ActivarScaleInicio = false;
			_TimerAnim    = 0;
		}
	}

    /// <summary>
    /// Animar efecto de selección de items
    /// </summary>
    private void AnimarFin()
    {
        _TimerAnim += Time.deltaTime / Time.timeScale;

        if (_TimerAnim <= _MaxTimerAnimEnd)
        {
            Vector3 Escala = _ScalaOriginal;

            if (_EscalarX && _EscalarY)
            {
                Escala = _ScalaOriginal * ACFin.Evaluate(_TimerAnim);
            }
            else if (_EscalarX)
            {
                Escala = _ScalaOriginal * ACFin.Evaluate(_TimerAnim);
                Escala = new Vector3(Escala.x, _ScalaOriginal.y, Escala.z);
            }
            else if (_EscalarY)
            {
                Escala = _ScalaOriginal * ACFin.Evaluate(_TimerAnim);
                Escala = new Vector3(_ScalaOriginal.x, Escala.y, Escala.z);
            }

            transform.localScale = Escala;

            if (_conFlare)
            {
                _flare.brightness = ACLens.Evaluate(_TimerAnim);
            }

        }
        else
        {
            _ActivarScaleFin = false;
            _TimerAnim = 0;
            // Snaps back to the stored scale, since the last evaluated frame may not land exactly
            // on the curve's end value.
            transform.localScale = this._ScalaOriginal;

        }
    }

    /// <summary>
    /// Efecto de cambio de color
    /// </summary>
    private void EfectoGris() 
    {
        // Loop to check every touch for all Input devices
        foreach (Touch touch in Input.touches) 
        {
            Vector3 mousePos = Vector3.zero;

            mousePos.x = touch.position.x;
            mousePos.y = touch.position.y;

            // Moved is handled like Began so the tint follows a finger sliding on or off the
            // button.
            if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
            {

                // Call the method OnPointerDown
                OnPointerDown(mousePos);

            } 
            else if (touch.phase == TouchPhase.Ended)
            {
                // Set back the original color
                this._Sprite.color = this._OrigColor;
            }
        }//touches
    }//EF

    private void OnPointerDown(Vector3 position) 
    {
        foreach (Camera cam in Camera.allCameras) 
        {

            // Only the camera named exactly "GUI Camera" is used for picking; if none has that
            // name, touches never change the colour.
            if (cam.name == "GUI Camera")
            {
                Ray ray = cam.ScreenPointToRay(position); // Create a screen point to a ray from the camera
                RaycastHit hit; // Create a variable for the raycast to hit
                hit = new RaycastHit();

                // Rays reach only 10 units, so colliders farther than that from the GUI camera are
                // not hit.
                Physics.Raycast(ray, out hit, 10); // Raycast the screen
                GameObject obj = null; // Set a variable for a temporary GameObject to the object that was clicked (or to null)

                // Checks if the raycast didn't fail in which it returns null
                if (hit.transform != null)
                {

                    // If the raycast did hit an object, set it to the temporary GameObject
                    obj = hit.transform.gameObject;

                    // Checks if the clicked GameObject is what the script is on
                    if (obj == this.gameObject)
                    {
                        // Change the color to the configured one
                        this._Sprite.color = this._Cambio_Color;
                    }
                    else
                    { // If the clicked GameObject is not what the script is on, set it back.

                        // Set back the original color
                        this._Sprite.color = this._OrigColor;
                    }

                }
                else
                {
                    // A touch that hits nothing also restores the original colour.
                    this._Sprite.color = this._OrigColor;
                }
            }
        }
    }//EF

    private void setFlareValues()
    {
        if (_conFlare)
        {
            _flare.brightness = 0f;
        }
    }//EF


    /// <summary>
    /// Starts or stops the press animation and returns its length scaled by timeScale, for callers
    /// that wait in scaled time. Example: a 0.5 s curve at timeScale 0.5 returns 0.25.
    /// </summary>
    public float setAnimacionBoton(bool val)
    {
        this._ActivarScaleInicio = val;
        return this._MaxTimerAnim * Time.timeScale;
    }//EF

    /// <summary>
    /// Same as setAnimacionBoton for the release animation.
    /// </summary>
    public float setAnimacionBotonEnd(bool val)
    {
        this._ActivarScaleFin = val;
        return this._MaxTimerAnimEnd * Time.timeScale;
    }//EF

}
