/*
 * Serializable pairing of a bike type with its sprite.
 */
using UnityEngine;

[System.Serializable]
public struct sMotoImage
{
	public eBike type;
	public Sprite image;

}//END struct
