/*
 * Fills one leaderboard row from a name, a points total and a rank, dims rows that are not the
 * signed-in player, and shows the column titles only on a row flagged as first.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardContainer : MonoBehaviour {
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _points;
    [SerializeField]
    private Text _position;
    [SerializeField]
    private Image _bg;
    [SerializeField]
    private GameObject _titles;

    private string _nameSt;
    private long _pointsLg;
    private int _positionInt;

    // Use this for initialization
    void Start ()
    {

    }
    
    // Update is called once per frame
    void Update ()
    {
		
	}

    public void setInformation(string pName, long pPoints, int pPosition, bool pFirst = false)
    {
        //Guardo la informacion
        _nameSt = pName;
        _pointsLg = pPoints;
        _positionInt = pPosition;

        _titles.SetActive(false);

        // The match is by display name against the Google Play user, so another entry with the
        // same name also counts as the player; non-player rows keep their colour but take alpha
        // 0.7.
        bool isPlayer = pName == GooglePlayServicesHandler.Instance.getUserName();
        if(!isPlayer)
        {
            _bg.color = new Color(_bg.color.r, _bg.color.g, _bg.color.b, 0.7f);
        }


        //Displayeo la informacion.
        _name.text = pName;
        _position.text = pPosition.ToString();
        // Plain long formatting plus a unit: 1234 shows as "1234 km".
        _points.text = pPoints.ToString();
        _points.text += " km";

        if(pFirst)
        {
            _titles.SetActive(true);
        }
    }
}
