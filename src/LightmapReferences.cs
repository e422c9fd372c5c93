using UnityEngine;

/// <summary>
/// Marker of the lightmap scene (SceneInGameDay or SceneInGameNight) loaded on top of the ingame
/// scene; Game and RoadSpawner wait until it exists before placing bikes and road.
/// </summary>
public class LightmapReferences : MonoBehaviour
{
	private static LightmapReferences _instance;

	public static LightmapReferences Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<LightmapReferences>();
			}
			return _instance;
		}
	}
}
