/*
 * Gives the renderers under each mesh parent their own light-probe anchor object, grouped under a
 * shared "AnchorParents" GameObject. Awake creates the anchor at this object's collider centre and
 * points the renderers at it, with probes off. When a collider tagged "RoadLPFix" is found while
 * Game.Instance exists, SetAnchor switches the renderers to custom probes. It also derives
 * shadowOffset from that road piece's RoadLightProbeFix and, outside night mode, sets CarLights.
 * After that, Update keeps the anchor at the collider's bounds centre plus shadowOffset. A
 * Collider on this GameObject is required throughout.
 */
using UnityEngine;

public class LightProbeFix : MonoBehaviour
{
    /// <summary>
    /// Lives under AnchorParents rather than this object, so OnDestroy must destroy it explicitly.
    /// </summary>
    private GameObject lightProbeAnchor;
    
    [SerializeField]
    private Transform[] _meshParents;
    public Vector3 shadowOffset;

	private bool _initialized = false;

    private GameObject anchorParents;

    private Vector3 initialCarPos;

    void OnDestroy()
    {
        Destroy(lightProbeAnchor);
    }

    void Initialize()
    {
		_initialized = false;
        //Guarda todos los anchors en un objeto para que la jerarquia no sea un caos
        anchorParents = GameObject.Find("AnchorParents");

        // Reuses an existing object with this name, so all instances share one parent.
        if (!anchorParents)
        {
            anchorParents = new GameObject();
            anchorParents.name = "AnchorParents";
            anchorParents.transform.position = Vector3.zero;
        }

        // With no mesh parents assigned, this object's own transform is used, so _meshParents[0]
        // is set before Awake names the anchor.
        if(_meshParents == null || _meshParents.Length < 1)
        {
            _meshParents = new Transform[1];
            _meshParents[0] = transform;
        }
    }

	void Update(){
		if(_initialized){
			lightProbeAnchor.transform.position = GetComponent<Collider>().bounds.center+shadowOffset;
		}else if(Game.Instance && !_initialized){
			// Until a road piece is found, this polls every frame for tagged colliders overlapping
			// a 10-unit sphere. Each match calls SetAnchor, so the last match sets the offset.
			Collider[] cols = Physics.OverlapSphere(transform.position,10f);

			foreach(Collider col in cols){
				if(col.tag == "RoadLPFix"){
					SetAnchor(col);
				}
			}
		}
    }

    void Awake()
    {      
        Initialize();

        //---Prepara el anchor donde la luz agarrara la iluminacion para los shadowmeshes
        if (lightProbeAnchor)
        {
            GameObject anchor = lightProbeAnchor;
            Object.Destroy(anchor);
        }

        lightProbeAnchor = new GameObject();
        lightProbeAnchor.name = _meshParents[0].name + " LightProbeAnchor";
        lightProbeAnchor.transform.position = GetComponent<Collider>().bounds.center;

        lightProbeAnchor.transform.parent = anchorParents.transform;

        foreach(Transform t in _meshParents)
        {
            foreach (Renderer renderer in t.GetComponentsInChildren<Renderer>(true))
            {
                renderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;//Le aseguramos que es desligado para que no aplique la generica en Start()
                renderer.probeAnchor = lightProbeAnchor.transform;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (Game.Instance)
        {
            if (other.tag == "RoadLPFix")
            {
                SetAnchor(other);
            }
        }
    }

    private void SetAnchor(Collider other)
    {
        // Only the first call switches the renderers; later calls still recompute the offset and
        // the lights.
        if (!_initialized)
        {
            _initialized = true;
            foreach (Transform t in _meshParents)
            {
                foreach (Renderer renderer in t.GetComponentsInChildren<Renderer>(true))
                {
                    renderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.CustomProvided;
                    renderer.probeAnchor = lightProbeAnchor.transform;
                }
            }
        }
        
        //Calcula shadow mesh offset
        float offsetX = GetComponent<Collider>().bounds.center.x + other.GetComponent<RoadLightProbeFix>().shadowOffset.x + 1000f;
        float offsetY = GetComponent<Collider>().bounds.center.y;
        // The z terms reduce to the road's shadowOffset.z minus the road collider's min z, e.g. 2
        // and 40 give -38.
        float offsetZ = -GetComponent<Collider>().bounds.center.z + other.GetComponent<RoadLightProbeFix>().shadowOffset.z + (GetComponent<Collider>().bounds.center.z - other.bounds.min.z);

        // Y is stored as 0, and x keeps a 1000 shift: a car centre x of 3 and a road offset.x of 5
        // give 1008.
        shadowOffset = new Vector3(offsetX, 0, offsetZ);

        //Controlador de luces de emergencia
        if (!Game.Instance.NightMode)
        {
            // The road piece's TurnLightsOn goes to the first CarLights on this object or its
            // parents, if there is one.
            bool EmLightsOn = other.GetComponent<RoadLightProbeFix>().TurnLightsOn;

            CarLights cl = GetComponentInParent<CarLights>();

            if (cl != null)
            {
                cl.SwitchLightState(EmLightsOn);
            }
        }
    }
}
