using UnityEngine;

/// <summary>
/// Lane speeds of the traffic that keeps to its lane (race traffic, placed from the race timer).
/// Lane 0 is the leftmost lane; left lanes are the fast ones.
/// </summary>
public class IACarVelocities : MonoBehaviour
{
	[System.Serializable]
	public struct sLaneVelocities
	{
		public eBikeCategory Category;
		public float[] LanesKPH;
	}

	[SerializeField]
	sLaneVelocities[] _laneVelocities = {
		new sLaneVelocities { Category = eBikeCategory.initial, LanesKPH = new float[] { 70, 60, 50, 40 } },
		new sLaneVelocities { Category = eBikeCategory.bronze, LanesKPH = new float[] { 80, 70, 60, 50 } },
		new sLaneVelocities { Category = eBikeCategory.silver, LanesKPH = new float[] { 90, 80, 70, 60 } },
		new sLaneVelocities { Category = eBikeCategory.gold, LanesKPH = new float[] { 100, 90, 80, 70 } }
	};

	/// <summary>
	/// Speed in km/h of lane 0..3 for the category; a category not in the table gets the first row.
	/// </summary>
	public float GetLaneVelocitiesKPH(int lane, eBikeCategory category)
	{
		sLaneVelocities velocities = _laneVelocities[0];
		foreach (sLaneVelocities v in _laneVelocities)
		{
			if (v.Category == category)
				velocities = v;
		}
		return velocities.LanesKPH[Mathf.Clamp(lane, 0, velocities.LanesKPH.Length - 1)];
	}
}
