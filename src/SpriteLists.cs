/*
 * Holds inspector-assigned lists of bike icons, character icons and achievement sprites, each
 * exposed read-only; the getters return the stored lists themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteLists : MonoBehaviour {

	[SerializeField]
	private List<sMotoImage> _bikeIcons;
	
	[SerializeField]
	private List<sCharacterImage> _characterIcons;
	
	[SerializeField]
	private List<Sprite> _achievementsImages;
	
	public List<sMotoImage> BikeIcons
	{
		get { return _bikeIcons;}
	}
	public List<sCharacterImage> CharacterIcons
	{
		get { return _characterIcons;}
	}
	public List<Sprite> AchievementsImages
	{
		get { return _achievementsImages;}
	}
}
