/*
 * Abstract contract that turns a GhostBike into text and back, with a version.
 */
using UnityEngine;

public abstract class GhostBikeSerializerAbstract : MonoBehaviour 
{

	public abstract GhostBike Deserialize(string filedata);
	public abstract string Serialize(GhostBike ghost);
	public abstract float GetMatchVersion ();
}
