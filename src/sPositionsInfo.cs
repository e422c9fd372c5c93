/*
 * One ranked entry: a flag sprite, a name, a time and a marker for the player's own row.
 */
using UnityEngine;

public struct sPositionsInfo
{
  public bool isPlayerPosition;
  public Sprite flag;
  public string playerName;
  public float time;
}
