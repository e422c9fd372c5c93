/*
 * Holds a road type set in the Inspector and returns it through getEnvironment.
 */
using UnityEngine;

public class RoadTypeEnvironment : MonoBehaviour 
{

	[SerializeField]
	private eRoadType environment;

	public eRoadType getEnvironment()
	{
		return environment;
	}
}
