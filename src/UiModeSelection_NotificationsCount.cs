/*
 * Shows a badge with the number of pending challenge notifications once a logged-in player opens
 * this screen. Start runs three nested asynchronous calls on the shared challenges web service:
 * authenticate with the local social id, look up the player, then fetch the count. The _active
 * flag, cleared in OnDestroy, keeps the last callback from touching UI objects after the component
 * is gone. A mask object appears only the first time a positive count arrives, tracked by a
 * PlayerPrefs flag.
 */
using UnityEngine;
using UnityEngine.UI;
using VELMENIX.ChallangeMatchmaking.Model;

public class UiModeSelection_NotificationsCount : MonoBehaviour {

	[SerializeField] private GameObject _challengesCountContainer;
	[SerializeField] private GameObject _challengesMask;
	[SerializeField] private Text _challengesCount;
	private ChallengesWebService _challengesWebService;
	/// <summary>
	/// Read by the final callback, which may arrive after destruction; it is set false in
	/// OnDestroy.
	/// </summary>
	private bool _active = true;

	
	void Start(){
	
		if(FacebookManagerRTTM.Instance.isPlayerLogged){
			showChallengesNotice();
		}
	}
	
	void OnDestroy(){
		_active = false;
	}

	private void showChallengesNotice()
	{
		Debug.Log("showChallengesNotice");
		_challengesWebService = Main.Instance.ChallengesWebService;

		string _bx_id = Configuration.Instance.GetLocalBxPlayerId();
		// Without a stored local player id no request is made and the badge stays hidden.
		if(_bx_id != string.Empty){

			string fbid = FacebookManagerRTTM.Instance.userLocalId;
			
			_challengesWebService.Authenticate(fbid,(bool logged)=>
			{
				if(logged){
					_challengesWebService.GetPlayerByFacebookId(fbid,(VELMENIX.Social.Model.Player player)=>{
						
						if(player != null){

							_challengesWebService.GetNotifiactionsCount((NotificationCount notification)=>{
								
								if(notification != null && notification.Count > 0 && _active){
									
									_challengesCountContainer.SetActive(true);
									_challengesCount.text = notification.Count.ToString() ;
									
									// The flag is written before the mask is shown, so later
									// counts leave the mask alone.
									if(PlayerPrefs.GetInt("challengeMaskShown", 0)==0){
										
										PlayerPrefs.SetInt("challengeMaskShown", 1);
										_challengesMask.SetActive(true);
									}
								}
							});
						}
					});
				}
			});
		}
	}
}
