/*
 * Handles a selection in the character carousel: it enlarges the newly centred button to scale
 * 1.2, resets the previous one to 1, and asks UiCharacterSelection to show the chosen
 * CharacterType.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace UnityEngine.UI.Extensions
{
    public class ScrollCharacter : MonoBehaviour
    {
        [SerializeField]
        private UiCharacterSelection _ucs;

        private bool initialized = false;
        private GameObject _actualButton;
        private GameObject _lastButton;
        private int soundFilterCount = 0;

        public void selectCharacter()
        {
            if (_ucs.soundInitialized)
                UISoundController.Instance.playScrollSound();

            // The scroll sound is skipped until the second call sets _ucs.soundInitialized, so the
            // first two calls are silent and the third plays, unless the flag was already true.
            soundFilterCount++;

            if(soundFilterCount == 2)
            {
                _ucs.soundInitialized = true;
            }

            if(_lastButton != null)
            {
                _lastButton.transform.localScale = new Vector3(1f,1f,1f);
            }

            // Needs a HorizontalScrollSnap on the same object whose selected child carries a
            // ButtonCharacter.
            _actualButton = GetComponent<HorizontalScrollSnap>().GetChildrenSelected();
            _actualButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

            _lastButton = _actualButton;

            _ucs.instantiateCharacter(_actualButton.GetComponent<ButtonCharacter>().CharacterType);
        }
	}
}
