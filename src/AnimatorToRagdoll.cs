/*
 * Switches a character between animation and ragdoll physics by toggling the Rigidbodies and
 * Colliders cached from this object's hierarchy. Passing false detaches the object, rejoins wrists
 * and ankles to forearms and shins, enables physics and starts a height-polling coroutine.
 * FuerzaALaEspina then launches the waist body.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Character has to have all of it's animation and ragdoll state
/// objects reside on the same parent node for this to work.
/// This script can be added to an object that's on a parent node above both
/// for controlling the ragdoll state.
/// </summary>
public class AnimatorToRagdoll : MonoBehaviour
{
    [SerializeField] GameObject _waist;
    Rigidbody[] childRigidBodies;
    Collider[] childColliders;
    [SerializeField] private GameObject _forearmLeft;
    [SerializeField] private GameObject _forearmRight;
    [SerializeField] private GameObject _wristLeft;
    [SerializeField] private GameObject _wristRight;
    [SerializeField] private GameObject _shinLeft;
    [SerializeField] private GameObject _shinRight;
    [SerializeField] private GameObject _ankleLeft;
    [SerializeField] private GameObject _ankleRight;
    private bool _isKinematic = true;
 
    void Start()
    {
        childRigidBodies = GetComponentsInChildren<Rigidbody>();
        childColliders = GetComponentsInChildren<Collider>();
        SetChildRigidBodiesKinimatic(true);
    }
 
    public void SetChildRigidBodiesKinimatic(bool isKinematic)
    {
        _isKinematic = isKinematic;
 
        // Detaching from the parent leaves the ragdoll in world space, so the parent's later
        // motion no longer moves it.
        if( !isKinematic )
        {
            transform.parent = null;
            setHandParent();
            StartCoroutine(checkCollidersUnderStreet());
        }

        if (childRigidBodies != null)
        {
            foreach (Rigidbody rb in childRigidBodies)
            {
                rb.isKinematic = isKinematic;
            }
        }
 
        if (childColliders != null)
        {
            foreach (Collider col in childColliders)
            {
                col.enabled = !isKinematic;
                col.gameObject.SetActive(!isKinematic);
            }
        }
    }

    private void setHandParent()
    {
        _wristLeft.transform.parent = _forearmLeft.transform;
        _wristRight.transform.parent = _forearmRight.transform;
        _ankleLeft.transform.parent = _shinLeft.transform;
        _ankleRight.transform.parent = _shinRight.transform;
    }

    IEnumerator checkCollidersUnderStreet()
    {
        // The first check comes two seconds after release, then one every 0.2 seconds while
        // _isKinematic stays false.
        yield return new WaitForSeconds(2);

        while (!_isKinematic)
        {
            if (transform.position.y < 0)
            {
                // Needs a Rigidbody on this same object, not only on its children.
                GetComponent<Rigidbody>().isKinematic = true;
                _isKinematic = false;
            }
            yield return new WaitForSeconds(.2f);
        }
    }

    public void SetChildCollider(bool val)
    {
        // Only the enabled flag changes and the GameObjects keep their active state.
        // childColliders must already be filled by Start.
        foreach (Collider col in childColliders)
        {
            col.enabled = val;
        }
    }

    public void FuerzaALaEspina(Vector3 _vel)
    {
        // Example: _vel = (0, 0, 10) sets velocity (0, 20, 60) before the torque and force are
        // added.
        _waist.GetComponent<Rigidbody>().velocity = _vel + (Vector3.up * 20) + (Vector3.forward * 50);
        _vel.Normalize();
        _waist.GetComponent<Rigidbody>().AddTorque(Vector3.left * 100);
        _waist.GetComponent<Rigidbody>().AddForce((Vector3.up + Vector3.forward) * 1000);
    }
}
