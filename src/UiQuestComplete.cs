/*
 * Shows a completed quest's icon, then after three seconds plays the Exit animation and two
 * seconds later destroys itself; both steps are scheduled by name with Invoke.
 */
using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.Native;
using UnityEngine;
using UnityEngine.UI;

public class UiQuestComplete : MonoBehaviour
{
    [SerializeField]
        private Quest _quest;
    [SerializeField]
        private Image _icon;
    private Animator _animator;

    public void setValues(Quest pQuest)
    {
        _quest = pQuest;
        _icon.sprite = pQuest.IconSprite;
        // The animator is fetched here, so it is set before the Invoke below can reach Exit.
        _animator = GetComponent<Animator>();
        Invoke("Exit", 3);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void Exit()
    {
        _animator.Play("Exit");
        Invoke("DestroyGui", 2);
    }

    void DestroyGui()
    {
        Destroy(gameObject);
    }
}
