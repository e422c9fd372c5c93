/*
 * Serializable pairing of a driver type with its sprite.
 */
using UnityEngine;

[System.Serializable]
public struct sCharacterImage
{
	public eDriver type;
	public Sprite image;

}//END struct
