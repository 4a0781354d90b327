/*
 * Runs a fixed startup sequence in Awake. It raises SceneStartLoad, seeds default save and scene
 * data into prefs, then initializes and loads the managers in order. The sequence then decides the
 * tutorial path from the user save. Once UnitPool reports that all units are loaded, it raises
 * OnSceneLoaded and calls RequestCutscene. RequestCutscene either raises OnRequestCutscene at
 * once, or first plays the tutorial video under a faded, locked interface and waits for a
 * personage choice. CheckVersion separately compares the app version with a given game version.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using EasyMovie;

public class LoadManager : MonoBehaviour
{
    public static event Action SceneStartLoad;
    public static event Action OnSceneLoaded;
    public static event Action OnRequestCutscene;
    bool needPlayTutorialVideo;//флаг, определяет, добавлять ли в подписку на событие завершения ивента выбора персонажа проигрыш видео

    private void Awake()
    {
        // The screen centre is filled in only when it is still zero, so an existing value is kept.
        SetCenterOfScreen();
        OnSceneLoad();

        // Defaults are written to prefs, if empty, before every loader below runs.
        CheckDefaultSave();
        SpriteManager.instance.InitializeSpriteManager();

        BankManager.instance.Initialization();

        SceneGameDataManager.instance.ParseSceneData();

        SceneGameDataManager.instance.LoadShop();
        SceneGameDataManager.instance.LoadShip();

        WorldManager.instance.LoadWorld();
        TopPanelBridge.SwitchPanel(WorldManager.instance.worldState);

        Stock.instance.LoadStockData();

        UserManager.instance.LoadLevel();
        // Only the quest update check is wrapped. Its exceptions are logged to the server and
        // loading continues, while an exception from any other call here stops the rest of Awake.
        SafeRun(LoadUpdatesNewQuests);
        QuestManager.instance.LoadQuests();

        FriendsManager.instance.ReadFriendData();

        EnergyManager.instance.LoadEnergy();
        GuestBonusManager.instance.LoadRewardData();


        // Unit data is merged only in the player's own world.
        if (!WorldManager.instance.IsFriendWorld)
        {
            WorldManager.instance.MergeUnitData();
        }

        QuestTipsControllerManager.instance.Initialize();

        SalesManager.Instance.LoadActions();

        AppManager.instance.InitScreenInch();

        PinataGameManager.instance.Initialization();
        RetentionManager.instance.Initialization();
        
        SceneGameDataManager.instance.ClearSceneJsonData();

        // userJsonFile is still read after ClearSceneJsonData, here and in CheckFirstStart.
        FriendsViralManager.Initialization(SceneGameDataManager.instance.userJsonFile);

        ResourcesFromFriendsManager.instance.Initialization();

        IAPNative.Instance.Initialize();

        CheckFirstStart();

        // This handler is never removed. OnSceneLoaded is always raised before RequestCutscene.
        UnitPool.OnAllUnitsLoad += () => 
        {
            if (OnSceneLoaded != null)
                OnSceneLoaded();
            RequestCutscene();
        };
    }

    /// <summary>
    /// Returns true when the action completes, and false after logging its exception to the server.
    /// </summary>
    bool SafeRun(Action action)
    {
        try
        {
            action();
            return true;
        }
        catch (Exception exc)
        {
            NetworkManager.LogErrorToServer(exc, $"{nameof(LoadManager)}.{nameof(SafeRun)}");
            return false;
        }
    }

    void SetCenterOfScreen()
    {
        if (CameraControl.centerOfScreen == Vector3.zero)
        {
            CameraControl.centerOfScreen = new Vector3(0.5f, 0.5f, Camera.main.nearClipPlane);
        }
    }


    void LoadUpdatesNewQuests()
    {
        QuestManager.instance.CheckUpdatesInSave();
        UpdateNewsManager.instance.CheckUpdatesInQuests();
    }

    /// <summary>
    /// bool.Parse ignores case, so a stored True or true both parse. A missing key or a non-boolean
    /// value throws into the catch, which leaves isTutorial false and takes the default camera
    /// path.
    /// </summary>
    void CheckFirstStart()
    {
        var userJson = SceneGameDataManager.instance.userJsonFile;
        bool isTutorial = false;//выбора персонажа

        try
        {
            isTutorial = bool.Parse(userJson["isTutorial"].ToString());
            if(DataContainsInUserSave("isTutorialComplete"))
            {
                UserControllerManager.instance.isTutorialComplete = bool.Parse(userJson["isTutorialComplete"].ToString());
            }
            else
            {
                UserControllerManager.instance.isTutorialComplete = false;
            }
        }
        catch
        {
            Debug.LogWarning("[LoadManager] Check Tutorial Phase in Save.json");
        }

        // On the tutorial path the video player is prepared ahead of RequestCutscene. On any other
        // path it is destroyed, so RequestCutscene finds none.
        TutorialMoviePlayer tutorialVideoPlayer = FindObjectOfType<TutorialMoviePlayer>();
        if (isTutorial)//если меняли сейв
        {
            needPlayTutorialVideo = true;
            Camera.main.transform.position = CutsceneController.CamTutorialStartPosition;
            
            
            if (tutorialVideoPlayer != null)
                tutorialVideoPlayer.Prepare();
        }
        else //иначе(там где уже выбирали сиджея)
        {
            Camera.main.transform.position = CameraControl.CamDefaultStartPosition;

            if (tutorialVideoPlayer != null) Destroy(tutorialVideoPlayer.gameObject);
        }
    }

    /// <summary>
    /// Returns true only when the key exists and its value is not null.
    /// </summary>
    bool DataContainsInUserSave(string searchingKey)
    {
        if (SceneGameDataManager.instance.userJsonFile.Keys.Contains(searchingKey) && SceneGameDataManager.instance.userJsonFile[searchingKey] != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
   
    void RequestCutscene()
    {
        if (SceneGameDataManager.instance.HeroView == HeroPersonality.Sid && needPlayTutorialVideo)//если играем за Сиджея и не пустили видео ранее
        {
            // Clearing the flag makes any later call take the plain branch.
            needPlayTutorialVideo = false;

            TutorialMoviePlayer moviePlayer = FindObjectOfType<TutorialMoviePlayer>();
            if (moviePlayer != null)
            {
                // The video plays at once if it is already prepared. Otherwise it starts from the
                // OnPrepareComplete handler.
                if (moviePlayer.Prepeared)
                {
                    Debug.Log("[LoadManager] MoviePlayer is prepeared");

                    PlayTutorialVideo(moviePlayer);
                }
                else
                {
                    Debug.LogWarning("[LoadManager] MoviePlayer isn't prepeared! Wait...");

                    moviePlayer.OnPrepareComplete += PlayTutorialVideoOnPrepared;
                }
                
            }
            // GameObject.Find returns null when no active object is named UIFader, and the
            // GetComponent call then throws.
            var tutorialFader = GameObject.Find("UIFader").GetComponent<UIFadeController>();
            tutorialFader.Time = 0f;
            tutorialFader.Fade();

            // The switch to None is locked and raises no event, so later SwitchInterface calls are
            // ignored until a caller unlocks.
            InterfaceManager.instance.SwitchInterface(InterfaceState.None, LockSwitchingMode.Lock, false);
            
            var camera = Camera.main.GetComponent<CameraControl>();
            camera.TutorialRaycastOn(true);
            camera.MoveDisable = true;

            // OnRequestCutscene is held back until a personage is chosen.
            ChoosePersonageWindow.OnPersonageChoose += InvokeRequestCutscene;

            WorldManager.instance.worldState = WorldState.TUTORIAL;
            UserControllerManager.instance.isTutorial = true;
        }
        else
        {
            InvokeRequestCutscene();
        }
    }


    /// <summary>
    /// The handler removes itself, so the video is played only once.
    /// </summary>
    void PlayTutorialVideoOnPrepared(UnityEngine.Video.VideoPlayer source)
    {
        TutorialMoviePlayer moviePlayer = FindObjectOfType<TutorialMoviePlayer>();
        moviePlayer.OnPrepareComplete -= PlayTutorialVideoOnPrepared;

        PlayTutorialVideo(moviePlayer);
    }


    void PlayTutorialVideo(TutorialMoviePlayer moviePlayer)
    {
        moviePlayer.Play(true, 3f);

        moviePlayer.OnComplete += OnVideoComplete;
    }

    /// <summary>
    /// Destroys the player, unfades with Time set to 1.5, and highlights the choose button in the
    /// personage window.
    /// </summary>
    private void OnVideoComplete(bool end)
    {
        TutorialMoviePlayer moviePlayer = FindObjectOfType<TutorialMoviePlayer>();
        moviePlayer.OnComplete -= OnVideoComplete;

        Destroy(moviePlayer.gameObject);

        var tutorialFader = GameObject.Find("UIFader").GetComponent<UIFadeController>();
        tutorialFader.Time = 1.5f;
        tutorialFader.Unfade();
        ChoosePersonageWindow choosePersonageWindow = WindowManager.instance.GetWindow<ChoosePersonageWindow>(WindowUtility.choosePersonageWindow);
        choosePersonageWindow.HighlightChooseButton();
    }

    void InvokeRequestCutscene()
    {
        // Removing a handler that was never added is a no-op, so this works on both paths.
        ChoosePersonageWindow.OnPersonageChoose -= InvokeRequestCutscene;
        if (OnRequestCutscene != null)
            OnRequestCutscene();
    }

    /// <summary>
    /// Each prefs entry is seeded only when its stored string is empty. The user save comes from
    /// DefaultSaveData/Save, and the scene data comes from Worlds/ followed by the active scene's
    /// name.
    /// </summary>
    void CheckDefaultSave()
    {
        var save = SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.User).ToString();
        if (save == string.Empty)
        {
            var defSaveData = GameData.instance.ReadFromResources("DefaultSaveData/Save");
            SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.User, defSaveData);
        }
        string openedFilePath = SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.SceneName).ToString();
        if (openedFilePath == string.Empty)
        {
            openedFilePath = GameData.instance.ReadFromResources("Worlds/"+SceneManager.GetActiveScene().name);
            SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.SceneName, openedFilePath);
        }
    }

    /// <summary>
    /// Compares dot-separated numeric parts, at most four, left to right. A lower app part fails
    /// unless an earlier part was higher, e.g. app 1.2.0 vs game 1.1.5 passes and 1.1.0 vs 1.2.0
    /// fails. Non-numeric parts throw from int.Parse.
    /// </summary>
    public static bool CheckVersion(string gameVersion)
    {
        var appVersion = Application.version;

        // The limit of 4 keeps any fifth part attached to the fourth. For example, 1.2.3.4.5
        // yields 4.5, which int.Parse rejects.
        var appVersionSplit = appVersion.Split(new[] { '.' }, 4);
        var gameVersionSplit = gameVersion.Split(new[] { '.' }, 4);

        // Only as many parts as the shorter version has are compared, so app 1.2 against game
        // 1.2.7 passes.
        for (int i = 0; i < Mathf.Min(appVersionSplit.Length, gameVersionSplit.Length); i++)
        {
            var appVersionPart = int.Parse(appVersionSplit[i]);
            var gameVersionPart = int.Parse(gameVersionSplit[i]);

            if (appVersionPart > gameVersionPart)
            {
                return true;
            }

            if (appVersionPart < gameVersionPart)
            {
                if (i > 0)
                {
                    if (int.Parse(appVersionSplit[i - 1]) > int.Parse(gameVersionSplit[i - 1]))
                    {
                        return true;
                    }
                }
                Debug.LogError($"[LoadManager] Can play: " + false);
                return false;
            }
        }

        // Versions that are equal in every compared part pass.
        return true;
    }

    /// <summary>
    /// SceneStartLoad is raised only if it has subscribers, and is raised before any loading step
    /// in Awake.
    /// </summary>
    static void OnSceneLoad()
    {
        SceneStartLoad?.Invoke();
    }
}
