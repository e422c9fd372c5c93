/*
 * Toggles a selection highlight for a mode button; the highlight starts hidden and selectButton
 * shows or hides it.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public class ButtonModeSelection : MonoBehaviour
    {
        [SerializeField]
        private GameObject _imageSelection;
        
        private bool _isSelected;

        // Use this for initialization
        void Start()
        {
            _imageSelection.SetActive(false); 
        }

        // Update is called once per frame
        void Update()
        {

        }
        

        /// <summary>
        /// Stores the flag and applies it to the highlight in one call.
        /// </summary>
        public void selectButton(bool pValue)
        {
            _isSelected = pValue;
            _imageSelection.SetActive(_isSelected);
        }


    }
}
