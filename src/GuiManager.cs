/*
 * Keeps one live instance that swaps, stacks and removes menu screens and moves between scenes.
 * Screens are prefabs from PrefabsList, parented to the overlay canvas named "Canvas", tagged
 * "Gui" and renamed to their prefab name, so later lookups go by tag and name. Stacking is
 * expressed in z: each new screen sits at local z 5 and older ones are pushed 5 units further
 * back, so the front screen has the smallest z. Every screen added or destroyed is reported by
 * name to the registered IUiListener objects. Scene changes pass through "SceneUnloadAssets", and
 * a menu load then triggers the sceneLoaded hook that opens the first screen.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GuiManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and cleared in OnDestroy only while it still points at this
    /// component.
    /// </summary>
    private static GuiManager s_instance = null;

    [SerializeField]
    private GameObject _testBanner;

    private bool _buttonCarPressed = false;

    private bool _buttonStorePressed = false;

    /// <summary>
    /// Screen name that ChangePreviousGui reopens; written only through the LastGui setter.
    /// </summary>
    private string _lastGui = string.Empty;
    /// <summary>
    /// Read by iOpenFirstGui each time the menu scene loads; written through FirstGui.
    /// </summary>
    private string _firstGui = string.Empty;

    /// <summary>
    /// Canvas that screens are parented to, found lazily by GetCanvas and cached; a null result is
    /// looked up again on the next call.
    /// </summary>
    private Canvas _cv;

    private eScenes _nextScene;

    /// <summary>
    /// True from the start of LoadLevelAsync until every scene it loads, the additive day or night
    /// scene included, has finished.
    /// </summary>
    private bool _waitForIngameLoaded = false;

    public string LastGui
    {
        set
        {
            _lastGui = value;
        }
    }

    public bool FromIngame { get; set; }


    public static GuiManager Instance
    {
        set { s_instance = value; }

        get { return s_instance; }
    }

    private List<IUiListener> _uiListeners;

    public int TipIndex;
    public float TipTime;

    /// <summary>
    /// Whether the last accepted LoadScene targeted SceneInGame; it is set as soon as the load
    /// starts, not when it ends, and decides which branch the next LoadScene takes.
    /// </summary>
    private bool _inGame;

    void Awake()
    {
        // A second GuiManager destroys its own GameObject, so the first stays the only instance
        // and the only sceneLoaded subscriber.
        if (s_instance == null)
        {
            s_instance = this;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        else
        {
            Destroy(this.gameObject);
        }

        _uiListeners = new List<IUiListener>();
    }

    void OnDestroy()
    {
        // Only the registered instance unsubscribes, so destroying a duplicate leaves the live
        // hook in place.
        if (s_instance == this)
        {
            s_instance = null;
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }
    }

    /// <summary>
    /// The menu opens on the screen asked for by the race end, the tutorial or a notification,
    /// else on UiPlay. FirstGui keeps its value until one of them sets it again.
    /// </summary>
    private void OnSceneLoaded(Scene pScene, LoadSceneMode pMode)
    {
        // Other scenes, including the additive day and night scenes, are ignored here.
        if (pScene.name == eScenes.SceneMenu.ToString())
        {
            StartCoroutine(iOpenFirstGui());
        }
    }

    /// <summary>
    /// Waits a frame so the menu scene's objects have run Start (MenuTutorial listens from there)
    /// before the first screen is added.
    /// </summary>
    private System.Collections.IEnumerator iOpenFirstGui()
    {
        yield return null;
        ChangeGui(_firstGui == string.Empty ? "UiPlay" : _firstGui);
    }

    public void ShowBanner(bool p)
    {
    }

    /// <summary>
    /// One stacking step of (0, 0, 5): new screens sit at local z 5, and each AddGui pushes older
    /// screens back by this much.
    /// </summary>
    private Vector3 _distance = Vector3.forward * 5;

    public GameObject ChangeGui(String pName)
    {
        JPAnalyticsController.Instance.EnterScreen(pName);
        //Destruyo todas las GUI previamente instanciadas
        GameObject[] toDestroy = GameObject.FindGameObjectsWithTag("Gui");
        // Destroy is deferred to the end of the frame, so item.name can still be read for the
        // listener call right after it.
        foreach (GameObject item in toDestroy)
        {
            GameObject.Destroy(item);
            onRemoveUi(item.name);
        }
        if (_cv == null)
        {
            _cv = GetCanvas();
        }

        //Instancio el GUI solicitado
        GameObject gui = GameObject.Instantiate(PrefabsList.Instance.getGui(pName), _distance, Quaternion.identity);
        gui.transform.SetParent(_cv.transform, false);
        gui.transform.localPosition = _distance;
        // Unity names a clone "<prefab>(Clone)"; renaming to pName lets DestroyGui(string) and
        // listeners match it by name.
        gui.name = pName;

        onAddUi(pName);

        return gui;
    }

    public void ChangePreviousGui()
    {
        // Reopens whatever LastGui last stored, replacing every open screen.
        ChangeGui(_lastGui);
    }

    public GameObject AddGui(String pName)
    {
        GameObject[] tempGuis = GameObject.FindGameObjectsWithTag("Gui");
        // Pushes every open screen one step back in world z, so the new screen placed at local z 5
        // ends up in front.
        foreach (GameObject item in tempGuis)
        {
            item.transform.position = item.transform.position + _distance;
        }

        if (_cv == null)
        {
            _cv = GetCanvas();
        }

        //Instancio el GUI solicitado
        GameObject gui = GameObject.Instantiate(PrefabsList.Instance.getGui(pName), _distance, Quaternion.identity);
        gui.transform.SetParent(_cv.transform, false);
        gui.transform.localPosition = _distance;
        gui.name = pName;

        onAddUi(pName);

        return gui;
    }

    public void DestroyAllGui()
    {
        //Destruyo todas las GUI previamente instanciadas
        GameObject[] toDestroy = GameObject.FindGameObjectsWithTag("Gui");
        foreach (GameObject item in toDestroy)
        {
            GameObject.Destroy(item);
            onRemoveUi(item.name);
        }
    }

    public void DestroyGui(String pName)
    {
        // If no screen has this name, pos stays 0 and the second pass pulls forward every screen
        // with z above 0.
        float pos = 0;
        GameObject[] toDestroy = GameObject.FindGameObjectsWithTag("Gui");
        foreach (GameObject item in toDestroy)
        {
            if (item.name == pName)
            {
                // With several screens of this name, pos ends as the z of the last one found.
                pos = item.transform.position.z;
                GameObject.Destroy(item);

                onRemoveUi(item.name);
            }
        }
        // The destroyed screen is still found here because Destroy is deferred, but its z equals
        // pos, so it is not moved. Screens behind it come forward one step: with screens at z 5,
        // 10 and 15 and the one at 10 removed, the one at 15 moves to 10.
        toDestroy = GameObject.FindGameObjectsWithTag("Gui");
        foreach (GameObject item in toDestroy)
        {
            if (pos < item.transform.position.z)
            {
                item.transform.position = item.transform.position - _distance;
            }
        }
    }

    public void DestroyGui(GameObject item)
    {
        float pos = 0;
        // item must be a live object, because its transform is read before anything else.
        pos = item.transform.position.z;
        GameObject.Destroy(item);

        onRemoveUi(item.name);

        GameObject[] toDestroy = GameObject.FindGameObjectsWithTag("Gui");
        foreach (GameObject aux in toDestroy)
        {
            if (pos < aux.transform.position.z)
            {
                aux.transform.position = aux.transform.position - _distance;
            }
        }
    }

    public bool getIsFrontGui(GameObject pObject)
    {
        // No Gui-tagged object may have a smaller z; pObject ties with itself, so equal z counts
        // as front, and with no other screens the answer is true.
        GameObject[] guis = GameObject.FindGameObjectsWithTag("Gui");

        foreach (GameObject item in guis)
        {
            if (item.transform.position.z < pObject.transform.position.z)
            {
                return false;
            }
        }

        return true;
    }

    private Canvas GetCanvas()
    {
        Canvas _canvas = null;
        Canvas[] canvas = GameObject.FindObjectsOfType<Canvas>();

        // The scan runs backwards and overwrites on each match, so among several overlay canvases
        // named "Canvas" the one earliest in the array wins; if none matches it returns null, and
        // ChangeGui and AddGui then have no canvas to parent to.
        for (int i = canvas.Length - 1; i >= 0; i--)
        {
            if (canvas[i].renderMode == RenderMode.ScreenSpaceOverlay)
            {
                if (canvas[i].name == "Canvas")
                {
                    _canvas = canvas[i];
                }
            }
        }
        return _canvas;
    }

    #region Scene Management

    public void LoadScene(eScenes pScene, Action callback = null)
    {
        // Assets are unloaded and time scale is reset to 1 on every path, including the tutorial
        // path that loads nothing.
        PrefabsList.Instance.UnloadAssets();
        SetTimeScale(true);
        // When leaving or reloading gameplay the load starts at once, and _inGame stays true only
        // if the target is SceneInGame again.
        if (_inGame)
        {
            _nextScene = pScene;
            if (pScene != eScenes.SceneInGame)
            {
                _inGame = false;
            }

            StartCoroutine(LoadLevelAsync(_nextScene, callback));
        }
        else
        {
            if (pScene == eScenes.SceneInGame)
            {
                // On the first entry to gameplay without the controls tutorial, the tutorial is
                // shown instead and the method returns; ShowTutorialCallback starts the load
                // later, and the callback given here is not carried over.
                if (!Configuration.Instance.GetTutorialControlsShowed())
                {
                    ShowTutorial();
                    return;
                }
            }

            StartCoroutine(LoadLevelAsync(pScene, callback));

            if (pScene == eScenes.SceneInGame)
            {
                _inGame = true;
            }
        }
    }

    private System.Collections.IEnumerator LoadLevelAsync(eScenes pScene, Action callback = null)
    {
        _waitForIngameLoaded = true;
        // A single-mode load of SceneUnloadAssets replaces the current scene first, so its objects
        // are gone before assets are unloaded again and the target scene loads.
        AsyncOperation async = SceneManager.LoadSceneAsync("SceneUnloadAssets");

        while (!async.isDone)
        {
            yield return null;
        }
        PrefabsList.Instance.UnloadAssets();
        yield return null;
        async = SceneManager.LoadSceneAsync(pScene.ToString());

        while (!async.isDone)
        {
            yield return null;
        }

        // Gameplay also needs SceneInGameDay or SceneInGameNight added on top, chosen from
        // Game.Instance.NightMode at this point.
        if (pScene == eScenes.SceneInGame)
        {
            if (!Game.Instance.NightMode)
            {
                async = SceneManager.LoadSceneAsync("SceneInGameDay", LoadSceneMode.Additive);
            }
            else
            {
                async = SceneManager.LoadSceneAsync("SceneInGameNight", LoadSceneMode.Additive);
            }

            while (!async.isDone)
            {
                yield return null;
            }
        }

        _waitForIngameLoaded = false;

        // The callback runs only after every load, the additive one included, is done.
        if (callback != null)
        {
            callback();
        }
    }

    private void ShowTutorial()
    {
        // Marked as shown before the screen opens, so the next LoadScene to SceneInGame goes
        // straight to loading.
        Configuration.Instance.SetTutorialControlsShowed();
        this.ChangeGui("UiTutorialControls").GetComponent<UiTutorialControls>().Init(ShowTutorialCallback);
    }

    private void ShowTutorialCallback()
    {
        // AddGui stacks the loading screen over the tutorial instead of replacing it; the in-game
        // load then starts and _inGame is set as in LoadScene.
        Instance.AddGui("UiLoading").GetComponent<UILoading>().SetTips();
        StartCoroutine(LoadLevelAsync(eScenes.SceneInGame, null));
        _inGame = true;
    }

    public bool InGame
    {
        get { return _inGame; }
        set { _inGame = value; }
    }

    public string FirstGui
    {
        get
        {
            return _firstGui;
        }

        set
        {
            _firstGui = value;
        }
    }

    public bool WaitForIngameLoaded
    {
        get { return _waitForIngameLoaded; }
    }

    #endregion

    #region Listener

    public void AddListener(IUiListener pListener)
    {
        // List.Add keeps duplicates, so a listener added twice is notified twice and needs two
        // RemoveListener calls.
        _uiListeners.Add(pListener);
    }

    public void RemoveListener(IUiListener pListener)
    {
        // Only the first matching reference is removed; the break right after Remove stops the
        // foreach from continuing over the changed list.
        foreach (IUiListener item in _uiListeners)
        {
            if (item == pListener)
            {
                _uiListeners.Remove(item);
                break;
            }
        }
    }

    private void onAddUi(string pUiName)
    {
        // A listener must not add or remove listeners inside onUiAdded or onUiRemove, because
        // changing the list during these foreach loops throws InvalidOperationException.
        foreach (IUiListener item in _uiListeners)
        {
            item.onUiAdded(pUiName);
        }
    }

    private void onRemoveUi(string pUiName)
    {
        foreach (IUiListener item in _uiListeners)
        {
            item.onUiRemove(pUiName);
        }
    }

    #endregion

    #region jp_methods

    public void SetTimeScale(bool active)
    {
        // false scales time by 0.00001 instead of stopping it, so Time.deltaTime becomes 100000
        // times smaller; true restores normal speed.
        if (!active)
            Time.timeScale = 0.00001f;
        else
            Time.timeScale = 1f;
    }

    public void SetSelections()
    {
        // Copies the current bike and driver choices into their last-viewed slots in
        // Configuration.
        Configuration.Instance.Bike.LastViewedBike = Configuration.Instance.Bike.GetBike();
        Configuration.Instance.LastDriverViewed = Configuration.Instance.getDriverType();
    }

    #endregion
}
