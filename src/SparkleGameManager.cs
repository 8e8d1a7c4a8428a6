/*
 * Runs the game's flow from the slot menu through player setup, the in-game menu and level
 * switching, and owns the pause state. Scenes are added additively by coroutines, and isLoading
 * makes a second load exit while one is running; each addSceneAsync ends in setupScene, which
 * applies per-level lighting, fog, music and the saved player position from currentGameBlock. UI
 * panels register themselves together with a scale flag kept in a parallel list, and pauseGame,
 * unpauseGame and hideMenuWithSelectivePause fade those panels and set the three pause flags.
 * Pausing and unpausing are rate-limited by a cooldown counted down in Update and are refused
 * while a conversation is active.
 */
using SparkleGame;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class SparkleGameManager : MonoBehaviour
{
    /// <summary>
    /// Singleton reference, assigned in Start rather than at load, so it stays null until this
    /// object's Start has run; setupScene also reads currentGameBlock through it.
    /// </summary>
    public static SparkleGameManager instance = null;
    /// <summary>
    /// Written into each new save block that createDatablock builds.
    /// </summary>
    public float gameVersion = 0.1f;     //file version

    /// <summary>
    /// Replaced by a fresh block when a slot is created, or by the block read from disk in
    /// loadSlot; setupScene reads the player position and layer from it.
    /// </summary>
    public saveGameBlock currentGameBlock = new saveGameBlock();       //datablock that holds all current info about saved game

    /// <summary>
    /// Parallel to usePanelScale: the flag at the same index tells whether that panel fades out
    /// with scaling, so both lists must always be added to and removed from together.
    /// </summary>
    private List<UIPanel> panels = new List<UIPanel>();
    private List<bool> usePanelScale = new List<bool>();
    public bool isGamePaused;                                          //check if game and so scene (gui) is paused
    public bool isPlayerPaused;                                       //if true player is paused
    public bool isWorldPaused;                                         //if true world is paused
    public bool isGameLoaded;                                          //if true - that means game was loaded from file
    /// <summary>
    /// Seconds during which another pause or unpause request is ignored after one has been applied.
    /// </summary>
    private float baseTogglePauseCooldown = 0.75f;
    private float menusFadeSpeed = 3f;
    /// <summary>
    /// Counts down in Update; pauseGame and unpauseGame return early while it is above zero.
    /// Starting at the base value in Start also blocks pausing for the first 0.75 seconds.
    /// </summary>
    private float togglePauseCooldown;                                 // to pause on game
    /// <summary>
    /// Set when a scene load or slot setup starts and cleared only when it finishes, so a second
    /// addSceneAsync or createDatablock call in between exits without doing anything.
    /// </summary>
    public bool isLoading = false;
    private UIPanel HUDPanel;
    private Light mainLight;
    private Light guiLight;
    public string currentDialog = string.Empty;                        //current dialog for reference

    /// <summary>
    /// Copied from the matching level's layer count in setupScene.
    /// </summary>
    public int currentLayerLimit;
    public List<updateWorldLevelButtonIcon> uwlbi = new List<updateWorldLevelButtonIcon>();
    /// <summary>
    /// Set by pickSlot; its text decides between creating and loading a slot.
    /// </summary>
    private UILabel pickedLabel;
    /// <summary>
    /// Save slot number chosen in the menu: set from slotInfo by pickSlot, replaced by a free slot
    /// in applycreateSlot, and used by loadSlot and createDatablock.
    /// </summary>
    private int pickedSlot;

    /// <summary>
    /// Set by loadLevel and startSZeroGame and read by confirmLevel, which ignores its own
    /// argument.
    /// </summary>
    public int levelToLoadIndex;

    //for switching layers
    public int currentLevelID = 0;

    //PAUSE SPECIFIC
    public bool isInMenus = true;
    /// <summary>
    /// While true, togglePause and setPause do nothing; OnConversationStart and OnConversationEnd
    /// switch it.
    /// </summary>
    public bool isDialogueInProgress = false;
    public GameObject resumeButton;

    /// <summary>
    /// Each registered button has rollDirection set to true whenever the game is unpaused.
    /// </summary>
    private List<UI_IntParamButton> paramButtons = new List<UI_IntParamButton>();
    public void registerParamButton(UI_IntParamButton button)
    {
        paramButtons.Add(button);
    }

    public void registerUWLBI(updateWorldLevelButtonIcon icon)
    {
        uwlbi.Add(icon);
    }

    /// <summary>
    /// Counts the cooldown down and, while the platform overlay is shown, requests a pause every
    /// frame; setPause does nothing once all three pause flags are set, so the repeat does not
    /// reopen the menu.
    /// </summary>
    void Update()
    {
        if (togglePauseCooldown > 0)
        {
            togglePauseCooldown -= Time.deltaTime;
        }

        if (Platform.Current.IsOverlayActive()) {
            setPause();
        }
    }

    public void addPanel(UIPanel p, bool useScale)
    {
        panels.Add(p);
        usePanelScale.Add(useScale);
    }

    /// <summary>
    /// Both IndexOf calls run while the panel is still in panels: the flag is removed first so the
    /// panel can still be found, and the same index is removed from both lists.
    /// </summary>
    public void removePanel(UIPanel p)
    {
        usePanelScale.RemoveAt(panels.IndexOf(p));
        panels.RemoveAt(panels.IndexOf(p));
    }

    void Start()
    {
        // Platform is initialized before Platform.Current is used here and in Update.
        Platform.Initialize();
        Platform.Current.Authenticate(null);
        instance = this;

        soundPlayer.instance.playSound(SparkleData.instance.data.menuBGM, soundPlayer.instance.defaultSettings, Vector3.zero, true);

        togglePauseCooldown = baseTogglePauseCooldown;           //setting base toggle cooldown for in game toggle pause
        // The menu scene goes through the same additive load as levels, including the three-second
        // wait, and setupScene then fills the slot buttons.
        StartCoroutine(addSceneAsync("02_slotMenu"));            //start game from menu
    }

    /// <summary>
    /// Every OnApplicationPause goes through setPause, which can only pause the game, never resume
    /// it.
    /// </summary>
    void OnApplicationPause()
    {
        setPause();
    }

    void OnApplicationQuit()
    {
        // Saves the current slot on exit, the same save that pauseGame and quitToSlotMenu perform.
        SparkleGame.saveGameManager.saveCurrentGame();
    }

    /// <summary>
    /// Loads a scene additively after fading out all registered panels and pausing player and world
    /// (but not the game flag), then hands the scene name to setupScene.
    /// </summary>
    IEnumerator addSceneAsync(string sceneName)
    {
        // A load already in progress makes this call do nothing; isLoading is cleared at the end
        // of setupScene or createDatablock.
        if (isLoading == true)
        {
            yield break;
        }

        isLoading = true;
        isInMenus = false;
        hideMenuWithSelectivePause(false, true, true);

        // The controller is put into demo mode for the load; setupScene gives control back only
        // for level scenes.
        if (SparkleController.currentPlayer != null)
        {
            SparkleController.currentPlayer.controllType = sparkleControllerType.Demo;                 //set controller to demo
        }

        yield return new WaitForSeconds(3f);

        // IsSceneLoading is true only while the AsyncOperation runs, whereas isLoading stays true
        // until setupScene finishes.
        IsSceneLoading = true;
        AsyncOperation loadLevel = Application.LoadLevelAdditiveAsync(sceneName);

        while (!loadLevel.isDone)
        {
            yield return null;
        }
        IsSceneLoading = false;
        setupScene(sceneName);
    }

    /// <summary>
    /// Level-switch variant: removes the current root named SCENE, blinks the screen around the
    /// switch, holds the new scene back until the second blink starts, and parents the loaded root
    /// under this manager.
    /// </summary>
    IEnumerator addSceneAsync(string sceneName, string objectToRoot)
    {
        if (isLoading == true)
        {
            yield break;
        }

        // Set before the half-second blink, so a second call in that window is blocked.
        isLoading = true;
        isInMenus = false;

        hideMenuWithSelectivePause(false, true, true);
        // The social button is hidden for the whole switch; setupScene hides it again for level
        // scenes.
        var btn = FindObjectOfType<SocialButton>();
        if (btn != null)
        {
            btn.SetVisible(false);
        }

        StartCoroutine(screenFader.instance.blinkScreen(Color.white, 0.5f, 0.5f));

        // Waits the same 0.5 s passed to the blink before the old level is removed.
        yield return new WaitForSeconds(0.5f);

        var currentScene = GameObject.Find("SCENE");
        if (currentScene != null)
        {
            Destroy(currentScene);
        }

        Resources.UnloadUnusedAssets();

        if (SparkleController.currentPlayer != null)
        {
            SparkleController.currentPlayer.controllType = sparkleControllerType.Demo;                 //set controller to demo
        }

        yield return new WaitForSeconds(3f);

        IsSceneLoading = true;

        AsyncOperation loadLevel = Application.LoadLevelAdditiveAsync(sceneName);
        // With activation held back, Unity stops the operation's progress at 0.9 and isDone stays
        // false until allowSceneActivation is set, which is what this loop waits for.
        loadLevel.allowSceneActivation = false;

        while (!loadLevel.isDone)
        {
            // Reached once loading is complete but not yet activated: the second blink starts, and
            // activation follows half a second later.
            if (loadLevel.progress == 0.9f)
            {
                StartCoroutine(screenFader.instance.blinkScreen(Color.white, 0.5f, 0.5f));
                IsSceneLoading = false;
                
                yield return new WaitForSeconds(0.5f);
                loadLevel.allowSceneActivation = true;
            }
            yield return null;
        }

        IsSceneLoading = false;

        // objectToRoot must name an object in the loaded scene; confirmLevel passes "SCENE", the
        // same name the next switch destroys before loading.
        var sceneRoot = GameObject.Find(objectToRoot);
        sceneRoot.transform.parent = transform;

        setupScene(sceneName);
    }

    /// <summary>
    /// Finishes a loaded scene by name: the slot menu gets its buttons filled from save files, a
    /// name containing "lvl" gets its level settings applied, and then, whenever a player exists,
    /// it is moved to the saved position and layer.
    /// </summary>
    private void setupScene(string name)
    {
        SocialButton.SceneName = name;

        if (name == "02_slotMenu")
        {
            StartCoroutine(screenFader.instance.blinkScreen(new Color(0, 0, 0, 1), 0.0f, 3.0f));

            //load slots info
            GameObject buttons = GameObject.Find("SlotButtonsRoot");
            // Buttons are taken in hierarchy order, and each save file found fills the button at
            // the same index.
            UI_IntParamButton[] slotButtons = buttons.transform.GetComponentsInChildren<UI_IntParamButton>();
            int buttonIndex = 0;
            // Maps each button index to the save slot number read from the file name; buttons
            // without a save keep 0.
            slotInfo = new int[slotButtons.Length];
            foreach (FileInfo file in saveGameManager.availableSaveStates())
            {
                if (file.Name.Contains("Slot_"))
                {
                    slotInfo[buttonIndex] = saveGameManager.getSlotFromFile(file.Name);
                    saveGameBlock tmpBlock = SparkleGame.saveGameManager.loadBlock(slotInfo[buttonIndex]);
                    slotButtons[buttonIndex].GetComponentInChildren<UILabel>().text = tmpBlock.slotName;
                    slotButtons[buttonIndex].GetComponentInChildren<UIButton>().normalSprite = "hex_button_large_2";
                }
                // buttonIndex also counts files without "Slot_" in their name, so such files use up
                // a button without filling it.
                buttonIndex++;
            }

            //here we destroy unused buttons and buttons is sorted so we just have to destroy last until they are needed
            if (buttonIndex < 9)
            {
                // Removes buttons from index 9 downward until buttonIndex + 1 remain, leaving one
                // unfilled button after the filled ones. Example: three saves give buttonIndex 3,
                // so six buttons, 9 down to 4, are destroyed and 0 to 3 stay; with no saves, 9
                // down to 1 go.
                int buttonsToDestroy = 9 - buttonIndex;
                for (int i = 9; i >= 0; i--)
                {
                    buttonsToDestroy--;
                    Destroy(slotButtons[i].gameObject);
                    if (buttonsToDestroy == 0) break;
                }
            }
            else
            {
                // With nine or more saves buttonIndex points one past the last filled button, so
                // it is moved back for the navigation link below.
                buttonIndex--;
            }
            //assing enter button to last slot
            slotButtons[buttonIndex].GetComponent<UIKeyNavigation>().onClick = GameObject.Find("Button - Create");
            //fade in panel
            StartCoroutine(Utilities.fadeInWindow(GameObject.Find("Panel - Main").GetComponent<UIPanel>(), menusFadeSpeed));
            // Set only once the slot menu is ready; addSceneAsync cleared it when the load began.
            isInMenus = true;
        }

        // Scene names containing "lvl" are treated as levels and matched against the level list by
        // exact scene name.
        if (name.Contains("lvl"))
        {
            if (resumeButton)
            {
                resumeButton.SetActive(true);
            }

            //get level settings from current gamedata - instance
            foreach (levelInfo l in SparkleData.instance.data.levels)
            {
                if (l.sceneName == name)
                {
                    //get lights
                    if (mainLight == null)
                    {
                        // Looked up again whenever the kept reference is null, which includes
                        // after the light's scene has been destroyed.
                        mainLight = GameObject.Find("LIGHT").GetComponent<Light>();
                    }
                    mainLight.color = l.lightColor;
                    mainLight.intensity = l.lightIntensity;
                    // Fog is always switched on and linear for levels, with color and distances
                    // taken from the level entry.
                    RenderSettings.fog = true;
                    RenderSettings.fogMode = FogMode.Linear;
                    RenderSettings.ambientLight = l.ambientColor;
                    RenderSettings.fogColor = l.fogColor;
                    RenderSettings.fogStartDistance = l.fogStart;
                    RenderSettings.fogEndDistance = l.fogEnd;

                    //get textures for background
                    GameObject.Find("BGPlane").renderer.material.mainTexture = (Texture2D)Resources.Load(l.backgroundTextureName);

                    currentLayerLimit = l.layers;

                    //get and sets background music
                    soundPlayer.instance.changeMusic((AudioClip)Resources.Load("Music/" + l.backgroundMusicName));
                    //reset quest manager anyway

                    currentLevelID = SparkleData.instance.data.levels.IndexOf(l);

                    // Quest values are cleared before the quest manager is initialized with this
                    // level's index.
                    SparkleQuestManager.instance.resetCurrentValues();
                    SparkleQuestManager.instance.initialize(SparkleData.instance.data.levels.IndexOf(l));

                    // Only the first level entry with this scene name is applied.
                    break;
                }
            }

            //LEVEL SPECIFIC
            //If level - give control to player back and init radar
            SparkleController.currentPlayer.controllType = sparkleControllerType.Player;     //give controll back to player
            SparkleRadar.instance.initRadar();                                               //initiate radar with new level and new settings

            var btn = FindObjectOfType<SocialButton>();
            if (btn != null)
            {
                btn.SetVisible(false);
            }
        }

        // Runs for every scene, menus included: the player is placed at the saved position and
        // layer, and layer changes are turned off.
        if (SparkleController.currentPlayer != null)
        {
            SparkleController.currentPlayer.canChangeLayer = false;
            SparkleController.currentPlayer.transform.position = instance.currentGameBlock.pposition;
            SparkleController.currentPlayer.currentLayer = instance.currentGameBlock.playerLayer;

            //set world plane and layer
            GameObject worldPlane = GameObject.Find("worldPlane");
            if (worldPlane)
            {
                // Each layer sits 25 units higher: layer 2 puts the world plane at y = 50, keeping
                // its x and z.
                worldPlane.transform.position = new Vector3(worldPlane.transform.position.x, instance.currentGameBlock.playerLayer * 25f, worldPlane.transform.position.z);
            }
            SparkleController.currentPlayer.startPosition = transform.position;
        }

        if (SZero_optimisation.instance)
        {
            SZero_optimisation.instance.setupLayers(instance.currentGameBlock.playerLayer);
        }
        
        // Cleared only at the end, so another load requested during setup is still refused.
        isLoading = false;

    }

    /// <summary>
    /// Called with a slot button index; a label reading "Create" opens the create-slot panel, while
    /// any other text asks for confirmation before loading that slot.
    /// </summary>
    public void pickSlot(int buttonIndex)
    {
        //pick slot and do logic
        GameObject buttons = GameObject.Find("SlotButtonsRoot");
        UI_IntParamButton[] slotButtons = buttons.transform.GetComponentsInChildren<UI_IntParamButton>();
        pickedLabel = slotButtons[buttonIndex].GetComponentInChildren<UILabel>();
        // Relies on slotInfo having been filled by setupScene for the current slot menu, since the
        // button index is used directly.
        pickedSlot = slotInfo[buttonIndex];
        if (Debugger.AllowDebug)
        {
            Debug.Log("Picked slot: " + slotInfo[buttonIndex]);
        }
        if (pickedLabel.text == "Create")
        {
            createSlot();
        }
        else
        {
            GameObject.Find("LabelLoad").GetComponent<UILabel>().text = "Load " + pickedLabel.text + "?";
            StartCoroutine(Utilities.fadeInWindow(GameObject.Find("Panel - ConfirmLoad").GetComponent<UIPanel>(), menusFadeSpeed));
        }
    }

    /// <summary>
    /// Runs once the load prompt is confirmed and loads the slot stored by pickSlot.
    /// </summary>
    public void applyPickSlot()
    {
        //apply and make loading slot
        loadSlot(pickedSlot);
    }

    private int[] slotInfo = new int[0];

    public void backToSlotMenu(int i)
    {
        StartCoroutine(Utilities.fadeInWindow(GameObject.Find("Panel - Main").GetComponent<UIPanel>(), menusFadeSpeed));
        StartCoroutine(Utilities.fadeOutWindow(GameObject.Find("Panel - CreateSlot").GetComponent<UIPanel>(), menusFadeSpeed));
    }

    private void createSlot()
    {
        //make slot create idea
        if (Debugger.AllowDebug)
        {
            Debug.Log("Creating new slot...");
        }
        StartCoroutine(Utilities.fadeOutWindow(GameObject.Find("Panel - Main").GetComponent<UIPanel>(), menusFadeSpeed));
        StartCoroutine(Utilities.fadeOutWindow(GameObject.Find("Panel - ConfirmLoad").GetComponent<UIPanel>(), menusFadeSpeed));
        StartCoroutine(Utilities.fadeInWindow(GameObject.Find("Panel - CreateSlot").GetComponent<UIPanel>(), menusFadeSpeed));
    }

    /// <summary>
    /// Checks the two name inputs, then picks a free save slot and starts createDatablock, which
    /// reads the same input labels again to build the save.
    /// </summary>
    public void applycreateSlot(int i)
    {
        //get input values from labels
        UILabel slotNameLabel = GameObject.Find("TextInput_Name").GetComponentInChildren<UILabel>();
        UILabel sparkleNameLabel = GameObject.Find("TextInput_Sparkle").GetComponentInChildren<UILabel>();
        string name = slotNameLabel.text;
        string sparkleName = sparkleNameLabel.text;

        // The placeholder texts count as empty, so both names must be typed.
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(sparkleName) || name == "Your Name" || sparkleName == "Sparkle Name")
        {
            soundPlayer.instance.playSound(SparkleData.instance.data.errorSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
            if (Debugger.AllowDebug)
            {
                Debug.Log("Enter names!");
            }
            return;
        }

        // The free slot replaces whatever pickSlot stored for the pressed button.
        pickedSlot = saveGameManager.getFreeSlot();
        if (Debugger.AllowDebug)
        {
            Debug.Log("Free slot is " + pickedSlot);
        }

        //play SFX
        soundPlayer.instance.playSound(SparkleData.instance.data.clickSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
        //make this menu disapear
        StartCoroutine(Utilities.fadeOutWindow(GameObject.Find("Panel - CreateSlot").GetComponent<UIPanel>(), menusFadeSpeed));
        StartCoroutine(createDatablock());
    }

    /// <summary>
    /// Loads the player and in-game menu scenes after a slot is chosen. For a new slot it builds
    /// and saves a fresh block; for a loaded slot it restores dialogue state from the block
    /// loadSlot already read.
    /// </summary>
    IEnumerator createDatablock()
    {
        // A double confirmation therefore does not load the player scene twice.
        if (isLoading == true)
        {
            yield break;
        }

        StartCoroutine(screenFader.instance.blinkScreen(Color.white, 0.1f, 3f));  
        soundPlayer.instance.playSound(SparkleData.instance.data.createSlotSFX, soundPlayer.instance.defaultSettings, Vector3.zero);

        // Player and world stay paused through both loads; isGamePaused is left untouched.
        isPlayerPaused = true;
        isWorldPaused = true;
        isLoading = true;

        IsSceneLoading = true;
        AsyncOperation loading = Application.LoadLevelAdditiveAsync("03_playerInit");
        while (!loading.isDone)
        {
            yield return null;
        }
        IsSceneLoading = false;

        GameObject playerRoot = GameObject.Find("PLAYER");
        playerRoot.transform.parent = transform;

        //create slot
        if (!isGameLoaded)
        {

            // isGameLoaded is false unless loadSlot ran, so this branch builds a new save with
            // levels 0 and 1 unlocked, the player at the origin on layer 0 and empty persistent
            // data.
            string tmpSlotName = GameObject.Find("TextInput_Name").GetComponentInChildren<UILabel>().text;
            string tmpSparkleName = GameObject.Find("TextInput_Sparkle").GetComponentInChildren<UILabel>().text;
            Player tmpPlayer = GameObject.Find("PLAYER").transform.FindChild("Head").GetComponent<SparklePlayer>().player;
            var tmpPersData = "";
            List<int> unlockedLevels = new List<int>();
            unlockedLevels.Add(0);
            unlockedLevels.Add(1);

            currentGameBlock = new saveGameBlock(gameVersion, pickedSlot, tmpSlotName, tmpSparkleName, tmpPlayer, tmpPersData, new List<int>(), unlockedLevels, new List<int>(), Vector3.zero, 0);


            // The sparkle name is also written into the player's first name value.
            currentGameBlock.player.info.Name.value[0] = tmpSparkleName;
            if (Debugger.AllowDebug)
            {
                Debug.Log("Created slot named: " + currentGameBlock.slotName + " with sparkle named: " + currentGameBlock.sparkleName);
            }
            // The block takes the switch list from the game data and is written to disk right
            // away.
            currentGameBlock.currentBlockSwitches = SparkleData.instance.data.switches;
            saveGameManager.saveBlock(currentGameBlock);
        }
        else
        {
            // Dialogue variables are reverted to the database defaults before the saved state is
            // applied.
            PixelCrushers.DialogueSystem.PersistentDataManager.ApplySaveData(currentGameBlock.persistentData, PixelCrushers.DialogueSystem.DatabaseResetOptions.RevertToDefault);
        }

        //reset achivments if is empty

        if (currentGameBlock.currentBlockAchivements.Count == 0)
        {
            // A block that carries no achievements takes the list from the game data.
            currentGameBlock.currentBlockAchivements = SparkleData.instance.data.achivements;
        }

        // The slot menu is destroyed before the game menu scene is loaded.
        Destroy(GameObject.Find("SlotMenu"));

        IsSceneLoading = true;
        loading = Application.LoadLevelAdditiveAsync("04_gameMenu");
        while (!loading.isDone)
        {
            yield return null;
        }
        IsSceneLoading = false;

        //here start communicty manager and set ACHIVMENTS
        SparkleCommunityManager.instance.initializeAchivementsMenu();

        SparkleSettingsManager.instance.makeSettingsLive();
        SparkleSettingsManager.instance.checkApplyButton();

        UpdateToggleSwimSprite();

        isLoading = false;
    }

    /// <summary>
    /// Reads the save block from disk and marks the game as loaded, so createDatablock takes its
    /// restore branch instead of creating a new save.
    /// </summary>
    private void loadSlot(int slot)
    {
        string tmpSlot = "Slot_" + slot;
        isGameLoaded = true;
        if (Debugger.AllowDebug)
        {
            Debug.Log("Loading slot: " + tmpSlot);
        }
        StartCoroutine(Utilities.fadeOutWindow(GameObject.Find("Panel - Main").GetComponent<UIPanel>(), menusFadeSpeed));
        pickedSlot = slot;
        currentGameBlock = SparkleGame.saveGameManager.loadBlock(slot);
        // The block's slot number is set from the requested slot, whatever the file held.
        currentGameBlock.slot = slot;
        StartCoroutine(createDatablock());
        soundPlayer.instance.playSound(SparkleData.instance.data.clickSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
    }

    public void quitGame(int i)
    {
        if (Debugger.AllowDebug)
        {
            Debug.Log("AppQuit");
        }
        IsSceneLoading = true;
        Application.Quit();
    }

    /// <summary>
    /// Saves first, then loads the reset scene non-additively, which replaces the loaded scenes.
    /// </summary>
    public void quitToSlotMenu(int i)
    {
        SparkleGame.saveGameManager.saveCurrentGame();
        Application.LoadLevel("00_gameReset");
    }

    /// <summary>
    /// Deletes the active slot's save and restarts through the same reset scene.
    /// </summary>
    private void deleteCurrentSlot(int i)
    {
        SparkleGame.saveGameManager.deleteCurrentSlot();
        Application.LoadLevel("00_gameReset");
    }

    public bool isSparkleGameWorking = false;

    /// <summary>
    /// Called with a level index; the level must appear in the block's unlocked list, otherwise
    /// only the error sound plays.
    /// </summary>
    private void loadLevel(int i)
    {
        //first check if level is unlocked
        bool isUnlocked = false;
        foreach (int l in currentGameBlock.unlockedLevels)
        {
            if (l == i)
            {
                isUnlocked = true;
                break;
            }
        }

        if (isUnlocked)
        {
            // Level 0 is refused once the first switch's value reaches 2: the error sound plays
            // and the passed-level panel opens instead of the load prompt.
            if (i == 0) 
            {
                if (instance.currentGameBlock.currentBlockSwitches[0].intValue >= 2) {
                    soundPlayer.instance.playSound(SparkleData.instance.data.errorSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
                    StartCoroutine(Utilities.fadeInWindow(GameObject.Find("Panel - PassedLevel").GetComponent<UIPanel>(), 3f));
                    if (SparkleSettingsManager.instance.currentSettings.useController) {
                        UICamera.currentScheme = UICamera.ControlScheme.Controller;
                        UICamera.selectedObject = GameObject.Find("PassedLevelOKButton");
                    }
                    return;
                }
            }
            // Kept for confirmLevel, which runs when the prompt is accepted; the prompt shows the
            // level's first name value.
            levelToLoadIndex = i;
            StartCoroutine(Utilities.fadeInWindow(GameObject.Find("Panel - confirmLevel").GetComponent<UIPanel>(), menusFadeSpeed));
            GameObject.Find("Label_confirmLevel").GetComponent<UILabel>().text = "Load " + SparkleData.instance.data.levels[i].info.Name.value[0] + "?";
            // With a controller, selection moves to the confirm button so the prompt can be
            // answered without a pointer.
            if (SparkleSettingsManager.instance.currentSettings.useController) {
                UICamera.currentScheme = UICamera.ControlScheme.Controller;
                UICamera.selectedObject = GameObject.Find("Button - LoadLevelYes_n");
            }

        }
        else
        {
            soundPlayer.instance.playSound(SparkleData.instance.data.errorSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
        }
    }

    /// <summary>
    /// Starts the level switch for levelToLoadIndex; its argument is not used.
    /// </summary>
    public void confirmLevel(int i)
    {
        string name = SparkleData.instance.data.levels[levelToLoadIndex].sceneName;
        StartCoroutine(addSceneAsync(name, "SCENE"));
        soundPlayer.instance.playSound(SparkleData.instance.data.loadLevelSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
    }

    /// <summary>
    /// 1 confirms and loads levelToLoadIndex (confirmLevel ignores the 0 it is given);
    /// 0 closes the prompt and resumes.
    /// </summary>
    public void confirmChangeLevel(int i)
    {
        //1 yes, 0 = no
        if (i == 1)
        {
            confirmLevel(0);
        }
        else if (i == 0)
        {
            StartCoroutine(Utilities.fadeOutWindow(GameObject.Find("Panel - confirmChangeLevel").GetComponent<UIPanel>(), 5f));
            unpauseGame();
        }
    }

    /// <summary>
    /// Used by pause and unpause so a controller always lands on the world button.
    /// </summary>
    public void resetControllerMenuSelection()
    {
        UICamera.currentScheme = UICamera.ControlScheme.Controller;
        UICamera.selectedObject = GameObject.Find("Button - World_n");
    }

    /// <summary>
    /// Opens the pause menu: saves the game, shows the main panel, fades out the HUD, the
    /// change-level prompt and, during a competition, the competition panel, then sets all three
    /// pause flags.
    /// </summary>
    public void pauseGame()
    {
        if (togglePauseCooldown > 0 || PixelCrushers.DialogueSystem.DialogueManager.IsConversationActive) return;
        SparkleGame.saveGameManager.saveCurrentGame();
        soundPlayer.instance.playSound(SparkleData.instance.data.menuOpenSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
        togglePauseCooldown = baseTogglePauseCooldown;
        StartCoroutine(Utilities.fadeInWindow(GameObject.Find("Panel - Main").GetComponent<UIPanel>(), menusFadeSpeed));

        // The HUD panel is looked up once and kept; if none is found the HUD is left as it is.
        if (HUDPanel == null)
        {
            GameObject HUD = GameObject.Find("Panel - GUI");
            if (HUD)
            {
                HUDPanel = HUD.GetComponentInChildren<UIPanel>();
            }
        }

        //turn off GUI
        if(HUDPanel)
        StartCoroutine(Utilities.fadeOutWindow(HUDPanel, menusFadeSpeed));

        StartCoroutine(Utilities.fadeOutWindow(GameObject.Find("Panel - confirmChangeLevel").GetComponent<UIPanel>(), menusFadeSpeed));
        if (competitionManager.instance)
            StartCoroutine(Utilities.fadeOutWindow(GameObject.Find("Panel - competition").GetComponent<UIPanel>(), menusFadeSpeed));

        isGamePaused = true;
        isPlayerPaused = true;
        isWorldPaused = true;

        //check if controller is used
        if (SparkleSettingsManager.instance.currentSettings.useController)
        {
            resetControllerMenuSelection();
        }

        isInMenus = true;
    }

    /// <summary>
    /// Flips the player's auto-swim and updates the HUD sprite to match.
    /// </summary>
    public void toggleSwim() {
        SparkleController.currentPlayer.autoSwim = !SparkleController.currentPlayer.autoSwim;
        UpdateToggleSwimSprite();
    }

    public void UpdateToggleSwimSprite() {
        if (autoSwimSprite == null)
            autoSwimSprite = GameObject.Find("UISlicedSprite_AutoSwim").GetComponent<UISprite>();
        if (autoSwimSprite != null) {
            // Auto-swim on tints the sprite (158/255, 1, 51/255), about (0.62, 1, 0.2); off
            // restores white.
            if (SparkleController.currentPlayer.autoSwim)
                autoSwimSprite.color = new Color(1f / 255f * 158f, 1f, 1f / 255f * 51f);
            else
                autoSwimSprite.color = Color.white;
        }
    }


    UISprite autoSwimSprite;

    /// <summary>
    /// Closes the pause menu: fades out registered panels except the HUD and, during a competition,
    /// the competition panel, which are faded in instead, then clears all three pause flags.
    /// </summary>
    public void unpauseGame()
    {
        if (togglePauseCooldown > 0 || PixelCrushers.DialogueSystem.DialogueManager.IsConversationActive) return;

        isInMenus = false;

        if (SparkleSettingsManager.instance.currentSettings.useController)
        {
            resetControllerMenuSelection();
        }

        soundPlayer.instance.playSound(SparkleData.instance.data.menuCloseSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
        togglePauseCooldown = baseTogglePauseCooldown;

        GameObject currentScene = GameObject.Find("SCENE");

        // Without a level root named SCENE it stops here, after the sound and the cooldown: the
        // pause flags stay set and the panels stay as they are.
        if (currentScene == null)
            return;

        foreach(UIPanel p in panels)
        {
            if (competitionManager.instance && p.gameObject.name == "Panel - competition")
            {
                StartCoroutine(Utilities.fadeInWindow(p, menusFadeSpeed));
            }
            else if (p.gameObject.name != "Panel - GUI")
            {
                // The scale flag stored at the panel's index picks the scaling fade-out.
                if (!usePanelScale[panels.IndexOf(p)])
                {
                    StartCoroutine(Utilities.fadeOutWindow(p, menusFadeSpeed));
                }
                else
                {
                    StartCoroutine(Utilities.fadeOutWindow(p, menusFadeSpeed, true));
                }
            }
            else if (p.gameObject.name == "Panel - GUI")
            {
                StartCoroutine(Utilities.fadeInWindow(p, menusFadeSpeed));
            }
        }

        foreach (UI_IntParamButton b in paramButtons)
        {
            b.rollDirection = true;
        }

        // Shows or hides the gene-lab button for the current levels.
        checkLvlHUDButton();

        isPlayerPaused = false;
        isWorldPaused = false;
        isGamePaused = false;
    }

    /// <summary>
    /// Fades out every registered panel, HUD included, and sets each pause flag to the given value;
    /// addSceneAsync passes (false, true, true) while loading.
    /// </summary>
    public void hideMenuWithSelectivePause(bool gamePause, bool playerPause, bool worldPause)
    {
        foreach (UIPanel p in panels)
        {
            if (!usePanelScale[panels.IndexOf(p)])
            {
                StartCoroutine(Utilities.fadeOutWindow(p, menusFadeSpeed));
            }
            else
            {
                StartCoroutine(Utilities.fadeOutWindow(p, menusFadeSpeed, true));
            }
        }

        isGamePaused = gamePause;
        isPlayerPaused = playerPause;
        isWorldPaused = worldPause;
    }

    /// <summary>
    /// Shows the HUD's gene-lab button while the player has levels not yet spent on genes.
    /// </summary>
    public void checkLvlHUDButton()
    {
        // Kept once found, since GameObject.Find no longer finds the button while it is hidden.
        if (geneLabButton == null)
        {
            GameObject HUD = GameObject.Find("Panel - GUI");
            if (HUD)
            {
                Transform button = HUD.transform.Find("Button - GeneLab");
                if (button)
                {
                    geneLabButton = button.gameObject;
                }
            }
        }
        if (geneLabButton)
        {
            // Example: player level 5 with 4 used levels shows the button; 4 and 4 hides it.
            geneLabButton.SetActive(currentGameBlock.player.level > currentGameBlock.player.usedLevels);
        }
    }

    private GameObject geneLabButton;

    /// <summary>
    /// Switches between paused and running only when all three pause flags agree; a mixed state
    /// such as the (false, true, true) set during loading makes it do nothing. Dialogue and any
    /// player changing layer also block it.
    /// </summary>
    public void togglePause()
    {
        if (isDialogueInProgress)
        {
            return;
        }

        SparkleController[] allPlayers = FindObjectsOfType<SparkleController>();
        for (int i = 0; i < allPlayers.Length; i++)
        {
            if (allPlayers[i].ChangingLayer)
            {
                return;
            }

        }

        if (isPlayerPaused == true && isWorldPaused == true && isGamePaused == true)
        {
            unpauseGame();
            return;
        }
        if (isPlayerPaused == false && isWorldPaused == false && isGamePaused == false)
        {
            pauseGame();
            return;
        }
    }

    /// <summary>
    /// Like togglePause but can only pause: it acts only when all three flags are false.
    /// </summary>
    public void setPause()
    {
        if (isDialogueInProgress)
        {
            return;
        }

        SparkleController[] allPlayers = FindObjectsOfType<SparkleController>();
        for (int i = 0; i < allPlayers.Length; i++)
        {
            if (allPlayers[i].ChangingLayer)
            {
                return;
            }

        }

        if (isPlayerPaused == false && isWorldPaused == false && isGamePaused == false)
        {
            pauseGame();
            return;
        }
    }

    /// <summary>
    /// Marks a conversation as active and, after half a second, selects its continue button.
    /// </summary>
    public void OnConversationStart()
    {
        isDialogueInProgress = true;
        StartCoroutine(allowContinueButton());
    }

    public void OnConversationEnd()
    {
        isDialogueInProgress = false;
        isInMenus = false;
    }

    /// <summary>
    /// Waits half a second, then gives a controller the continue button as selection and marks the
    /// menus as active.
    /// </summary>
    IEnumerator allowContinueButton()
    {
        yield return new WaitForSeconds(0.5f);
        if (SparkleSettingsManager.instance.currentSettings.useController)
        {
            UICamera.currentScheme = UICamera.ControlScheme.Controller;
            UICamera.selectedObject = GameObject.Find("Continue Button");
        }
        isInMenus = true;
    }

    /// <summary>
    /// The first call loads level index 1 through confirmLevel and sets isSparkleGameWorking; later
    /// calls only unpause.
    /// </summary>
    public void startSZeroGame(int i)
    {
        if (!isSparkleGameWorking)
        {
            levelToLoadIndex = 1;
            confirmLevel(1);
            isSparkleGameWorking = true;
        }
        else
        {
            unpauseGame();
        }
    }

    /// <summary>
    /// True while an additive load is running and from a quit request on; static, so it can be read
    /// without the instance.
    /// </summary>
    public static bool IsSceneLoading = false;

}
