using UnityEngine;

/// For preventing stretching of bone lengths
public class LimbStretchHack : MonoBehaviour
{
    Vector3 startPosition;

    public void Start()
    {    
        startPosition = transform.localPosition;
    }

    public void LateUpdate()
    {
        transform.localPosition = startPosition; // clamp position
        
    }
}
