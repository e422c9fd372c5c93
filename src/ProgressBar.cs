/*
 * Drives a race progress bar from the z positions of the player's and opponents' bikes against the
 * current Game checkpoint. Start parks the player arrow and the hidden opponent-arrow template at
 * the start marker. Init then clones the template once for each opponent it shows, and each clone
 * is a ProgressBarArrow tied to one bike. Update waits until Game.Instance.Checkpoint exists, then
 * maps each bike's z within the checkpoint section to a fraction that scales the fill line and
 * slides the arrows between the start and end markers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ProgressBar : MonoBehaviour
{
    [SerializeField]
    private GameObject _line;

    [SerializeField]
    private GameObject _arrow;

    [SerializeField]
    private GameObject _arrowIA;

    [SerializeField]
    private GameObject _inicio;

    [SerializeField]
    private GameObject _fin;

    private Transform _bike;

    /// <summary>
    /// True only in Race mode; it gates the opponent arrow updates.
    /// </summary>
    private bool _race;

    private Checkpoint _checkpoint;

    private List<CarController> _opponents;

    /// <summary>
    /// Holds the clones made in Init, so it must be created before Init runs, as Start does.
    /// </summary>
    private List<ProgressBarArrow> _OpponentsArrows;

    // Use this for initialization
    void Start()
    {
        _arrow.transform.localPosition = _inicio.transform.localPosition;
        _arrowIA.transform.localPosition = _inicio.transform.localPosition;
        // The template stays hidden; only its clones are shown.
        _arrowIA.SetActive(false);

        _checkpoint = Game.Instance.Checkpoint;
        _OpponentsArrows = new List<ProgressBarArrow>();

        this.Init();
    }

    private void Init()
    {
        _opponents = Game.Instance.getOpponentBikeController();
        _bike = Game.Instance.getPlayerBike().GetComponent<Transform>();
        bool playChallenge = Main.Instance.GhostBikeManager.PlayChallenge;

        if (Game.Instance.GameMode == eGameMode.Race)
        {
            // Against the AI, a single red arrow with the default flag follows _opponents[0]; the
            // list must hold at least one bike here.
            if (Game.Instance.getRaceMode() == eRaceMode.RaceIA)
            {
                GameObject go = Instantiate(_arrowIA);
                ProgressBarArrow Opponent = go.GetComponent<ProgressBarArrow>();
                Opponent.transform.SetParent(_arrowIA.transform.parent);
                Opponent.gameObject.SetActive(true);
                Opponent.Bike = _opponents[0].gameObject;
                Opponent.Flag.sprite = PrefabsList.Instance.GetCountryFlag("default");
                Opponent.Arrow.color = Color.red;
                _OpponentsArrows.Add(Opponent);
            }
            else if (!Main.Instance.GhostBikeManager.SendChallenge)
            {
                for (int i = 0; i < _opponents.Count; i++)
                {
                    Sprite flagSprite = null;
                    Color arrowColor = Color.white;

                    // Flag and colour per opponent: a challenge uses the friend's avatar or else
                    // the default flag; outside story mode the ghost bike's country flag is used;
                    // in story mode the prefab's flag is kept and the colour follows the index,
                    // red, blue, yellow, then white from the fourth opponent on.
                    if (playChallenge)
                    {
                        flagSprite = Main.Instance.GhostBikeManager.FriendAvatar;
                        if (flagSprite == null)
                        {
                            flagSprite = PrefabsList.Instance.GetCountryFlag("default");
                        }
                        arrowColor = Color.red;
                    }
                    else if (!Configuration.Instance.GameMode.GetStoryMode())
                    {
                        // Each opponent outside story mode must carry a GhostBikeController.
                        flagSprite = PrefabsList.Instance.GetCountryFlag(_opponents[i].GetComponent<GhostBikeController>().GetGhostBike().Country);
                        arrowColor = Color.red;
                    }
                    else
                    {
                        switch (i)
                        {
                            case 0:
                                arrowColor = Color.red;
                                break;
                            case 1:
                                arrowColor = Color.blue;
                                break;
                            case 2:
                                arrowColor = Color.yellow;
                                break;
                            default:
                                arrowColor = Color.white;
                                break;
                        }
                    }

                    GameObject go = Instantiate(_arrowIA);
                    ProgressBarArrow Opponent = go.GetComponent<ProgressBarArrow>();
                    Opponent.transform.SetParent(_arrowIA.transform.parent);
                    Opponent.gameObject.SetActive(true);
                    Opponent.Bike = _opponents[i].gameObject;
                    if (flagSprite != null)
                    {
                        Opponent.Flag.sprite = flagSprite;
                    }
                    Opponent.Arrow.color = arrowColor;
                    _OpponentsArrows.Add(Opponent);
                }
            }
            _race = true;
        }
        else
        {
            _arrowIA.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The checkpoint may not exist yet when Start runs, so it is polled until it does, and no
        // progress is drawn before then.
        if (_checkpoint != null)
        {
            UpdateProgress();
        }
        else
        {
            if (Game.Instance.Checkpoint != null)
                _checkpoint = Game.Instance.Checkpoint;
        }
    }

    private void UpdateProgress()
    {
        // The section start is Position minus Distance: with Position 1000 and Distance 500 it is
        // 500, and a bike at z 750 gives t 0.5 when the checkpoint's LastPos is also 500.
        float LastPos = _checkpoint.Position - _checkpoint.Distance;

        float t = (_bike.position.z - LastPos) / (_checkpoint.Position - _checkpoint.LastPos);

        // t is not clamped, so before the section or past its end the line scale drops below 0 or
        // goes above 1; the arrow's Mathf.Lerp clamps t and keeps the arrow between the markers.
        _line.transform.localScale = new Vector3(t, 1, 1);

        // Only the player arrow's x moves; its y and z stay where they are.
        _arrow.transform.localPosition = new Vector3
                                         (
                                             Mathf.Lerp(_inicio.transform.localPosition.x, _fin.transform.localPosition.x, t),
                                             _arrow.transform.localPosition.y,
                                             _arrow.transform.localPosition.z
                                         );

        if (_race)
        {
            for (int i = 0; i < _OpponentsArrows.Count; i++)
            {
                // Opponent fractions divide by Position minus the section start, which is
                // Distance, and Vector3.Lerp clamps them and moves all three axes between the
                // markers.
                float t_i = (_OpponentsArrows[i].Bike.transform.position.z - LastPos) / (_checkpoint.Position - LastPos);

                _OpponentsArrows[i].GetComponent<RectTransform>().localPosition =
                    Vector3.Lerp
                    (
                        _inicio.transform.localPosition,
                        _fin.transform.localPosition,
                        t_i
                    );
            }
        }
    }
}
