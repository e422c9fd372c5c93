/*
 * Weather and day/night selection screen. Each button handler writes the choice into
 * Configuration.Instance.Weather and turns random mode on or off. After a fixed choice, setButtons
 * rebuilds the highlight state from that configuration, so the buttons reflect what is stored.
 * Back plays the exit animation and returns to the mode selection GUI named by Configuration; Play
 * opens the loading screen and loads the in-game scene.
 */
using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine.UI;

    namespace UnityEngine.UI.Extensions
    {
        public class UiWeatherSelection : MonoBehaviour
        {

            private Animator _animator;

            [SerializeField]
            private ButtonModeSelection _buttonDay;

            [SerializeField]
            private ButtonModeSelection _buttonNight;

            [SerializeField]
            private ButtonModeSelection _buttonSunny;

            [SerializeField]
            private ButtonModeSelection _buttonCloudy;

            [SerializeField]
            private ButtonModeSelection _buttonStormy;

            [SerializeField]
            private ButtonModeSelection _buttonSnowy;

            [SerializeField]
            private ButtonModeSelection _buttonRandom;

            void Start()
            {
                // setButtons runs by name 0.1 s after Start rather than during it, so this string
                // must keep matching the method name.
                this.Invoke("setButtons", 0.1f);
                _animator = this.GetComponent<Animator>();
            }

            /// <summary>
            /// Clears every button, then marks Random from the stored mode. In fixed mode, one
            /// weather button is selected by mapping cleared to Sunny, storm to Stormy, fog to
            /// Cloudy and snow to Snowy; any other value leaves none selected. Day or Night is
            /// selected from the night flag. In random mode, day and night both stay unselected.
            /// </summary>
            private void setButtons()
            {
                bool isRandom = Configuration.Instance.Weather.GetWeatherRandomMode();

                _buttonSunny.selectButton(false);
                _buttonCloudy.selectButton(false);
                _buttonStormy.selectButton(false);
                _buttonSnowy.selectButton(false);
                _buttonRandom.selectButton(isRandom);

                _buttonDay.selectButton(false);
                _buttonNight.selectButton(false);

                eWeather tempWeather = Configuration.Instance.Weather.getWeather(false, false, isRandom);
                bool tempIsNightMode = Configuration.Instance.Weather.getNightMode(false, false, isRandom);

                if (!isRandom)
                {
                    switch (tempWeather)
                    {
                        case eWeather.cleared:
                            _buttonSunny.selectButton(true);
                            break;
                        case eWeather.storm:
                            _buttonStormy.selectButton(true);
                            break;
                        case eWeather.fog:
                            _buttonCloudy.selectButton(true);
                            break;
                        case eWeather.snow:
                            _buttonSnowy.selectButton(true);
                            break;
                    }

                    _buttonDay.selectButton(!tempIsNightMode);
                    _buttonNight.selectButton(tempIsNightMode);
                }
            }

            void Update()
            {
                // Back
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    if (GuiManager.Instance.getIsFrontGui(this.gameObject))
                    {
                        goBack();
                    }
                }
            }

            public void setNightMode(bool pValue)
            {
                // Random mode is turned off first so that setButtons reads the fixed weather and
                // night flag just stored.
                Configuration.Instance.Weather.SetWeatherRandomMode(false);
                Configuration.Instance.Weather.setNightMode(pValue, false, false, false);
                this.setButtons();
            }

            public void setWeather(int pValue)
            {
                Configuration.Instance.Weather.SetWeatherRandomMode(false);
                // pValue comes from the button and is cast straight to eWeather, so it must equal
                // the enum's underlying value.
                Configuration.Instance.Weather.setWeather((eWeather)pValue, false, false, false);
                this.setButtons();
            }

            public void setRandomWeather()
            {
                // Sets the same highlight state that setButtons produces in random mode, without
                // reading the configuration back.
                Configuration.Instance.Weather.SetWeatherRandomMode(true);

                _buttonSunny.selectButton(false);
                _buttonCloudy.selectButton(false);
                _buttonStormy.selectButton(false);
                _buttonSnowy.selectButton(false);
                _buttonRandom.selectButton(true);
                _buttonDay.selectButton(false);
                _buttonNight.selectButton(false);
            }

            public void goPlay()
            {
                // The loading GUI with tips is added before the scene load starts.
                GuiManager.Instance.AddGui("UiLoading").GetComponent<UILoading>().SetTips();
                GuiManager.Instance.LoadScene(eScenes.SceneInGame);
            }

            public void goBack()
            {
                this.StartCoroutine(animAndChangeGui(Configuration.Instance.GetUiModeSelectionName()));
            }

            /// <summary>
            /// Waits half the length of the animator's current state on layer 0, counting down by
            /// Time.deltaTime one frame at a time. For a 1.0 s state that is 0.5 s, about 30 frames
            /// at 60 fps, before ChangeGui runs.
            /// </summary>
            IEnumerator animAndChangeGui(string _targetGui)
            {
                // Play Anim
                _animator.Play("exit");

                // Wait during animation
                float _time = _animator.GetCurrentAnimatorStateInfo(0).length / 2;
                while (_time > 0)
                {
                    _time -= Time.deltaTime;
                    yield return null;
                }

                // Change Gui
                GuiManager.Instance.ChangeGui(_targetGui);
            }

        }
    }
