/*
 * One leaderboard row: a name, points as a long, an image texture, a rank and a key.
 */
using UnityEngine;

public struct sLeaderboardUserInfo
{
	public string name;
	public long points;
	public Texture2D image;
	public int rank;
	public int key;

}//END struct
