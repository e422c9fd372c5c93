using UnityEngine;
public class UISoundController : MonoBehaviour {

	//Declaracion de instancia unica para llamar metodos del mismo
	private static UISoundController _instance;

	/// <summary>
	/// SFX
	/// </summary>
	[Header("Sound Fx")]
	[SerializeField] 
	public AudioClip _buttonSound;
	[SerializeField]
	public AudioClip _buySound;
	[SerializeField]
	public AudioClip _scrollSound;
	[SerializeField]
	public AudioClip _upgradeSound;

	/// <summary>
	/// Found lazily on first use. Stays null if no instance exists in the scene.
	/// </summary>
	public static UISoundController Instance
	{
		get{
			if(_instance == null)
			{
				_instance = FindObjectOfType<UISoundController>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		init();
	}
	/// <summary>
	/// Sets the global listener volume, so sound off mutes every source. Call again after the sound
	/// setting changes.
	/// </summary>
	public void init()
	{
		if(Configuration.Instance.getSound())
		{
			AudioListener.volume = 1;
		}
		else
		{
			AudioListener.volume = 0;
		}
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// SFX
	/// </summary>

	public void playButtonSound()
	{
		// Needs an AudioSource on this object. PlayOneShot overlaps clips instead of cutting the
		// previous one.
		this.GetComponent<AudioSource>().PlayOneShot(_buttonSound);
	}
	public void playBuySound()
	{
		this.GetComponent<AudioSource>().PlayOneShot(_buySound);
	}
	public void playScrollSound()
	{
		this.GetComponent<AudioSource>().PlayOneShot(_scrollSound);
	}
	public void playUpgradeSound()
	{
		this.GetComponent<AudioSource>().PlayOneShot(_upgradeSound);
	}
}
