/*
 * Removes a child Animator when the object wakes, then copies the target's world position and
 * rotation onto the pivot every frame.
 */
using UnityEngine;

public class Visera : MonoBehaviour
{

    [SerializeField] GameObject _target;
    [SerializeField] GameObject _pivot;


    void Awake()
    {
        Destroy(GetComponentInChildren<Animator>());
    }
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        _pivot.transform.position = _target.transform.position;
        _pivot.transform.rotation = _target.transform.rotation;
    }
}
