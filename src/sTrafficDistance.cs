/*
 * Serializable pair of integers, Min and Max, both 0 in a default value.
 */
using UnityEngine;

[System.Serializable]
public struct sTrafficDistance
{
  public int Min;
  public int Max;
}
