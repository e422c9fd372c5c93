/*
 * Fills one achievement row in a list. Given a texture, a point value and an id, it looks the
 * achievement up through GooglePlayServicesHandler and sets localized name and description keys
 * for the ids it recognises. It then shows either the point value or a completed state. When the
 * lookup returns null, only the optional texture sprite is applied and every text stays as it was.
 * Unlocked rows are drawn half-transparent, with a green completed label and a tick; locked rows
 * show the points and hide the tick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames.BasicApi;

public class AchievementContainer : MonoBehaviour
{
	/// <summary>
	/// Icon image. It is first set from the passed texture, then replaced by the PrefabsList image
	/// whenever the achievement lookup succeeds.
	/// </summary>
	[SerializeField] private Image _sprite;
    [SerializeField] private Image _bg;
	[SerializeField] private Text _name;
	[SerializeField] private Text _description;
	[SerializeField] private Text _points;
    /// <summary>
    /// Visible only for unlocked achievements; each call sets it explicitly in both branches.
    /// </summary>
    [SerializeField] private GameObject _tick;

	private string _stName;
	private string _stDescription;
	private string _stPoints;

    private static Dictionary<string, int> _achievementNameStringsAndroidAssignations;

	/// <summary>
	/// pTexture may be null, in which case the image keeps its current sprite until the lookup
	/// below replaces it. pPoints is displayed only while the achievement is locked.
	/// </summary>
	public void setInformation(Texture2D pTexture, int pPoints, string pId) {
		if (pTexture != null) {
			// Uses the whole texture, with the pivot at the bottom-left corner (0,0).
			Sprite sprite = Sprite.Create(pTexture, new Rect(0,0,pTexture.width,pTexture.height),new Vector2(0f,0f));
			_sprite.sprite = sprite;
		}

        Achievement achievement = GooglePlayServicesHandler.Instance.Achievements.getAchievement(pId);
        if(achievement != null)
        {
            // Each listed id picks a localized name and description. The first five pass a numeric
            // attribute to the shared keys txtAchievements1 and txtAchievements2. The next five
            // write a fixed name such as "10 K" and pass the matching number to txtAchievements3.
            // The last four use their own key pairs with no attribute. An id not listed here
            // leaves both texts untouched.
            switch (achievement.Id)
            {
                case "CgkI6vKz9IkFEAIQAA":
                    _name.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements1", "1");
                    _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements2", "1");
                    break;
                case "CgkI6vKz9IkFEAIQAQ":
                    _name.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements1", "2");
                    _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements2", "2");
                    break;
                case "CgkI6vKz9IkFEAIQAg":
                    _name.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements1", "3");
                    _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements2", "3");
                    break;
                case "CgkI6vKz9IkFEAIQAw":
                    _name.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements1", "4");
                    _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements2", "4");
                    break;
                case "CgkI6vKz9IkFEAIQBA":
                    _name.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements1", "5");
                    _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements2", "5");
                    break;
                case "CgkI6vKz9IkFEAIQCg":
                    _name.text = "10 K";
                    _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements3", "10");
                    break;
                case "CgkI6vKz9IkFEAIQCw":
                    _name.text = "25 K";
                    _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements3", "25");
                    break;
                case "CgkI6vKz9IkFEAIQDA":
                    _name.text = "50 K";
                    _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements3", "50");
                    break;
                case "CgkI6vKz9IkFEAIQDQ":
                    _name.text = "100 K";
                    _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements3", "100");
                    break;
                case "CgkI6vKz9IkFEAIQDg":
                    _name.text = "500 K";
                    _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements3", "500");
                    break;
                case "CgkI6vKz9IkFEAIQDw":
                    _name.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements4");
                    _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements5");
                    break;
                case "CgkI6vKz9IkFEAIQEA":
                    _name.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements6");
                    _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements7");
                    break;
                case "CgkI6vKz9IkFEAIQEQ":
                    _name.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements8");
                    _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements9");
                    break;
                case "CgkI6vKz9IkFEAIQEg":
                    _name.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements10");
                    _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements11");
                    break;
            }
            _stName = _name.ToString();
            _stDescription = _description.ToString();
            _stPoints = pPoints.ToString();

            // Overrides the sprite built from pTexture, so for a found achievement the PrefabsList
            // image for pId is what ends up displayed.
            _sprite.sprite = PrefabsList.Instance.GetAchievementImage(pId);
            if (achievement.IsUnlocked)
            {
                // Subtracting 0.5 from alpha dims each element; one at alpha 1 ends at 0.5. The
                // change is relative to the current alpha rather than set to a fixed value.
                _sprite.color -= new Color(0, 0, 0, 0.5f);
                _name.color -= new Color(0, 0, 0, 0.5f);
                _points.color -= new Color(0, 0, 0, 0.5f);
                _description.color -= new Color(0, 0, 0, 0.5f);
                _bg.color -= new Color(0, 0, 0, 0.5f);
                _points.text = Language.LanguageSettings.GetString("txtCompleted");
                // Assigned after the dimming, so the completed label ends fully opaque green
                // (Color.green has alpha 1).
                _points.color = Color.green;
                _tick.SetActive(true);
            }
            else
            {
                // Locked rows show the raw point value in decimal form, with no completed styling
                // applied.
                _points.text = pPoints.ToString();
                _tick.SetActive(false);
            }
        }
	}
}
