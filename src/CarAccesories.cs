/*
 * Holds a bike's shop data (price, upgrade lists, paint price and colours) and applies it to the
 * sibling CarController and to the child renderers. At Start it reads the bike type from
 * CarController, and loadUpgrades pushes the four saved accessory levels into the engine, brakes,
 * handling and nitro. Paint changes run as a coroutine that fades every child renderer's colour
 * toward the target. SetNewMaterials gives renderers their own material copies, and SetAlpha
 * writes an _Alpha shader value into the cached materials.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class CarAccesories : MonoBehaviour {

	private CarController _carController;

	/// <summary>
	/// Copied from CarController.BikeType; it selects which saved accessory levels loadUpgrades
	/// reads.
	/// </summary>
	private eBike _carType;
	[SerializeField]
	private Price _price;

	[SerializeField]
	private List<Upgrade> _speedUpgrades;

	[SerializeField]
	private List<Upgrade> _brakeUpgrades;

	[SerializeField]
	private List<Upgrade> _handlingUpgrades;

	[SerializeField]
	private List<Upgrade> _nitroUpgrades;

	/// <summary>
	/// Passed with every level to each system's upgrade call in loadUpgrades.
	/// </summary>
	[SerializeField]
	private float _UpgradeFactor = 0.1f;

	[SerializeField]
	private Price _PaintPrice;

	/// <summary>
	/// Index into _paintsColors; DefaultColor and SetDefaultColor assume it lies inside that list.
	/// </summary>
	[SerializeField]
	private int _defaultColorIndex;
	[SerializeField]
	private List<Color> _paintsColors;

	public List<Upgrade> SpeedUpgrades {
		get {
			return _speedUpgrades;
		}
	}

	public List<Upgrade> BrakeUpgrades {
		get {
			return _brakeUpgrades;
		}
	}

	public List<Upgrade> HandlingUpgrades {
		get {
			return _handlingUpgrades;
        }
	}

	public List<Upgrade> NitroUpgrades {
		get {
			return _nitroUpgrades;
		}
	}

	public Price Price {
		get {
			return _price;
		}
	}

	public Price PaintPrice {
		get {
			return _PaintPrice;
		}
		set {
			_PaintPrice = value;
		}
	}

	public List<Color> PaintsColors {
		get {
			return _paintsColors;
		}
		set {
			_paintsColors = value;
        }
	}
	public Color DefaultColor
	{
		get {
			return _paintsColors[_defaultColorIndex];
		}
	}

	[SerializeField]
	private bool _debug;

	private void Start(){
		_debug = false;
		_carController 		= GetComponent<CarController> ();
		_carType 			= _carController.BikeType;
		loadUpgrades ();

	}

	/// <summary>
	/// Can run before Start, so it fetches CarController itself while the cached reference is still
	/// null. Each call re-applies all four accessory levels read from Configuration for this bike
	/// type.
	/// </summary>
	public void loadUpgrades ()
	{
		if(_carController == null){
			_carController = GetComponent<CarController>();
			_carType = _carController.BikeType;
		}
        _carController.Engine.upgrade(Configuration.Instance.Bike.GetAccesory(_carType, eAccesory.Speed), _UpgradeFactor);
        _carController.BreakSystem.upgrade(Configuration.Instance.Bike.GetAccesory(_carType, eAccesory.Brake), _UpgradeFactor);
        _carController.Handling.upgrade(Configuration.Instance.Bike.GetAccesory(_carType, eAccesory.Handling), _UpgradeFactor);
		_carController.getNitro().upgrade(Configuration.Instance.Bike.GetAccesory(_carType, eAccesory.Nitro), _UpgradeFactor);
	}




	public void SetDefaultColor()
	{
		SetCarColor (_paintsColors[_defaultColorIndex]);
	}
	public void SetCarColor(Color color)
	{
		// The fade is spread over frames, so calling this again while a fade runs starts a second
		// coroutine working on the same materials.
		StartCoroutine (iSetCarColor(color));
	}

	MeshRenderer[] _meshes;
	SkinnedMeshRenderer[] _skinnedMeshes;

	Material[] _skinnedMaterials;

	float time;
	/// <summary>
	/// Blends all child renderer colours toward color over about two seconds of unscaled time, so
	/// it keeps running when timeScale is zero.
	/// </summary>
	IEnumerator iSetCarColor(Color color)
	{
		time = 1;
		// Waits one frame before collecting renderers, so children enabled or swapped in the same
		// frame are included.
		yield return null;
		_meshes = GetComponentsInChildren<MeshRenderer>();
		_skinnedMeshes = GetComponentsInChildren<SkinnedMeshRenderer>();
		// Reading .material gives each renderer its own material instance, so the fade does not
		// change shared assets.
		if(_skinnedMeshes != null){
			List<Material> m = new List<Material>();
			foreach(SkinnedMeshRenderer _skinnedMesh in _skinnedMeshes){
				m.Add(_skinnedMesh.material);
			}
			_skinnedMaterials = m.ToArray();
		}
		time = 0;
		while(time < 1){
			// time grows by half the frame time and reaches 1 after two seconds, about 0.0083 per
			// frame at 60 fps. Each Lerp starts from the colour already set, so the colour closes
			// in faster than linear. Lerp clamps at 1, so the colour lands exactly on color at the
			// end.
			time += Time.unscaledDeltaTime*0.5f;
			Color c;
			for(int i = _meshes.Length-1; i >= 0; i--)
			{
				// Renderers carrying a TextMesh are skipped so text keeps its own colour.
				if(_meshes[i].gameObject.GetComponent<TextMesh>() == null)
				{
					c = _meshes[i].material.color;
					// A Color built from three values has alpha 1, so any alpha in the material
					// colour is reset.
					_meshes[i].material.color = new Color(Mathf.Lerp(c.r, color.r, time), Mathf.Lerp(c.g, color.g, time), Mathf.Lerp(c.b, color.b, time));
				}
			}
			for(int i = _skinnedMaterials.Length-1; i >= 0; i--)
			{
				c = _skinnedMaterials [i].color;
				_skinnedMaterials [i].color = new Color(Mathf.Lerp(c.r, color.r, time), Mathf.Lerp(c.g, color.g, time), Mathf.Lerp(c.b, color.b, time));
			}
			yield return null;
		}
		time = 0;
	}		
	/// <summary>
	/// Gives renderers copies of their materials so later colour and alpha edits leave the shared
	/// assets alone. Renderers whose materials have the same name share one copy. The collected
	/// list can hold the same copy several times, and it is passed to an optional CurveMaterial.
	/// </summary>
	public void SetNewMaterials()
	{
		_meshes = GetComponentsInChildren<MeshRenderer>();
		_skinnedMeshes = GetComponentsInChildren<SkinnedMeshRenderer>();

		List<Material> originalMaterials = new List<Material> ();
		List<Material> newMaterials = new List<Material> ();

		List<Material> originalSkinnedMaterials = new List<Material> ();
		List<Material> newSkinnedMaterials = new List<Material> ();

		List<Material> curvedMaterials = new List<Material> ();
		for(int i = _meshes.Length-1; i >= 0; i--)
		{
			bool newIMat = true;
			if(originalMaterials.Count > 0){
				for(int j = originalMaterials.Count-1; j >= 0; j--)
				{
					// Matches by material name only; a name seen before hands the renderer the
					// copy already made for it.
					if(originalMaterials[j].name == _meshes[i].material.name){
						newIMat = false;
						_meshes[i].material = newMaterials[j];
					}
				}
			}
			if(newIMat){
				Material tmp = new Material(_meshes[i].material);

				originalMaterials.Add (_meshes[i].material);
				newMaterials.Add (tmp);
				_meshes[i].material = tmp;
			}

			curvedMaterials.Add(_meshes[i].material);

		}
		for(int i = _skinnedMeshes.Length-1; i >= 0; i--)
		{
			bool newIMat = true;
			if(originalSkinnedMaterials.Count > 0){
				for(int j = originalSkinnedMaterials.Count-1; j >= 0; j--)
				{
					if(originalSkinnedMaterials[j].name == _skinnedMeshes[i].material.name){
						newIMat = false;
						_skinnedMeshes[i].material = newSkinnedMaterials[j];
					}
				}
			}
			if(newIMat){
				Material tmp = new Material(_skinnedMeshes[i].material);

				originalSkinnedMaterials.Add (_skinnedMeshes[i].material);
				newSkinnedMaterials.Add (tmp);
				_skinnedMeshes[i].material = tmp;
			}
			curvedMaterials.Add(_skinnedMeshes[i].material);
		}

		CurveMaterial cm = GetComponent<CurveMaterial> ();
		if (cm != null) {
			cm.SetMaterials (curvedMaterials.ToArray());
		}
	}

	/// <summary>
	/// Writes the _Alpha shader float on the cached materials. When a cache is still null, this
	/// call fills it instead of writing, and the value is applied from the next call on.
	/// </summary>
	public void SetAlpha(float a){
		if (_meshes != null) {
			for(int i = _meshes.Length-1; i >= 0; i--)
			{
				if(_meshes[i] != null){					
					_meshes[i].material.SetFloat("_Alpha", a);
				}
			}
		} else {
			_meshes = GetComponentsInChildren<MeshRenderer> ();
		}
		if (_skinnedMaterials != null) {
			for(int i = _skinnedMaterials.Length-1; i >= 0; i--)
			{
				_skinnedMaterials[i].SetFloat("_Alpha", a);
			}
        } else {
			// Takes the materials of the first SkinnedMeshRenderer found among the children.
			_skinnedMaterials = GetComponentInChildren<SkinnedMeshRenderer>().materials;
        }

	}
}
