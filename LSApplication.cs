/*
 * Application-wide singleton that loads and saves settings in PlayerPrefs, sets up the store,
 * backend client, crash reporting and analytics, and drives GUI navigation. Navigation keeps a
 * stack of panels: the push, pop, go-back and main-menu calls change the stack, then notify each
 * registered PanelObserver and switch the MasterPanelManager. The panel manager lives in the
 * loaded scene, so SceneStart looks it up again after each load (retried every Update until
 * found), and SceneEnd drops it before a reload. panelToSetOnLoad carries the wanted panel across
 * that reload. Pause and resume are reported to analytics and to the crash detector.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using SelraLin;

public class LSApplication : AySingleton<LSApplication>
{

    const string version = "1.0.0";

	const bool useLocalServer = false;

    // public properties
    public int gameSpeed;
    public bool powerupsEnabled;
    public bool spawningObstaclesEnabled;
    public bool musicEnabled;
    public bool soundsEnabled;
    public bool notificationsEnabled;
    public bool randomsEnabled;
    public bool screamsEnabled;
    public LSInAppPurchasesStore store;
    public Purchasables purchases;

    public interface PanelObserver
    {
        void OnAppPanelChange(MasterPanelManager.Panel oldPanel, MasterPanelManager.Panel newPanel);
        void OnSceneEnd(MasterPanelManager.Panel oldPanel);
        void OnSceneStart(MasterPanelManager.Panel newPanel);
    }

    private MasterPanelManager.Panel panelToSetOnLoad;
    private AyUtil.Activator messageBoxActivator;
    private SpriteText messageBoxText;
    private bool newScene;
    private MasterPanelManager panelManager;
    private AyStack<MasterPanelManager.Panel> panelStack;
    private List<PanelObserver> panelObservers;
    private AyUtil.Activator loadingScreenActivator;
    private bool _isLoading;

	public Guid launchInstance;

    /// <summary>
    /// launchInstance is a new Guid for each run and serves as the session id in analytics and
    /// crash reports.
    /// </summary>
    public LSApplication()
        : base()
    {
        panelObservers = new List<PanelObserver>(10);
        purchases = new Purchasables();
        panelStack = new AyStack<MasterPanelManager.Panel>(5);
        _isLoading = true;
		launchInstance = Guid.NewGuid();
    }

    /// <summary>
    /// Setting non-empty text shows the message box and an empty string hides it; both require
    /// SceneStart to have created the activator and found the text component.
    /// </summary>
    public string messageBoxContents
    {
        get { return messageBoxText.Text; }
        set
        {
            messageBoxActivator.active = (value != string.Empty);
            messageBoxText.Text = value;
		}
	}

    /// <summary>
    /// Only a change of value touches the loading screen, so assigning the same value again does
    /// nothing.
    /// </summary>
    public bool isLoading
    {
        get { return _isLoading; }
        set
        {
            if (_isLoading != value)
            {
                loadingScreenActivator.active = value;
                _isLoading = value;
            }
        }
    }

	private AyExceptionCatcher exceptionReporter;
	private AyCrashDetector crashDetector;

    protected override void SingletonAwake()
    {
        //app adaptable settings
        gameSpeed = (int) PlayerPrefs.GetFloat("Speed", 2);
        powerupsEnabled = GetBool("PowerupsEnabled", true);
        spawningObstaclesEnabled = GetBool("SpawningObstacles", false);
        musicEnabled = GetBool("Music", true);
        soundsEnabled = GetBool("Sounds", true);
        screamsEnabled = GetBool("Screams", true);
        notificationsEnabled = GetBool("Notifications", true);
        randomsEnabled = GetBool("Randoms", true);

        // initialize the encryptor
        AyCrypt.Initialize("ENCRYPTION_KEY_PLACEHOLDER______", "IV_PLACEHOLDER__");

        store = new LSInAppPurchasesStore();


		// The version check is dispatched only on a local-area network connection; its reply goes
		// to OnApplicationOldVersion.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
            AySingleton<BackendDispatcher>.instance.Dispatch(new CheckVersionNumber(version, this.OnApplicationOldVersion));
		}

		string launchUniqueId = InitializeJSONClient();

		// Exceptions caught by the catcher are forwarded to LSAnalytics.AppCrash, which also
		// forces the next send.
		AyExceptionCatcher.ExceptionReportingMethod sendCrashReport = delegate(LogInfo crashInfo) {
			AySingleton<LSAnalytics>.instance.AppCrash(crashInfo);
		};
		exceptionReporter = new AyExceptionCatcher(sendCrashReport, launchInstance.ToString());

		bool lastTimeCrashed;
		crashDetector = new AyCrashDetector(launchInstance.ToString(), out lastTimeCrashed);

		Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Logs CLOSE, then writes the current settings back under the same keys that SingletonAwake
    /// reads.
    /// </summary>
    void OnApplicationQuit()
    {
        AySingleton<LSAnalytics>.instance.AppStatusChange(LSAnalytics.AppStatus.CLOSE);

        PlayerPrefs.SetFloat("Speed", gameSpeed);
        SetBool("PowerupsEnabled", powerupsEnabled);
        SetBool("SpawningObstacles", spawningObstaclesEnabled);
        SetBool("Music", musicEnabled);
        SetBool("Sounds", soundsEnabled);
        SetBool("Screams", screamsEnabled);
        SetBool("Notifications", notificationsEnabled);
        SetBool("Randoms", randomsEnabled);
    }

    public void AddPanelObserver(PanelObserver newObserver)
    {
        panelObservers.Add(newObserver);
    }

    public void RemovePanelObserver(PanelObserver oldObserver)
    {
        panelObservers.Remove(oldObserver);
    }

    /// <summary>
    /// Keeps only the bottom panel of the stack, then pushes BUY_POWERUPS so that popping from it
    /// returns to that bottom panel, and reloads the scene showing BUY_POWERUPS.
    /// </summary>
    public void RestartSceneAtPowerups()
    {
        while (panelStack.Count > 1)
        {
            panelStack.Pop();
        }
        panelStack.Push(MasterPanelManager.Panel.BUY_POWERUPS);
        RestartSceneWithPanel(MasterPanelManager.Panel.BUY_POWERUPS);
    }

    /// <summary>
    /// When the current panel is GAME, the game's own panel manager is dismissed first; then the
    /// scene reloads on the same panel.
    /// </summary>
    public void RestartScene()
    {
        if (panelManager.GetPanel() == MasterPanelManager.Panel.GAME)
        {
            GameModerator.GetInstance().panelManager.Dismiss();
        }
        RestartSceneWithPanel(panelManager.GetPanel());
    }

    /// <summary>
    /// Order: remember the target panel, dismiss the current one, show the loading screen, notify
    /// observers and drop the scene references, then load scene 0 through AyUtil.CallNext.
    /// SceneStart applies panelToSetOnLoad once the new scene is found.
    /// </summary>
    private void RestartSceneWithPanel(MasterPanelManager.Panel newPanel)
    {
        panelToSetOnLoad = newPanel;
        panelManager.Dismiss();
        isLoading = true;
        SceneEnd();
        AyUtil.CallNext(delegate()
        {
            Application.LoadLevel(0);
        });
    }

    /// <summary>
    /// Clears the whole stack so that MAIN_MENU is its only entry.
    /// </summary>
    public void GoBackToMainMenu(bool reloadScene = false)
    {
        while (panelStack.Count > 0)
        {
            panelStack.Pop();
        }
        panelStack.Push(MasterPanelManager.Panel.MAIN_MENU);
        if (reloadScene)
        {
            RestartSceneWithPanel(panelStack.Peek());
        }
        else
        {
            GoToGUIPanel(panelStack.Peek());
        }
    }

    public void PushGUIPanel(MasterPanelManager.Panel panel)
    {
        panelStack.Push(panel);
        GoToGUIPanel(panel);
    }

    /// <summary>
    /// Pops before peeking, so the panel below the popped one becomes current.
    /// </summary>
    public void PopGUIPanel()
    {
        panelStack.Pop();
        GoToGUIPanel(panelStack.Peek());
    }

    /// <summary>
    /// Pops until the requested panel is on top; a panel that is not in the stack is logged and the
    /// stack is left unchanged. Example: with the stack MAIN_MENU, A, B and target A, B is popped
    /// and A is shown.
    /// </summary>
    public void GoBackToGUIPanel(MasterPanelManager.Panel panel)
    {
        if (!panelStack.Contains(panel))
        {
            Debug.LogError("Tried to go back to a panel not in the queue");
            return;
        }

        while (panelStack.Peek() != panel)
        {
            panelStack.Pop();
        }
        GoToGUIPanel(panelStack.Peek());
    }

    public int PanelStackCount()
    {
        return panelStack.Count;
    }

    public bool PanelStackContains(MasterPanelManager.Panel panel)
    {
        return panelStack.Contains(panel);
    }

    /// <summary>
    /// Observers and CheckGameMode run before SetPanel, so they are told about the change while the
    /// manager still shows oldPanel.
    /// </summary>
    private void GoToGUIPanel(MasterPanelManager.Panel panel)
    {
        MasterPanelManager.Panel oldPanel = panelManager.GetPanel();
        OnAppPanelChange(oldPanel, panel);
        panelManager.SetPanel(panel);
    }

    /// <summary>
    /// Unity calls this after a level loads; setting newScene makes Update look for the new scene's
    /// panel manager.
    /// </summary>
    private void OnLevelWasLoaded()
    {
        newScene = true;
    }

    void Start()
    {
        purchases.Load();

        panelToSetOnLoad = MasterPanelManager.Panel.MAIN_MENU;
        panelStack.Push(panelToSetOnLoad);
        newScene = true;

        AySingleton<LSAnalytics>.instance.AppStatusChange(LSAnalytics.AppStatus.LAUNCH);
    }

    /// <summary>
    /// Escape quits in the main menu and pops the stack in other non-game panels; during GAME it is
    /// ignored here.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (panelManager.GetPanel() != MasterPanelManager.Panel.GAME)
            {
                if (panelManager.GetPanel() == MasterPanelManager.Panel.MAIN_MENU)
                {
                    Application.Quit();
                }
                else
                {
                    PopGUIPanel();
                }
            }
        }

        // SceneStart returns false while no MasterPanelManager is found, so it is retried every
        // frame until one exists.
        if (newScene)
        {
            bool success = SceneStart();
            newScene = !success;
        }
    }

    private bool SceneStart()
    {
        panelManager = FindObjectOfType(typeof(MasterPanelManager)) as MasterPanelManager;
        if (panelManager == null)
        {
            return false;
        }
        messageBoxActivator = new AyUtil.Activator(panelManager.verifyingPurchaseMessageBox);
        messageBoxText = panelManager.verifyingPurchaseMessageBox.GetComponentInChildren<SpriteText>();
        loadingScreenActivator = new AyUtil.Activator(panelManager.loadingScreen);

        // This hides the loading screen, because _isLoading has been true since construction or
        // since RestartSceneWithPanel.
        isLoading = false;

        messageBoxContents = string.Empty;

        // NONE means no panel was requested, so the manager keeps whatever panel it already shows.
        if (panelToSetOnLoad != MasterPanelManager.Panel.NONE)
        {
            panelManager.SetPanel(panelToSetOnLoad);
            panelToSetOnLoad = MasterPanelManager.Panel.NONE;
        }

        OnSceneStart(panelManager.GetPanel());

        return true;
    }

    private void SceneEnd()
    {
        // Observers are notified while panelManager is still set, and only then are the scene
        // references cleared.
        OnSceneEnd(panelManager.GetPanel());

        panelManager = null;
        messageBoxActivator = null;
        loadingScreenActivator = null;
    }

    private void SetBool(string keyName, bool val)
    {
        PlayerPrefs.SetInt(keyName, val ? 1 : 0);
    }

    /// <summary>
    /// Bools are stored as the ints 1 and 0, and any nonzero value reads as true.
    /// </summary>
    private bool GetBool(string keyName, bool default_)
    {
        return PlayerPrefs.GetInt(keyName, default_ ? 1 : 0) != 0;
    }

	/// <summary>
	/// Pausing logs HIDE and tells the crash detector the app closed gracefully; resuming logs SHOW
	/// and reopens it.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (AySingleton<LSAnalytics>.instance != null)
		{
			if (pause)
			{
	            AySingleton<LSAnalytics>.instance.AppStatusChange(LSAnalytics.AppStatus.HIDE);
				crashDetector.ClosingGracefully();
			}
			else
			{
	            AySingleton<LSAnalytics>.instance.AppStatusChange(LSAnalytics.AppStatus.SHOW);
				crashDetector.OpenGracefully();
			}
		}
	}

    private void OnApplicationOldVersion(string errorMessage)
    {
        Debug.Log("error from version check: " + errorMessage);
        OkCancelPopup.Settings popupSettings = new OkCancelPopup.Settings();
        popupSettings.cancelMessage = "cancel";
        popupSettings.okMessage = "ok";
        popupSettings.mainMessage = errorMessage;
        panelManager.appPopup.Popup(popupSettings);
    }

    private void OnUserResponseFromUpdateAlert(string response)
    {
        Application.Quit();
    }


	/// <summary>
	/// Reads a device GUID from GUID.dat and, when the read returns an empty string, creates a new
	/// one and saves it. It then uses the GUID to build the signed request and sets the request URL
	/// prefix.
	/// </summary>
	private string InitializeJSONClient()
	{
		// local GUID
		string fileName = "GUID.dat";
		string gui = AyUtil.StringFromFile(fileName, false);
		if (gui == string.Empty)
		{
			gui = Guid.NewGuid().ToString();
			AyUtil.StringToFile(gui, fileName, false);
		}

		JSONClient.signedRequest = BelvaviaUtil.GenerateSignedRequest(gui, "{}", "lightspeeder", "SIGNING_SECRET_PLACEHOLDER");

		Request.urlPrefix = "https://lightspeeder.backend.example/lightspeeder";

		return gui;
	}

    /////// PANEL OBSERVER STUFF ///////

    private void OnAppPanelChange(MasterPanelManager.Panel oldPanel, MasterPanelManager.Panel newPanel)
    {
        foreach (var observer in panelObservers)
        {
            observer.OnAppPanelChange(oldPanel, newPanel);
        }

        CheckGameMode(newPanel);
    }

    private void OnSceneEnd(MasterPanelManager.Panel curPanel)
    {
        foreach (var observer in panelObservers)
        {
            observer.OnSceneEnd(curPanel);
        }
    }

    private void OnSceneStart(MasterPanelManager.Panel curPanel)
    {
        foreach (var observer in panelObservers)
        {
            observer.OnSceneStart(curPanel);
        }

        CheckGameMode(curPanel);
    }

    /// <summary>
    /// Returning to the main menu destroys the GameMode singleton.
    /// </summary>
    private void CheckGameMode(MasterPanelManager.Panel newPanel)
    {
        if (newPanel == MasterPanelManager.Panel.MAIN_MENU)
        {
            AySingleton<GameMode>.DestroyInstance();
        }
    }
}
