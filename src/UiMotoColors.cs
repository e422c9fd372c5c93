/*
 * Colour picker for the bike paint. It fills a fixed pool of colour buttons from a colour list and
 * moves two marker images onto them. It shows the buy button and price only when the two markers
 * are on different buttons. _imageColorBuyed follows the colour given to selectButton(Color), and
 * _imageColorSelected follows whichever button the player picks. Every selection sends the colour
 * to the parent UiMotoSelection, which Start looks up, so selections need Start to have run first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using Language.Components;

public class UiMotoColors : MonoBehaviour
{
    [SerializeField]
    private List<ButtonColor> _buttons;
    private ButtonColor _buttonSelected;
    [SerializeField]
    private Image _imageColorSelected;
	[SerializeField]
	private Image _imageColorBuyed;
	private UiMotoSelection _uiMotoSelection;
	[SerializeField]
	private GameObject _btnBuy;
	[SerializeField]
	private GameObject _txtPrice;

	public ButtonColor ButtonSelected
	{
		get {return _buttonSelected;}
		set {_buttonSelected = value;}
	}

    void Start()
    {
		_uiMotoSelection = GetComponentInParent<UiMotoSelection> ();
    }

    void Update()
    {
    }

    /// <summary>
    /// Buttons past the end of the list are hidden, and extra colours are ignored. For example, 5
    /// buttons and 3 colours show the first three and hide the last two.
    /// </summary>
    public void setColorButtons(List<Color> pColors)
    {
        int i = 0;
        foreach (ButtonColor _button in _buttons)
        {
            if (i < pColors.Count)
            {
                _button.gameObject.SetActive(true);
                _button.setColor(pColors[i]);
            }
            else
            {
                _button.gameObject.SetActive(false);
            }
            i++;
        }
    }

    /// <summary>
    /// Matches only active buttons by exact colour equality. If several match, the last one wins.
    /// </summary>
    public void selectButton(Color pColor)
    {
		bool _colorExist = false;
        foreach (ButtonColor _button in _buttons)
        {
			if (_button.gameObject.activeSelf && _button.PaintColor == pColor)
			{
                _imageColorBuyed.transform.localPosition = _button.transform.localPosition;
                _imageColorSelected.transform.localPosition = _button.transform.localPosition;
				ButtonSelected = _button;
				_btnBuy.SetActive(false);
				_txtPrice.SetActive(false);
				_colorExist = true;
            }
        }

		// Falls back to the first button when no active button has the colour, so _buttons must
		// hold at least one entry.
		if (!_colorExist) 
		{
            _imageColorSelected.transform.localPosition = _buttons[0].transform.localPosition;
            _imageColorBuyed.transform.localPosition = _imageColorSelected.transform.localPosition;
            ButtonSelected = _buttons[0];
        }

		// Both branches above put the two markers in the same place, so this call always ends with
		// the buy controls hidden.
		if(_imageColorSelected.transform.localPosition == _imageColorBuyed.transform.localPosition)
		{
			_btnBuy.SetActive(false);
			_txtPrice.SetActive(false);
		}else
		{
			_btnBuy.SetActive(true);
			_txtPrice.SetActive(true);
		}

		_uiMotoSelection.changeColor(ButtonSelected.PaintColor);
    }

	/// <summary>
	/// Moves only the selection marker. If pButton is not in the list, the marker and
	/// ButtonSelected stay as they were, but pButton's colour is still sent to the parent.
	/// </summary>
	public void selectButton(ButtonColor pButton)
	{
		foreach (ButtonColor _button in _buttons)
		{
			if (_button == pButton)
			{
                _imageColorSelected.transform.localPosition = _button.transform.localPosition;
				ButtonSelected = _button;
				break;
			}
		}

        // Only x is compared, so two buttons with the same x but different y count as one spot.
        if(_imageColorSelected.transform.localPosition.x == _imageColorBuyed.transform.localPosition.x)
        {
            _btnBuy.SetActive(false);
			_txtPrice.SetActive(false);
        }else
        {
            _btnBuy.SetActive(true);
			_txtPrice.SetActive(true);
        }

		_uiMotoSelection.changeColor(pButton.PaintColor);
	}
	
    public void buyPaint()
    {
        _uiMotoSelection.goBuyPaintButtons(ButtonSelected.PaintColor);
    }
    public void buyPaintAttend()
    {
        _btnBuy.SetActive(false);
		_txtPrice.SetActive(false);
    }
}
