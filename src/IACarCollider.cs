/*
 * Enables or disables every collider on this object and reports a size from a designated capsule
 * collider, which Init caches and GetSize reads.
 */
using UnityEngine;

public class IACarCollider : MonoBehaviour 
{
    CapsuleCollider _collider;
    [SerializeField] Collider Collider;

    void Start () {

    }

    void Update () {

    }

    public void Init()
    {
        // Throws unless the assigned collider is a CapsuleCollider; GetSize depends on this cache,
        // so Init must run first.
        _collider=(CapsuleCollider)Collider;
        Collider[] t_colliders=base.gameObject.GetComponents<Collider>();
        
        foreach(Collider t_collider in t_colliders)
        {
            t_collider.enabled = true;
        }

    }

    public Vector3 GetSize()
    {
        return new Vector3 (_collider.radius*2,_collider.radius*2,_collider.height);
    
    }

    public void DisableColliders()
    {
        Collider[] t_colliders=base.gameObject.GetComponents<Collider>();
        
        foreach(Collider t_collider in t_colliders)
        {
            t_collider.enabled=false;
        }
    }
}
