/*
 * Represents one selectable character tile inside a HorizontalScrollSnap. createButton records the
 * tile's driver type, page index and scroll view, and pressButton centres that view on the
 * recorded page, so createButton must run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions {
	public class ButtonCharacter : MonoBehaviour {

		private eDriver _characterType;
		private int _index;
		[SerializeField]private Image _image;
		private HorizontalScrollSnap _hsp;

		
		public eDriver CharacterType
		{
			get {
				return _characterType;
			}
			set {
				_characterType = value;
			}
		}

		public void createButton(eDriver pCharacterType, HorizontalScrollSnap pHsp, int pIndex, Sprite image) {
			_characterType = pCharacterType;
			_index = pIndex;
			// A null sprite keeps the image already set on the prefab.
			if (image != null) {
				_image.sprite = image;
			}
			_hsp = pHsp;
		}

		public void pressButton() {
			_hsp.centerPage(_index);
		}
	}
}
