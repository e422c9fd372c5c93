/*
 * Handles a selection in the bike carousel: it shrinks the previously chosen ButtonMoto, enlarges
 * the newly centred one and passes its BikeType to UiMotoSelection.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace UnityEngine.UI.Extensions
{
    public class ScrollMoto : MonoBehaviour
    {
        [SerializeField]
        private UiMotoSelection _ums;

        private bool initialized = false;
        private GameObject _actualButton;
        private GameObject _lastButton;

        public void selectMoto()
        {
            // The first call is silent, and every later call plays the scroll sound.
            if (initialized)
                UISoundController.Instance.playScrollSound();

            initialized = true;

            if (_lastButton != null)
            {
                _lastButton.GetComponent<ButtonMoto>().scaleToSmall();
            }

            // Needs a HorizontalScrollSnap on the same object whose selected child carries a
            // ButtonMoto.
            _actualButton = GetComponent<HorizontalScrollSnap>().GetChildrenSelected();

            ButtonMoto bm = _actualButton.GetComponent<ButtonMoto>();
            bm.scaleToBig();

            _lastButton = _actualButton;

            _ums.SelectMoto(bm.BikeType);
        }
    }
}
