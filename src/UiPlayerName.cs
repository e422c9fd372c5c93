/*
 * Shows the player's name and, when an image is assigned, the current bike's icon; it refreshes on
 * Start and again through the callback handed to the profile screen it opens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class UiPlayerName : MonoBehaviour {

	[SerializeField]
	private Text _textName;

    [SerializeField]
    private Image _bikeImg = null;


    void Start () {
		
		UpdateName ();
	}
   
	
	public void OnPlayerNameSelect(){
        
        // UpdateName is passed to the profile screen as its callback, so the label refreshes after
        // the name is edited there.
        global::GuiManager.Instance.AddGui ("UiUserProfile").GetComponent<global::UiUserProfile> ().SetCallback (new Action(UpdateName));

		
		
	}

	public void UpdateName()
	{
		_textName.text = global::Configuration.Instance.GetPlayerName();
        // The bike image is optional; leaving it unassigned skips the icon.
        if (_bikeImg!=null)
        {
            _bikeImg.sprite = PrefabsList.Instance.GetBikeIcon(Configuration.Instance.Bike.GetBike());
        }
	}
}
