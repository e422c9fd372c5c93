/*
 * Bike entry in a selection list: createButton stores the label, bike type, page index, optional
 * sprite and selection screen, and pressButton asks that screen to center this entry's page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    public class ButtonMoto : MonoBehaviour
    {
        [SerializeField]
        private Text _text;
        private eBike _bikeType;
        [SerializeField]
        private int _index;
        [SerializeField]
        private Image _image;

        private UiMotoSelection _uiMotoSelection;

        // Use this for initialization
        void Start()
        {

        }
        
        // Update is called once per frame
        void Update()
        {
        }

        public eBike BikeType
        {
            get { return _bikeType; }
            set { _bikeType = value; }
        }

        /// <summary>
        /// A null image keeps the sprite already set on _image. This must run before pressButton,
        /// which needs the stored selection screen.
        /// </summary>
        public void createButton(string pName, eBike pBikeType, UiMotoSelection pUiMotoSelection, int pIndex, Sprite image)
        {
            _text.text = pName;
            this.BikeType = pBikeType;
            _index = pIndex;
            if (image != null)
            {
                _image.sprite = image;
            }
            _uiMotoSelection = pUiMotoSelection;
        }

        public void pressButton()
        {
            _uiMotoSelection.Hsp.centerPage(_index);
        }
        
        /// <summary>
        /// Enlarges the image by 25 percent on all axes; scaleToSmall sets unit scale rather than
        /// restoring any earlier scale.
        /// </summary>
        public void scaleToBig()
        {
            _image.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
        }

        public void scaleToSmall()
        {
            _image.transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
