/*
 * Tracks distance travelled along z only; KPH is taken from the caller.
 */
using UnityEngine;

public class Speedometer 
{
    private Vector3 lastPos;
    public float KPH;
    public float LastDistance;
    public float TotalDistance;

    public void SetSpeed(Vector3 currentPosition, float pVelocityKPH)
    {
        // Zeroing x and y makes the distance measure z movement alone. lastPos starts at zero, so
        // a first call at z 30 adds 30.
        currentPosition.x = 0;
        currentPosition.y = 0;
        LastDistance = Vector3.Distance(lastPos, currentPosition);
        lastPos = currentPosition;
        KPH = pVelocityKPH;
        TotalDistance += LastDistance;
    }
}
