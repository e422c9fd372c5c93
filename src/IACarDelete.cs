/*
 * Marker component with no behavior that requires a Collider on its GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class IACarDelete : MonoBehaviour
{
}
