/*
 * Turns this object's collider off in every frame while the configured camera is first person and
 * back on for any other camera.
 */
using UnityEngine;

public class Antiflare : MonoBehaviour
{
    [SerializeField]
    private Collider _collider;

    private void Start()
    {
        // Whatever collider was assigned in the Inspector is replaced here by this object's
        // BoxCollider.
        _collider = GetComponent<BoxCollider>();
    }

    void Update()
    {
        if (Configuration.Instance.getCamara() == eCamara.CamaraFirstPerson)
        {
            _collider.enabled = false;
        }
        else
        {
            _collider.enabled = true;
        }
    }
}
