/*
 * One time-stamped sample of position, rotation and velocity vectors.
 */
using UnityEngine;

public struct sGhostState  
{
    public Vector3 position;
    public Vector3 rotation;
    public Vector3 velocity;
    public float time;
}
