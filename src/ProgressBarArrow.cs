/*
 * Holds one progress-bar marker's arrow and flag images and the bike it follows; ProgressBar sets
 * all three after cloning and reads Bike's z every frame to place the marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarArrow : MonoBehaviour
{
    [SerializeField]
    private Image _arrow;

    [SerializeField]
    private Image _flag;

    private GameObject _bike;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public GameObject Bike
    {
        get
        {
            return _bike;
        }
        set
        {
            _bike = value;
        }
    }

    public Image Flag
    {
        get
        {
            return _flag;
        }
        set
        {
            _flag = value;
        }
    }

    public Image Arrow
    {
        get
        {
            return _arrow;
        }
        set
        {
            _arrow = value;
        }
    }
}
