/*
 * Builds and drives the game's menus: each Show method sets CurrentView, rebuilds a fresh
 * MenuParent backdrop through NewMenuParent, and spawns MenuButton objects at fixed positions.
 * Presses come back through MenuFunction as a type string; it either switches to another view or
 * calls into the Arc scenario, game, data and audio objects. CurrentView is shared state that
 * decides the backdrop layout in NewMenuParent and where Back leads. The save/load view adds a
 * selectable file list with scrolling and double-click loading, and a name field that Update fills
 * from keyboard input while InputFocus is set. ShowConfirmationWarning is a coroutine that waits
 * until a Yes or Cancel press sets UserInput.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public partial class MenuStructure : MonoBehaviour
{
    // Definir
    public GameObject MenuParent;
    /// <summary>
    /// Name of the view on screen. NewMenuParent uses it to size the backdrop, MenuFunction uses it
    /// to decide where Back goes, and the scroll buttons pass it back into ShowSaveLoad to rebuild
    /// the same view.
    /// </summary>
    public string CurrentView = "Main";
    /// <summary>
    /// The file or scenario button selected most recently. When another is picked, its colour is
    /// divided by 0.8 and it is then replaced; SaveFile also compares it with the pressed button to
    /// spot a second click on the same file.
    /// </summary>
    MenuButton CurrentButton;
    /// <summary>
    /// True while the save-name field takes keystrokes in Update. It is set only by clicking
    /// SaveInput and cleared by Enter or Return, by picking a file, by Save or Load, or by opening
    /// a save/load view.
    /// </summary>
    bool InputFocus = false;
    /// <summary>
    /// Text of the info panel in the save/load views. SaveFile writes the selected file's time and
    /// date here.
    /// </summary>
    GUIText SaveInfoDescription;
    /// <summary>
    /// Text of the save-name field, assigned only when the Save Game view is built. The if checks
    /// on it fail when it was never set or when its object has been destroyed.
    /// </summary>
    GUIText SaveLoadInput;
    /// <summary>
    /// Text object of the scenario description panel, assigned each time ShowScenarios runs.
    /// </summary>
    GUIText ScenDescription;
    /// <summary>
    /// Answer to ShowConfirmationWarning: 0 while waiting, 1 after Yes, 2 after Cancel.
    /// </summary>
    public int UserInput;
    /// <summary>
    /// Scroll offset of the save-file list in rows; it is zero or negative. ShowSaveLoad clamps it,
    /// so with 20 files it stays in [-5, 0].
    /// </summary>
    int FileScroll = 0;
    /// <summary>
    /// Time.time of the last single click on a save file. The double-click test compares against
    /// it.
    /// </summary>
    float ClickTime = 0;

    // Basic Menu Stuff
    public void CloseMenu()
    {
        // Falls back to "Main" so that the next NewMenuParent without a Show call uses the default
        // backdrop.
        CurrentView = "Main";
        if (MenuParent) Destroy(MenuParent);
    }

    /// <summary>
    /// Replaces the menu root with a new empty object plus a backdrop sprite, sized for
    /// CurrentView. Each Show method therefore sets CurrentView before it calls this. Views without
    /// a branch below (NewGame, Skirmish, Pause, Win, Lost, confirmations) keep the default 1.35 by
    /// 1.5 backdrop at y 2.1.
    /// </summary>
    public void NewMenuParent()
    {
        // Destroy if declared already
        if (MenuParent) Destroy(MenuParent);

        // Unity's Destroy takes effect at the end of the frame, so the old parent can still exist
        // for a short time next to this new one.
        MenuParent = new GameObject("MenuParent");

        // Menu background
        var MenuBack = new GameObject("MenuBack");
        MenuBack.AddComponent<SpriteRenderer>();

        MenuBack.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("Materials/Textures/UI/Menus/MenuBack", typeof(Sprite));
        MenuBack.GetComponent<SpriteRenderer>().sortingOrder = 0;

        // Layer 14 and sorting order 0 keep the backdrop on the same layer as the other menu
        // sprites and behind the scroll track, which uses order 1.
        MenuBack.layer = 14;
        MenuBack.transform.parent = MenuParent.transform;
        MenuBack.transform.localScale = new Vector3(1.35f, 1.5f, 1f);
        MenuBack.transform.localPosition = new Vector3(0f, 2.1f, 0);

        // Placement for menus
        if (CurrentView == "Scenarios")
        {
            // The scenarios backdrop is tall and shifted left, so it covers the scenario list at x
            // -1.4 and the description panel to the right.
            MenuBack.transform.localScale = new Vector3(3.35f, 4.7f, 1f);
            MenuBack.transform.localPosition = new Vector3(-1.35f, -0.18f, 0);
        }
        else if(CurrentView == "Save Game" || CurrentView == "Load Game")
        {
            // The save/load backdrop is wide enough for the file list, the scroll track and the
            // info panel.
            MenuBack.transform.localScale = new Vector3(5.5f, 4.75f, 1f);
            MenuBack.transform.localPosition = new Vector3(0f, 0.15f, 0);

            // ScrollBack
            var ScrollBack = new GameObject("ScrollBack");
            ScrollBack.AddComponent<SpriteRenderer>();

            ScrollBack.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("Materials/Textures/UI/White", typeof(Sprite));
            ScrollBack.GetComponent<SpriteRenderer>().color = new Color(0.45f,0.45f,0.45f,1f);
            ScrollBack.GetComponent<SpriteRenderer>().sortingOrder = 1;

            ScrollBack.layer = 14;
            ScrollBack.transform.parent = MenuParent.transform;
            // A grey track at x 0.75, the same column as the ScrollUP and ScrollDOWN buttons
            // placed in ShowSaveLoad.
            ScrollBack.transform.localScale = new Vector3(0.32f, 5.3f, 1f);
            ScrollBack.transform.localPosition = new Vector3(.75f, .3f, 0);
        }
        else if (CurrentView == "Options")
        {
            MenuBack.transform.localScale = new Vector3(1.85f, 1.5f, 1f);
        }
        else if (CurrentView == "Main")
        {
            // The banner is only added on the main view. It sits above the button column at y 3.8.
            var FKBanner = new GameObject("FKBanner");
            FKBanner.AddComponent<SpriteRenderer>();

            FKBanner.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("Materials/Textures/FKBanner", typeof(Sprite));
            FKBanner.GetComponent<SpriteRenderer>().sortingOrder = 0;

            FKBanner.layer = 14;
            FKBanner.transform.parent = MenuParent.transform;
            FKBanner.transform.localScale = new Vector3(1f, 1f, 1f);
            FKBanner.transform.localPosition = new Vector3(0f, 3.8f, 0);
        }
        
    }

    // Menu Types
    public void ShowMain()
    {
        // Each Show method follows the same pattern: set the view, rebuild the backdrop, then
        // create one GameObject per button. Each Init string here matches a case in MenuFunction.
        CurrentView = "Main";

        // Create Menu
        NewMenuParent();

        // Create New Game Button
        var NewGameButton = new GameObject("NewGameButton");
        NewGameButton.AddComponent<MenuButton>();
        // Buttons step down by 0.35 from y 2.8. The last button sits at 1.4, which leaves a gap
        // above it.
        NewGameButton.GetComponent<MenuButton>().Init("NewGame", new Vector2(0f, 2.8f));

        // Create Load Button
        var LoadButton = new GameObject("LoadButton");
        LoadButton.AddComponent<MenuButton>();
        LoadButton.GetComponent<MenuButton>().Init("Load Game", new Vector2(0f, 2.45f));

        // Create Options Button
        var OptionsButton = new GameObject("OptionsButton");
        OptionsButton.AddComponent<MenuButton>();
        OptionsButton.GetComponent<MenuButton>().Init("Options", new Vector2(0f, 2.1f));

        // Create Exit Button
        var ExitButton = new GameObject("ExitButton");
        ExitButton.AddComponent<MenuButton>();
        ExitButton.GetComponent<MenuButton>().Init("Exit", new Vector2(0f, 1.4f));
    }

    public void ShowNewGame()
    {
        // NewGame only leads on to the Scenarios and Skirmish pickers. Back from here returns to
        // Main.
        CurrentView = "NewGame";

        // Create Menu
        NewMenuParent();

        // Create Scenario Button
        var ScenariosButton = new GameObject("ScenariosButton");
        ScenariosButton.AddComponent<MenuButton>();
        ScenariosButton.GetComponent<MenuButton>().Init("Scenarios", new Vector2(0f, 2.8f));
        // Create Skirmish Button
        var SkirmishButton = new GameObject("SkirmishButton");
        SkirmishButton.AddComponent<MenuButton>();
        SkirmishButton.GetComponent<MenuButton>().Init("Skirmish", new Vector2(0f, 2.45f));

        // Create Back Button
        var BackButton = new GameObject("BackButton");
        BackButton.AddComponent<MenuButton>();
        BackButton.GetComponent<MenuButton>().Init("Back", new Vector2(0f, 1.4f));
    }

    public void ShowScenarios()
    {
        CurrentView = "Scenarios";

        // Create Menu
        NewMenuParent();

        // Create Play Button
        var PlayButton = new GameObject("PlayButton");
        PlayButton.AddComponent<MenuButton>();
        PlayButton.GetComponent<MenuButton>().Init("Play", new Vector2(-0.21f, -2.8f));

        // Create Back Button
        var BackButton = new GameObject("BackButton");
        BackButton.AddComponent<MenuButton>();
        BackButton.GetComponent<MenuButton>().Init("Back", new Vector2(-2.52f, -2.8f));

        // Create Description
        var ScenarioInfo = new GameObject("ScenarioInfo");
        ScenarioInfo.AddComponent<MenuButton>();
        ScenarioInfo.GetComponent<MenuButton>().Init("Info", new Vector2(2.1f, -0.182f));
        ScenarioInfo.GetComponent<MenuButton>().InitDestcription(new Vector2(2.00f, 9.35f));
        // Keeps the description text so later scenario selections can change what the panel shows.
        ScenDescription = ScenarioInfo.GetComponent<MenuButton>().TextObj.GetComponent<GUIText>();

        // Create Scenario Buttons
        for (var i = 1; i < Arc.ScenarioStructure.ScenarioCount; i++)
        {
            // Create Button
            var ScenarioButton = new GameObject("ScenarioButton");
            ScenarioButton.AddComponent<MenuButton>();
            // Scenario index 0 gets no button, because Skirmish selects it. Scenario i sits at y
            // 2.8 - i * 0.35, so scenario 1 is at 2.45 and scenario 3 is at 1.75.
            ScenarioButton.GetComponent<MenuButton>().Init("Scenario", new Vector2(-1.4f, 2.8f - i * 0.35f));
            ScenarioButton.GetComponent<MenuButton>().InitScenrio(i);
        }
    }

    public void ShowSkirmish()
    {
        // The four difficulty buttons start a skirmish right away. Only Peaceful also changes the
        // enemy flags in ScenarioStructure.
        CurrentView = "Skirmish";

        // Create Menu
        NewMenuParent();

        // Create Peaceful Button
        var PeacefulButton = new GameObject("PeacefulButton");
        PeacefulButton.AddComponent<MenuButton>();
        PeacefulButton.GetComponent<MenuButton>().Init("Peaceful", new Vector2(0f, 2.8f));

        // Create Easy Button
        var EasyButton = new GameObject("EasyButton");
        EasyButton.AddComponent<MenuButton>();
        EasyButton.GetComponent<MenuButton>().Init("Easy", new Vector2(0f, 2.45f));

        // Create Normal Button
        var NormalButton = new GameObject("NormalButton");
        NormalButton.AddComponent<MenuButton>();
        NormalButton.GetComponent<MenuButton>().Init("Normal", new Vector2(0f, 2.1f));

        // Create Hard Button
        var HardButton = new GameObject("HardButton");
        HardButton.AddComponent<MenuButton>();
        HardButton.GetComponent<MenuButton>().Init("Hard", new Vector2(0f, 1.75f));

        // Create Back Button
        var BackButton = new GameObject("BackButton");
        BackButton.AddComponent<MenuButton>();
        BackButton.GetComponent<MenuButton>().Init("Back", new Vector2(0f, 1.4f));
    }

    public void ShowOptions()
    {
        // Every setting is a row with a centre label and "<" and ">" buttons at x ±0.95 on the
        // same y.
        CurrentView = "Options";
        
        // Create Menu
        NewMenuParent();

        // Create Back
        var BackButton = new GameObject("BackButton");
        BackButton.AddComponent<MenuButton>();
        BackButton.GetComponent<MenuButton>().Init("Back", new Vector2(0f, 1.4f));

        // Create Options
        // Resolution
        var ResolutionButton = new GameObject("ResolutionButton");
        ResolutionButton.AddComponent<MenuButton>();
        ResolutionButton.GetComponent<MenuButton>().Init("Resolution", new Vector2(0f, 2.8f));
        // The centre button is made into a label and is the target that its arrow buttons are tied
        // to.
        ResolutionButton.GetComponent<MenuButton>().InitLabel();

        var ResolutionUPButton = new GameObject("ResolutionUPButton");
        ResolutionUPButton.AddComponent<MenuButton>();
        ResolutionUPButton.GetComponent<MenuButton>().Init("ResolutionUP", new Vector2(.95f, 2.8f));
        // InitOption gets the label button. MenuFunction later passes the pressing button's
        // OptionParent to ChangeOption along with +1 or -1.
        ResolutionUPButton.GetComponent<MenuButton>().InitOption(">", ResolutionButton.GetComponent<MenuButton>());

        var ResolutionDOWNButton = new GameObject("ResolutionDOWNButton");
        ResolutionDOWNButton.AddComponent<MenuButton>();
        ResolutionDOWNButton.GetComponent<MenuButton>().Init("ResolutionDOWN", new Vector2(-.95f, 2.8f));
        ResolutionDOWNButton.GetComponent<MenuButton>().InitOption("<", ResolutionButton.GetComponent<MenuButton>());

        // Fullscreen
        var FullscreenButton = new GameObject("FullscreenButton");
        FullscreenButton.AddComponent<MenuButton>();
        FullscreenButton.GetComponent<MenuButton>().Init("Fullscreen", new Vector2(0f, 2.45f));
        FullscreenButton.GetComponent<MenuButton>().InitLabel();

        var FullscreenUP = new GameObject("FullscreenUPButton");
        FullscreenUP.AddComponent<MenuButton>();
        FullscreenUP.GetComponent<MenuButton>().Init("FullscreenUP", new Vector2(.95f, 2.45f));
        FullscreenUP.GetComponent<MenuButton>().InitOption(">", FullscreenButton.GetComponent<MenuButton>());

        var FullscreenDOWNButton = new GameObject("FullscreenDOWNButton");
        FullscreenDOWNButton.AddComponent<MenuButton>();
        FullscreenDOWNButton.GetComponent<MenuButton>().Init("FullscreenDOWN", new Vector2(-.95f, 2.45f));
        FullscreenDOWNButton.GetComponent<MenuButton>().InitOption("<", FullscreenButton.GetComponent<MenuButton>());

        // Sound
        var SoundButton = new GameObject("SoundButton");
        SoundButton.AddComponent<MenuButton>();
        SoundButton.GetComponent<MenuButton>().Init("Sound", new Vector2(0f, 2.1f));
        SoundButton.GetComponent<MenuButton>().InitLabel();

        var SoundUPButton = new GameObject("SoundUPButton");
        SoundUPButton.AddComponent<MenuButton>();
        SoundUPButton.GetComponent<MenuButton>().Init("SoundUP", new Vector2(.95f, 2.1f));
        SoundUPButton.GetComponent<MenuButton>().InitOption(">", SoundButton.GetComponent<MenuButton>());

        var SoundDOWNButton = new GameObject("SoundDOWNButton");
        SoundDOWNButton.AddComponent<MenuButton>();
        SoundDOWNButton.GetComponent<MenuButton>().Init("SoundDOWN", new Vector2(-.95f, 2.1f));
        SoundDOWNButton.GetComponent<MenuButton>().InitOption("<", SoundButton.GetComponent<MenuButton>());

        // Music
        var MusicButton = new GameObject("MusicButton");
        MusicButton.AddComponent<MenuButton>();
        MusicButton.GetComponent<MenuButton>().Init("Music", new Vector2(0f, 1.75f));
        MusicButton.GetComponent<MenuButton>().InitLabel();

        var MusicUPButton = new GameObject("MusicUPButton");
        MusicUPButton.AddComponent<MenuButton>();
        MusicUPButton.GetComponent<MenuButton>().Init("MusicUP", new Vector2(.95f, 1.75f));
        MusicUPButton.GetComponent<MenuButton>().InitOption(">", MusicButton.GetComponent<MenuButton>());

        var MusicDOWNButton = new GameObject("MusicDOWNButton");
        MusicDOWNButton.AddComponent<MenuButton>();
        MusicDOWNButton.GetComponent<MenuButton>().Init("MusicDOWN", new Vector2(-.95f, 1.75f));
        MusicDOWNButton.GetComponent<MenuButton>().InitOption("<", MusicButton.GetComponent<MenuButton>());
    }

    /// <summary>
    /// Pause closes the in-game UI first, so only the menu is on screen. Its Save and Load buttons
    /// open the save/load view, whose Back returns here while the game stays paused.
    /// </summary>
    public void ShowPause()
    {
        // Disable up UI
        Arc.UICommand.CloseGameUI();

        CurrentView = "Pause";

        // Create Menu
        NewMenuParent();

        // Create Resume Button
        var ResumeButton = new GameObject("ResumeButton");
        ResumeButton.AddComponent<MenuButton>();
        ResumeButton.GetComponent<MenuButton>().Init("Resume", new Vector2(0f, 2.8f));

        // Create Save Game Button
        var SaveButton = new GameObject("SaveButton");
        SaveButton.AddComponent<MenuButton>();
        SaveButton.GetComponent<MenuButton>().Init("Save Game", new Vector2(0f, 2.45f));

        // Create Load Game Button
        var LoadButton = new GameObject("LoadButton");
        LoadButton.AddComponent<MenuButton>();
        LoadButton.GetComponent<MenuButton>().Init("Load Game", new Vector2(0f, 2.1f));

        // Create Return Button
        var ReturnButton = new GameObject("ReturnButton");
        ReturnButton.AddComponent<MenuButton>();
        ReturnButton.GetComponent<MenuButton>().Init("Main Menu", new Vector2(0f, 1.4f));
    }

    /// <summary>
    /// Builds the Save Game view or the Load Game view, depending on SentType. Both views share the
    /// info panel, Delete, Back, the scroll buttons and the file list. Only Save gets the name
    /// field, and each view gets its own confirm button. MenuFunction calls it again after each
    /// scroll step, so it reloads and re-clamps the file list every time.
    /// </summary>
    public void ShowSaveLoad(string SentType)
    {
        CurrentView = SentType;
        // A new view's name field takes no keys until it is clicked.
        InputFocus = false;

        // Create Menu
        NewMenuParent();

        // Save / Load Description
        var SaveInfo = new GameObject("SaveInfo");
        SaveInfo.AddComponent<MenuButton>();
        // The info panel is filled only when a file is picked, in the SaveFile case.
        SaveInfo.GetComponent<MenuButton>().Init("Info",new Vector2(2.13f, .30f));
        SaveInfo.GetComponent<MenuButton>().InitDestcription(new Vector2(1.8f,8.3f));
        SaveInfoDescription = SaveInfo.GetComponent<MenuButton>().TextObj.GetComponent<GUIText>();

        if (SentType == "Save Game")
        {
            // Create Save Name
            var SaveInput = new GameObject("SaveInput");
            SaveInput.AddComponent<MenuButton>();
            SaveInput.GetComponent<MenuButton>().Init("SaveInput", new Vector2(-1.4f, 3.388f));
            SaveInput.GetComponent<MenuButton>().InitInput();
            // SaveLoadInput is refreshed only here, so in the Load view it still points at
            // whatever the last Save view set.
            SaveLoadInput = SaveInput.GetComponent<MenuButton>().TextObj.GetComponent<GUIText>();

            // Create Save Button
            var SaveButton = new GameObject("SaveButton");
            SaveButton.AddComponent<MenuButton>();
            // Save and Load take the same slot at the bottom left, because only one of them exists
            // in a view.
            SaveButton.GetComponent<MenuButton>().Init("Save", new Vector2(-2.52f, -2.52f));
        }
        else
        {
            // Create Load Button
            var LoadButton = new GameObject("LoadButton");
            LoadButton.AddComponent<MenuButton>();
            LoadButton.GetComponent<MenuButton>().Init("Load", new Vector2(-2.52f, -2.52f));
        }

        // Create Delete Button
        var DeleteButton = new GameObject("DeleteButton");
        DeleteButton.AddComponent<MenuButton>();
        DeleteButton.GetComponent<MenuButton>().Init("Delete", new Vector2(-0.95f, -2.52f));

        // Create Back Button
        var BackButton = new GameObject("BackButton");
        BackButton.AddComponent<MenuButton>();
        BackButton.GetComponent<MenuButton>().Init("Back", new Vector2(2.52f, -2.52f));

        // ScrollUP Button
        var ScrollUPButton = new GameObject("ScrollUPButton");
        ScrollUPButton.AddComponent<MenuButton>();
        // The scroll buttons sit at the top and bottom of the track. Each press moves FileScroll
        // by one and rebuilds the view.
        ScrollUPButton.GetComponent<MenuButton>().Init("ScrollUP", new Vector2(.75f, 2.8f));
        // ScrollDOWN Button
        var ScrollDOWNButton = new GameObject("ScrollDOWNButton");
        ScrollDOWNButton.AddComponent<MenuButton>();
        ScrollDOWNButton.GetComponent<MenuButton>().Init("ScrollDOWN", new Vector2(.75f, -2.2f));

        // Temp counter
        var FilesCount = 0;

        // Get the save files
        Arc.DataCommand.LoadSaveFiles();
        
        // Count the files
        foreach (var f in Arc.DataCommand.SaveFiles) { FilesCount++; }

        // Clamp ScrollAmount
        FileScroll = Mathf.Clamp(FileScroll, Mathf.Min(-FilesCount + 15, 0), 0);

        // Reset temp couner
        FilesCount = 0;
        
        // The list holds 15 visible rows, 0 to 14. The clamp above keeps the last file on row 14
        // at most. With 10 or fewer files the lower bound is 0, so the list cannot scroll.
        foreach (var i in Arc.DataCommand.SaveFiles)
        {
            // Create Button
            var SaveFile = new GameObject("SaveFileButton");
            SaveFile.AddComponent<MenuButton>();
            // The row is the file index plus the scroll offset. With FileScroll -5, file 5 lands
            // on row 0 at y 2.8, and file 19 lands on row 14 at y 2.8 - 14 * 0.35 = -2.1.
            SaveFile.GetComponent<MenuButton>().Init("SaveFile", new Vector2(-1.4f, 2.8f - (FilesCount + FileScroll) * 0.35f));
            // Passes the file name with its last eight characters dropped, plus the creation time
            // as a string. The SaveFile case later splits that time string on a space.
            SaveFile.GetComponent<MenuButton>().InitFile(Path.GetFileName(i.ToString()).Substring(0, Path.GetFileName(i.ToString()).Length - 8), File.GetCreationTime(i.ToString()).ToString());

            // Disable button off screen
            if (FilesCount + FileScroll < 0) SaveFile.SetActive(false);
            else if (FilesCount + FileScroll > 14) SaveFile.SetActive(false);

            // Rows that are out of view are still created, only inactive, so the index keeps
            // counting every file.
            FilesCount++;
        }
    }

    /// <summary>
    /// Shows the victory screen. Next Mission is offered only when a higher scenario index exists,
    /// and Resume fills the row left free otherwise.
    /// </summary>
    public void ShowWin()
    {
        // Disable up UI
        Arc.UICommand.CloseGameUI();
        CurrentView = "Win";

        // Create Menu
        NewMenuParent();

        // Create You Won Label
        var WonButton = new GameObject("WonButton");
        WonButton.AddComponent<MenuButton>();
        WonButton.GetComponent<MenuButton>().Init("You won!", new Vector2(0f, 2.8f));
        WonButton.GetComponent<MenuButton>().InitLabel();

        // Object
        var ResumeButton = new GameObject("ResumeButton");
        // Resume is created before the branch, and its Init is deferred so its y can depend on
        // whether Next Mission takes 2.45.
        ResumeButton.AddComponent<MenuButton>();


        // Create Continue
        if (Arc.ScenarioStructure.ScenarioSelected + 1 < Arc.ScenarioStructure.ScenarioCount)
        {
            var ContinueButton = new GameObject("ContinueButton");
            ContinueButton.AddComponent<MenuButton>();
            // "Next Mission" goes through the same MenuFunction case as "Next".
            ContinueButton.GetComponent<MenuButton>().Init("Next Mission", new Vector2(0f, 2.45f));

            // Move Resume Down
            ResumeButton.GetComponent<MenuButton>().Init("Resume", new Vector2(0f, 2.10f));
        }
        else
        {
            // Move Resume up
            ResumeButton.GetComponent<MenuButton>().Init("Resume", new Vector2(0f, 2.45f));
        }

        // Create Return Button
        var ReturnButton = new GameObject("ReturnButton");
        ReturnButton.AddComponent<MenuButton>();
        ReturnButton.GetComponent<MenuButton>().Init("Main Menu", new Vector2(0f, 1.4f));

        // Victory music!
        if (!Arc.ScenarioStructure.ScenarioContinued) Arc.AudioCommand.PlayUI("Game", "Victory");


    }

    /// <summary>
    /// The defeat screen always offers Restart and Main Menu. It adds Next at 2.10 only when a
    /// later scenario exists, and it plays the defeat sound on every call.
    /// </summary>
    public void ShowLoss()
    {
        // Disable up UI
        Arc.UICommand.CloseGameUI();
        CurrentView = "Lost";

        // Create Menu
        NewMenuParent();

        // Create You Lost Label
        var LostButton = new GameObject("LostButton");
        LostButton.AddComponent<MenuButton>();
        LostButton.GetComponent<MenuButton>().Init("Defeated", new Vector2(0f, 2.8f));
        LostButton.GetComponent<MenuButton>().InitLabel();

        // Create Restart Button
        var RestartButton = new GameObject("RestartButton");
        RestartButton.AddComponent<MenuButton>();
        RestartButton.GetComponent<MenuButton>().Init("Restart", new Vector2(0f, 2.45f));

        // Create Continue
        if (Arc.ScenarioStructure.ScenarioSelected + 1 < Arc.ScenarioStructure.ScenarioCount)
        {
            var ContinueButton = new GameObject("ContinueButton");
            ContinueButton.AddComponent<MenuButton>();
            // Unlike the win screen, no row moves up when Next is absent, so 2.10 stays empty.
            ContinueButton.GetComponent<MenuButton>().Init("Next", new Vector2(0f, 2.10f));
        }

        // Create Return Button
        var ReturnButton = new GameObject("ReturnButton");
        ReturnButton.AddComponent<MenuButton>();
        ReturnButton.GetComponent<MenuButton>().Init("Main Menu", new Vector2(0f, 1.4f));

        // Defeat music!
        Arc.AudioCommand.PlayUI("Game", "Defeat");

    }

    /// <summary>
    /// A coroutine that shows SentMessage with Yes and Cancel, then yields each frame until
    /// UserInput is non-zero. The caller should run it through StartCoroutine, wait for it to
    /// finish, and read UserInput (1 for Yes, 2 for Cancel).
    /// </summary>
    public IEnumerator ShowConfirmationWarning(string SentView, string SentMessage)
    {
        // SentView becomes CurrentView, so the caller picks which view Back and NewMenuParent
        // treat this as.
        CurrentView = SentView;
        NewMenuParent();

        // Create message label
        var SureButton = new GameObject("SureButton");
        SureButton.AddComponent<MenuButton>();
        SureButton.GetComponent<MenuButton>().Init(SentMessage, new Vector2(0f, 2.8f));
        SureButton.GetComponent<MenuButton>().InitLabel();

        // Create "Yes" button
        var YesButton = new GameObject("YesButton");
        YesButton.AddComponent<MenuButton>();
        YesButton.GetComponent<MenuButton>().Init("Yes", new Vector2(0f, 1.75f));

        // Create Cancel Button
        var CancelButton = new GameObject("CancelButton");
        CancelButton.AddComponent<MenuButton>();
        CancelButton.GetComponent<MenuButton>().Init("Cancel", new Vector2(0f, 1.4f));

        // Await user input
        UserInput = 0;
        
        // Pause Here
        while (UserInput == 0) yield return null;
    }

    // Define functions
    public void MenuFunction(string SentType, MenuButton SentButton)
    {
        // Central handler for every button press. SentType is the button's type string, and
        // SentButton is the button itself; SentButton is used by the file, scenario, option and
        // input cases.
        switch (SentType)
        {
            case "Back":
                // Back depends on the current view. In views with no case here, such as Main or
                // Pause, it does nothing.
                switch (CurrentView)
                {
                    case "NewGame": ShowMain(); break;
                    case "Scenarios":
                        Arc.ScenarioStructure.Reset();
                        ShowNewGame();
                        break;
                    case "Skirmish":
                        Arc.ScenarioStructure.Reset();
                        ShowNewGame();
                        break;
                    // Leaving Options is the point where preferences are written. Changes made
                    // with the arrows are saved only on Back.
                    case "Options": Arc.DataCommand.SavePrefs(); ShowMain(); break;
                    // Back from a save/load view returns to Pause when a game is paused in the
                    // background, and to Main otherwise.
                    case "Save Game": if (Arc.GameCommand.Paused) ShowPause(); else ShowMain(); break;
                    case "Load Game": if (Arc.GameCommand.Paused) ShowPause(); else ShowMain(); break;
                    default: break;
                }
                break;
            case "NewGame": ShowNewGame(); break;
            // Skirmish uses scenario 0. Backing out of its view resets that selection through
            // ScenarioStructure.Reset.
            case "Skirmish": Arc.ScenarioStructure.SelectScenario(0); ShowSkirmish(); break;
            case "Scenarios":ShowScenarios(); break;
            // Play starts the Skirmish game state with whichever scenario the last Scenario press
            // selected.
            case "Play": Arc.GameCommand.ChangeState(GameState.Skirmish); break;
            case "Peaceful":
                // Peaceful sets difficulty 0 and turns off both enemy flags. Easy, Normal and Hard
                // set only the difficulty and leave those flags unchanged.
                Arc.GameCommand.Difficulty = 0;
                Arc.ScenarioStructure.DestroyEnemy = false;
                Arc.ScenarioStructure.SpawnEnemy = false;
                Arc.GameCommand.ChangeState(GameState.Skirmish);
                break;
            case "Easy": Arc.GameCommand.Difficulty = 1; Arc.GameCommand.ChangeState(GameState.Skirmish); break;
            case "Normal": Arc.GameCommand.Difficulty = 2; Arc.GameCommand.ChangeState(GameState.Skirmish); break;
            case "Hard": Arc.GameCommand.Difficulty = 3; Arc.GameCommand.ChangeState(GameState.Skirmish); break;
            case "Options": ShowOptions(); break;
            case "Exit":Application.Quit(); break;
            case "Resume":
                // Only the win screen's Resume sets ScenarioContinued, so play goes on with no second
                // win; the pause menu's Resume only unpauses.
                if (CurrentView == "Win") Arc.ScenarioStructure.ScenarioContinued = true;
                Arc.GameCommand.PauseGame(false);
                break;
            // Returns to the main menu by changing the game state rather than by calling ShowMain
            // directly.
            case "Main Menu": Arc.GameCommand.ChangeState(GameState.MainMenu); break;
                
            // Save Load type stuff
            case "Load Game": ShowSaveLoad(SentType); break;
            case "Save Game": ShowSaveLoad(SentType); break;
            case "SaveFile":
                // The focus state and the same-button test are captured before CurrentButton and
                // InputFocus change, because the code below needs their old values.
                bool WasFocused = InputFocus, SameFile = CurrentButton == SentButton; InputFocus = false;
                // Dividing by 0.8 brightens the previously selected button before the new one is
                // pressed. On the first pick CurrentButton is unset, and this step is skipped.
                if (CurrentButton) CurrentButton.SprRend.material.color = CurrentButton.SprRend.material.color / 0.8f; CurrentButton = SentButton; CurrentButton.ButtonPress();
                // The picked file becomes the target for Save, Load and Delete.
                Arc.DataCommand.CurrentSave = CurrentButton.SaveFile;
                // Picking a file un-highlights the name field if it was focused and copies the
                // file's name into it. Save then writes over the selected file unless the text is
                // edited again.
                if (SaveLoadInput) { if (WasFocused) SaveLoadInput.transform.parent.GetComponent<MenuButton>().SprRend.material.color = SaveLoadInput.transform.parent.GetComponent<MenuButton>().SprRend.material.color / 0.8f; SaveLoadInput.text = CurrentButton.SaveFile; }
                // SaveDate is split on spaces: the first part is shown as the date and the second
                // as the time. Any further parts are ignored.
                if (SaveInfoDescription) { var Split = CurrentButton.SaveDate.Split(" "[0]); SaveInfoDescription.text = "Time Saved:\n" + Split[1] + "\n\nDate Saved:\n" + Split[0]; }

                // Just in case they double click, load them in
                if (SameFile && Time.time - ClickTime < 0.25f)
                {
                    // A second click on the same file within 0.25 s of the last one loads that
                    // save at once. The state change comes first, then the menu is closed and the
                    // game unpaused, and only then is the file loaded.
                    Arc.GameCommand.ChangeState(GameState.Skirmish);
                    CloseMenu();
                    Arc.GameCommand.PauseGame(false);
                    Arc.DataCommand.LoadFromFile(Arc.DataCommand.CurrentSave);
                }
                // Click here and the delta T is min, reset
                else
                {
                    // A slower click, or one on another file, only starts the timer, so the next
                    // click on this file within 0.25 s triggers the load.
                    ClickTime = Time.time;
                }

                break;
            case "Save":
                // Clicking Save ends editing and brightens the field, then saves to CurrentSave.
                // CurrentSave holds either the typed name or the picked file.
                if (InputFocus) { InputFocus = false; SaveLoadInput.transform.parent.GetComponent<MenuButton>().SprRend.material.color = SaveLoadInput.transform.parent.GetComponent<MenuButton>().SprRend.material.color / 0.8f; }
                // Saving runs as a coroutine, so it can finish over later frames while the view
                // stays open.
                StartCoroutine(Arc.DataCommand.SaveToFile(Arc.DataCommand.CurrentSave));
                break;
            case "Load":
                if (InputFocus) { InputFocus = false; SaveLoadInput.transform.parent.GetComponent<MenuButton>().SprRend.material.color = SaveLoadInput.transform.parent.GetComponent<MenuButton>().SprRend.material.color / 0.8f; }
                // Loading uses the same order as the double-click path: change state, close the
                // menu, unpause, then load CurrentSave.
                Arc.GameCommand.ChangeState(GameState.Skirmish);
                CloseMenu();
                Arc.GameCommand.PauseGame(false);
                Arc.DataCommand.LoadFromFile(Arc.DataCommand.CurrentSave);
                break;
            // Deletes whatever CurrentSave names; this may be a picked file or a typed name.
            case "Delete": StartCoroutine(Arc.DataCommand.DeleteFile(Arc.DataCommand.CurrentSave)); break;
            // The first click on the field clears its text and starts input. Clicks while it
            // already has focus are ignored, so the text is kept.
            case "SaveInput": if (!InputFocus) { SaveLoadInput.text = string.Empty; SentButton.ButtonPress(); InputFocus = true; } break;

            // Start a mission
            case "Scenario":
                // Same highlight handover as for save files: the old button is brightened, then
                // the new one is pressed and remembered.
                if (CurrentButton) CurrentButton.SprRend.material.color = CurrentButton.SprRend.material.color / 0.8f; CurrentButton = SentButton; CurrentButton.ButtonPress();
                // The button's Scenario index, set by InitScenrio in ShowScenarios, selects the
                // scenario that Play will start.
                Arc.ScenarioStructure.SelectScenario(CurrentButton.Scenario);
                ChangeDescription(Arc.ScenarioStructure.ScenarioDescription);
                break;

            // Restart enters the Skirmish state again without changing the selected scenario.
            case "Restart":Arc.GameCommand.ChangeState(GameState.Skirmish); break;
            case "Next":
            case "Next Mission":
                // The index is read before the state change, so it is kept whatever that change
                // does to the selection.
                int I = Arc.ScenarioStructure.ScenarioSelected;
                Arc.GameCommand.ChangeState(GameState.MainMenu);
                // Index 0 is skirmish and is never moved past. For a scenario, with for example 5
                // scenarios and scenario 2 done, scenario 3 is selected.
                if (I + 1 < Arc.ScenarioStructure.ScenarioCount && I != 0)
                {
                    // The selection and description come after ShowScenarios, because it assigns
                    // ScenDescription for the new view. If the condition fails, the player is left
                    // at the main menu.
                    ShowScenarios();
                    Arc.ScenarioStructure.SelectScenario(I+1);
                    ChangeDescription(Arc.ScenarioStructure.ScenarioDescription);
                }
                break;

            // Options
            case "ResolutionUP":Arc.DataCommand.ChangeOption("Resolution", 1, SentButton.OptionParent); break;
            // Each arrow sends its setting name with +1 for ">" or -1 for "<". The data object
            // applies the step and updates the linked label.
            case "ResolutionDOWN": Arc.DataCommand.ChangeOption("Resolution", -1, SentButton.OptionParent); break;
            case "FullscreenUP": Arc.DataCommand.ChangeOption("Fullscreen", 1, SentButton.OptionParent); break;
            case "FullscreenDOWN": Arc.DataCommand.ChangeOption("Fullscreen", -1, SentButton.OptionParent); break;
            case "SoundUP": Arc.DataCommand.ChangeOption("Sound", 1, SentButton.OptionParent); break;
            case "SoundDOWN": Arc.DataCommand.ChangeOption("Sound", -1, SentButton.OptionParent); break;
            case "MusicUP": Arc.DataCommand.ChangeOption("Music", 1, SentButton.OptionParent); break;
            case "MusicDOWN": Arc.DataCommand.ChangeOption("Music", -1, SentButton.OptionParent); break;
            // These two values end the wait loop in ShowConfirmationWarning.
            case "Yes": UserInput = 1; break;
            case "Cancel": UserInput = 2; break;
            // ScrollUP raises the offset toward 0 and ScrollDOWN lowers it. ShowSaveLoad clamps
            // the value and rebuilds the list either way.
            case "ScrollUP": FileScroll++; ShowSaveLoad(CurrentView); break;
            case "ScrollDOWN": FileScroll--; ShowSaveLoad(CurrentView); break;

            default: break;
        }
    }

    /// <summary>
    /// Handles typing into the save-name field each frame, while it has focus and its text object
    /// still exists.
    /// </summary>
    public void Update()
    {
        if (InputFocus && SaveLoadInput)
        {
            // CurrentSave takes the text as it stands before this frame's keys are applied, so it
            // matches the typed text from the next frame on.
            Arc.DataCommand.CurrentSave = SaveLoadInput.text;
            foreach (char c in Input.inputString)
            {
                // Backspace removes the last character. On empty text it does nothing.
                if (c == "\b"[0])
                {
                    if (SaveLoadInput.text.Length != 0)
                        SaveLoadInput.text = SaveLoadInput.text.Substring(0, SaveLoadInput.text.Length - 1);
                }
                else if (c == "\n"[0] || c == "\r"[0])
                {
                    // Enter or Return ends editing and brightens the field's button again; later
                    // keys in the same frame are still added to the text.
                    InputFocus = false;
                    SaveLoadInput.transform.parent.GetComponent<MenuButton>().SprRend.material.color = SaveLoadInput.transform.parent.GetComponent<MenuButton>().SprRend.material.color / 0.8f;
                }
                else
                {
                    // Every other character from Input.inputString is appended as typed.
                    SaveLoadInput.text += c;
                }
            }
        }
    }
}
