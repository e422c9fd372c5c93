/*
 * Lets the player pick a race difficulty. Start reads the race mode and fills four reward labels:
 * for races against AI, fixed base scores times the coin coefficient; otherwise ScoresManager
 * rewards for the current bike's category against each of four categories. After 0.1 s it
 * reselects the last choice, read from PlayerPrefs for AI races or from the quickmatch level
 * otherwise. Each go method for a level highlights one button, records the level in fields and
 * PlayerPrefs, and reveals Play. goBack and goPlay act only once, guarded by _active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace UnityEngine.UI.Extensions
{
    public class UiDifficultySelection : MonoBehaviour
    {

        // Private Inspector Variables
        [SerializeField]
        private ButtonModeSelection _buttonEasy;
        [SerializeField]
        private ButtonModeSelection _buttonNormal;
        [SerializeField]
        private ButtonModeSelection _buttonHard;
        [SerializeField]
        private ButtonModeSelection _buttonExtreme;
        [SerializeField]
        private GameObject _buttonPlay;
        [SerializeField]
        private Text RewardEasy;
        [SerializeField]
        private Text RewardNormal;
        [SerializeField]
        private Text RewardHard;
        [SerializeField]
        private Text RewardExtreme;
        [SerializeField]
        private GameObject _loadingScreen;

        // Private Variables
        private Animator _animator;
        /// <summary>
        /// The chosen AI level. It starts from the configuration and is written back only in
        /// goPlay, and only when it differs.
        /// </summary>
        private eIALevel _ialevel;
        private eRaceMode _racemode;
        /// <summary>
        /// Mirrors the selected difficulty: Easy is initial, Normal is bronze, Hard is silver and
        /// Extreme is gold.
        /// </summary>
        private eBikeCategory _quickmatchLevel;

        /// <summary>
        /// Cleared by the first goBack or goPlay, so repeated taps cannot start a second transition
        /// or scene load. Nothing on this instance sets it back to true.
        /// </summary>
        private bool _active = true;

        // Functions

        // Start.
        private void Start()
        {
            _loadingScreen.SetActive(false);

            _racemode = Configuration.Instance.GameMode.getRaceMode();

            // Play stays hidden until setDefaultOptions or a button selects a difficulty.
            _buttonPlay.SetActive(false);

            if (_racemode == eRaceMode.RaceIA)
            {
                RewardEasy.text = (ScoresManager.Instance.BaseScoreWinRaceBasic * ScoresManager.Instance.CoeficienteScoreCoins).ToString("n0");
                RewardNormal.text = (ScoresManager.Instance.BaseScoreWinRaceMedium * ScoresManager.Instance.CoeficienteScoreCoins).ToString("n0");
                RewardHard.text = (ScoresManager.Instance.BaseScoreWinRaceHard * ScoresManager.Instance.CoeficienteScoreCoins).ToString("n0");
                RewardExtreme.text = (ScoresManager.Instance.BaseScoreWinRaceExtreme * ScoresManager.Instance.CoeficienteScoreCoins).ToString("n0");
            }
            else
            {
                // Outside AI races, each label passes the configured bike's category to
                // getWinRaceReward together with one of the four opponent categories.
                eBikeCategory category = PrefabsList.Instance.getBike(Configuration.Instance.Bike.GetBike()).GetComponent<CarController>().BikeCategory;

                RewardEasy.text = (ScoresManager.Instance.getWinRaceReward(category, eBikeCategory.initial)).ToString("n0");
                RewardNormal.text = (ScoresManager.Instance.getWinRaceReward(category, eBikeCategory.bronze)).ToString("n0");
                RewardHard.text = (ScoresManager.Instance.getWinRaceReward(category, eBikeCategory.silver)).ToString("n0");
                RewardExtreme.text = (ScoresManager.Instance.getWinRaceReward(category, eBikeCategory.gold)).ToString("n0");
            }

            _ialevel = Configuration.Instance.GameMode.getIALevel();
            _quickmatchLevel = Configuration.Instance.GameMode.GetQuickmatchLevel();

            // Invoke finds the method by its name string, so renaming setDefaultOptions silently
            // stops the default selection. The delayed call goes through the same go methods as
            // the buttons, so it also plays the scroll sound and logs an analytics button press.
            Invoke("setDefaultOptions", 0.1f);
            _animator = GetComponent<Animator>();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && GuiManager.Instance.getIsFrontGui(gameObject))
            {
                goBack();
            }

        }

        // Inits the difficulty option selected.
        private void setDefaultOptions()
        {
            if (_racemode == eRaceMode.RaceIA)
            {
                // A missing or unrecognised stored string falls back to Easy.
                switch (PlayerPrefs.GetString("difficulty", "Easy"))
                {
                    case "Easy":
                        goEasy();
                        break;

                    case "Normal":
                        goNormal();
                        break;

                    case "Hard":
                        goHard();
                        break;

                    case "Extreme":
                        goExtreme();
                        break;

                    default:
                        goEasy();
                        break;
                }
            }
            else
            {
                // A quickmatch level outside the four categories falls back to Easy.
                switch (_quickmatchLevel)
                {
                    case eBikeCategory.initial:
                        goEasy();
                        break;

                    case eBikeCategory.bronze:
                        goNormal();
                        break;

                    case eBikeCategory.silver:
                        goHard();
                        break;

                    case eBikeCategory.gold:
                        goExtreme();
                        break;

                    default:
                        goEasy();
                        break;
                }
            }
        }

        // Anim and change GUI.
        private IEnumerator animAndChangeGui(string _targetGui)
        {
            _animator.Play("exit");

            // Counts down half of the current state's length in scaled time, then switches the
            // GUI. If the length is zero, the switch happens on the first resume.
            float _time = _animator.GetCurrentAnimatorStateInfo(0).length / 2f;

            while (_time > 0)
            {
                _time -= Time.deltaTime;

                yield return null;
            }

            // The target GUI is looked up by name in GuiManager.
            GuiManager.Instance.ChangeGui(_targetGui);
        }

        // Back (button calls).
        public void goBack()
        {
            if (_active)
            {
                _active = false;
                UISoundController.Instance.playButtonSound();
                // Returns to the mode selection screen whose name Configuration provides, once the
                // exit animation has run for the wait above.
                StartCoroutine(animAndChangeGui(Configuration.Instance.GetUiModeSelectionName()));

                JPAnalyticsController.Instance.ButtonPress("goBack");
            }
        }

        // goEasy.
        public void goEasy()
        {
            UISoundController.Instance.playScrollSound();

            _ialevel = eIALevel.Easy;

            _buttonEasy.selectButton(true);
            _buttonNormal.selectButton(false);
            _buttonHard.selectButton(false);
            _buttonExtreme.selectButton(false);

            // setDefaultOptions reads this string on the next visit, so the four stored values
            // must match its case labels exactly.
            PlayerPrefs.SetString("difficulty", "Easy");

            _buttonPlay.SetActive(true);

            JPAnalyticsController.Instance.ButtonPress("goEasy");

            // Set in every race mode. The PlayerPrefs string is also written in every mode, but it
            // is read back only for AI races.
            _quickmatchLevel = eBikeCategory.initial;
        }

        // goNormal.
        public void goNormal()
        {
            UISoundController.Instance.playScrollSound();

            _ialevel = eIALevel.Normal;

            _buttonEasy.selectButton(false);
            _buttonNormal.selectButton(true);
            _buttonHard.selectButton(false);
            _buttonExtreme.selectButton(false);

            PlayerPrefs.SetString("difficulty", "Normal");

            _buttonPlay.SetActive(true);

            JPAnalyticsController.Instance.ButtonPress("goNormal");

            _quickmatchLevel = eBikeCategory.bronze;
        }

        // goHard.
        public void goHard()
        {
            UISoundController.Instance.playScrollSound();

            _ialevel = eIALevel.Hard;

            _buttonEasy.selectButton(false);
            _buttonNormal.selectButton(false);
            _buttonHard.selectButton(true);
            _buttonExtreme.selectButton(false);

            PlayerPrefs.SetString("difficulty", "Hard");

            _buttonPlay.SetActive(true);

            JPAnalyticsController.Instance.ButtonPress("goHard");

            _quickmatchLevel = eBikeCategory.silver;
        }

        // goExtreme.
        public void goExtreme()
        {
            UISoundController.Instance.playScrollSound();

            _ialevel = eIALevel.Extreme;

            _buttonEasy.selectButton(false);
            _buttonNormal.selectButton(false);
            _buttonHard.selectButton(false);
            _buttonExtreme.selectButton(true);

            PlayerPrefs.SetString("difficulty", "Extreme");

            _buttonPlay.SetActive(true);

            JPAnalyticsController.Instance.ButtonPress("goExtreme");

            _quickmatchLevel = eBikeCategory.gold;
        }

        // Play.
        public void goPlay()
        {
            if (_active)
            {
                _active = false;
                JPAnalyticsController.Instance.ButtonPress("goPlay");

                // Only the AI race branch starts a game. In other modes this call just clears
                // _active and logs the press.
                if (_racemode == eRaceMode.RaceIA)
                {
                    if (_ialevel != Configuration.Instance.GameMode.getIALevel())
                    {
                        Configuration.Instance.GameMode.setIALevel(_ialevel);
                    }
                    UISoundController.Instance.playButtonSound();
                    // The loading GUI is added and given tips before the scene load is requested.
                    GuiManager.Instance.AddGui("UiLoading").GetComponent<UILoading>().SetTips();
                    Configuration.Instance.GameMode.SetFirstPlayModePlayed();

                    GuiManager.Instance.LoadScene(eScenes.SceneInGame);
                }
            }
        }
    }
}
