/*
 * Singleton bridge to an Android Java share class, which Awake initializes with the current
 * activity. Text is passed straight to Java. Screenshots are captured, waited for on disk and then
 * handed to NativeShare as PNG files.
 */
using UnityEngine;
using System.Collections;
public class BxNativeShare : MonoBehaviour
{
	private static BxNativeShare s_instance;
	
	private AndroidJavaObject share;
	private string shareClass = "com.bridadex.BxShare";
	private string openedNotificationId;
	public string defaultPermissionExplanation = "Need access to save screenshots to photo library";
	
	public static BxNativeShare GetInstance()
	{
		return s_instance;
	}
	
	private void Awake()
	{
		
		if(s_instance == null)
		{
			s_instance = this;
			Initialize();
		}
		else
		{
			GameObject.Destroy(gameObject);
		}
	}
	
	private void Initialize()
	{
		share = new AndroidJavaClass(shareClass);
		
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		share.CallStatic("Initialize", act);
		AndroidJavaObject intent = act.Call<AndroidJavaObject>("getIntent");
	}
	
	void Start ()
	{
	}

	public void ShareText(string subject, string text)
	{
		Share(subject, text);
	}

	public void ShareImage(string subject, string name)
	{
		ShareScreenshot(subject, name);
	}
	
	//Share
	public void Share(string subject, string message)
	{
		share.CallStatic("Share", subject, message);
	}
	
	
	/// <summary>
	/// The old file is deleted first because the wait below only checks that the file exists, and a
	/// stale copy would otherwise be shared at once instead of the new capture.
	/// </summary>
	public void ShareScreenshot(string title, string ScreenShotName)
	{
		string screenShotPath = Application.persistentDataPath + "/" + ScreenShotName;
		
		//check if file already exist
		if(System.IO.File.Exists(screenShotPath))
		{
			//delete the old screenshot and create a new one
			System.IO.File.Delete(screenShotPath);
		}
		Application.CaptureScreenshot(ScreenShotName);
		StartCoroutine(delayedShare(screenShotPath, title));
	}
	
	
	/// <summary>
	/// Polls every 0.05 seconds because the screenshot is written to disk after the capture call
	/// returns, not during it.
	/// </summary>
	private IEnumerator delayedShare (string screenShotPath, string text)
	{
		while(!System.IO.File.Exists(screenShotPath))
		{
			yield return new WaitForSeconds(.05f);
		}
		
		NativeShare.Share(text, screenShotPath, string.Empty, string.Empty, "image/png", true, string.Empty);
	}
}
