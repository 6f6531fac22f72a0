/*
 * Holds the game's mode, pause flag and elapsed play time, and switches modes by tearing down and
 * rebuilding the map, UI bars, menus and music through the shared Arc references. Mode switches go
 * through ChangeState, which clears the pause before anything else.
 */
using UnityEngine;

[System.Serializable]
public class GameCommand : MonoBehaviour {
    public float GameTime;
    public int Difficulty;
    public bool Paused;
    public GameState CurrentState;

    public GameCommand() {
        CurrentState = GameState.MainMenu;
    }

    /// <summary>
    /// Goes through ChangeState so the main-menu setup actually runs, unlike the constructor, which
    /// only sets the field.
    /// </summary>
    public virtual void Init() {
        ChangeState(GameState.MainMenu);
    }

    public virtual void Reset() {
        GameTime = 0;
    }

    public virtual void Update() {
        if (CurrentState == GameState.Skirmish && !Paused) {
            // Counts only while the game runs, so a pause does not bring the next attack sooner.
            GameTime += Time.deltaTime;
        }
    }

    public virtual void ChangeState(GameState SentState) {
        // PauseGame runs before CurrentState is overwritten, so it tests the state being left:
        // leaving the main menu changes nothing, while leaving a skirmish unpauses, unlocks the
        // camera and closes the pause menu.
        PauseGame(false);

        CurrentState = SentState;
        switch (SentState) {
            case GameState.MainMenu:
                // The map is destroyed and rebuilt here, so the main menu shows a freshly
                // generated map rather than the previous one.
                Arc.MapGen.DestroyMap();
                Arc.UICommand.DestroyBars();
                Arc.ScenarioStructure.SelectScenario(0);
                Arc.MapGen.NewMap();
                Arc.MenusCommand.MenuStructure.ShowMain();
                Arc.AudioCommand.PlayMusic("Menu");
                StopAllCoroutines();
                break;
            case GameState.Skirmish:
                StopAllCoroutines();
                if (CurrentState == GameState.Skirmish) {
                    Arc.MapGen.DestroyMap();
                    Arc.UICommand.DestroyBars();
                } 
                Arc.MenusCommand.MenuStructure.CloseMenu();
                Arc.MapGen.NewMap();
                Arc.UICommand.CreateBars();
                Arc.AudioCommand.PlayMusic("Ambient");
                break;
        }
    }

    public virtual void PauseGame(bool SetState) {
        // In the main menu the call is ignored, so Paused and the camera locks keep whatever
        // values they had.
        if (CurrentState != GameState.MainMenu) {
            Paused = SetState;
            if (Paused) {
                Arc.CameraControl.MouseLocked = true;
                Arc.CameraControl.KeyboardLocked = true;
                Arc.MenusCommand.MenuStructure.ShowPause();
            }
            else {
                Arc.CameraControl.MouseLocked = false;
                Arc.CameraControl.KeyboardLocked = false;
                Arc.MenusCommand.MenuStructure.CloseMenu();
            }
        }
    }
}

[System.Serializable]
public enum GameState {
    MainMenu,
    Skirmish,
}
