/*
 * Keeps a flat shadow mesh under its parent, at height 0.01 and turned only around y, and shows it
 * only while the parent is below 0.5 in height.
 */
using UnityEngine;

public class CarShadowController : MonoBehaviour {
    [SerializeField] private MeshRenderer _mesh;

    void Start () {
		
	}
	
	void Update () {
       transform.position = new Vector3(transform.parent.position.x, 0.01f, transform.parent.position.z);
       transform.rotation = Quaternion.Euler(0, transform.parent.rotation.eulerAngles.y, 0);

        float v = 1;

        if (gameObject.transform.parent.transform.position.y < 0.5)
        {
            v = 1;
        }else
        {
            v = 0;
        }
        
       

        // The mesh is toggled only when its state differs, so a SetActive call is overridden on
        // the next frame.
        if (_mesh.gameObject.activeSelf && v == 0)
        {
            _mesh.gameObject.SetActive(false);
        }else if (!_mesh.gameObject.activeSelf && v == 1)
        {
            _mesh.gameObject.SetActive(true);
        }
	}

    public void SetActive(bool p)
    {
        _mesh.gameObject.SetActive(p);
    }
}
