/*
 * A per-building popup. Init stores the building and its action names. OpenWindow builds a parent
 * under the UI camera, a background stretched by the action count and one BuildSub per action,
 * then moves it on screen. Each sub's release calls RunAction, which refunds and removes the
 * building or spends resources to add a troop. CloseWindow destroys the parent and every sub under
 * it.
 */
using UnityEngine;

[System.Serializable]
public class BuildWindow : MonoBehaviour
{
    GameObject BWindow;
    GameObject BackBorder;

    FKBuild Building;
    string[] AvailableActions;

    virtual public void Init(FKBuild SentBuild, string[] SentActions)
    {
        //Set ref vars
        Building = SentBuild;
        AvailableActions = SentActions;
    }

    virtual public void OpenWindow()
    {
        //Create parent obj
        BWindow = new GameObject(Building.FKType + "Window");
        BWindow.layer = 10;
        BWindow.tag = "Window";
        BWindow.transform.parent = Arc.UICommand.UICam.transform;

        //Create wondow background
        BackBorder = new GameObject(Building.FKType + "BackBorder");
        BackBorder.layer = 10;
        BackBorder.AddComponent<SpriteRenderer>();
        BackBorder.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("Materials/Textures/UI/BuildWindow", typeof(Sprite));
        BackBorder.GetComponent<SpriteRenderer>().color = new Color(160f / 255f, 165f / 255f, 170f / 255f, 1);
        BackBorder.GetComponent<SpriteRenderer>().sortingOrder = 1;
        BackBorder.AddComponent<BoxCollider2D>();

        //Scale depending on number of actions available
        BackBorder.transform.localScale = new Vector3(AvailableActions.Length, 1, 1);
        BackBorder.transform.parent = BWindow.transform;
        
        CreateSubs();
        SetPos();
    }

    virtual public void CloseWindow()
    {
        Destroy(BWindow);
    }

    virtual public void CreateSubs()
    {
        for (int i = 0; i < AvailableActions.Length; i++)
        {
            GameObject CurrentSub = new GameObject();
            CurrentSub.transform.position = BWindow.transform.position;
            CurrentSub.transform.parent = BWindow.transform;
            // The x position is background width / 10 plus 0.8 per index, matching the 0.8 scale
            // BuildSub gives itself. For 3 actions this gives 0.3, 1.1 and 1.9.
            CurrentSub.transform.localPosition = new Vector3((BackBorder.transform.localScale.x / 10) + i * 0.8f, 0, 0);

            CurrentSub.AddComponent<BuildSub>();
            CurrentSub.GetComponent<BuildSub>().Init(AvailableActions[i], this);
        }
    }

    /// <summary>
    /// Takes a point offset from this object by 5.5 times the window scale, projects it to screen
    /// through the main camera, and clamps it to the middle 80% of the screen. On a 1920-wide
    /// screen, x is held between 192 and 1728. The result is then mapped back to world space
    /// through the UI camera.
    /// </summary>
    virtual public void SetPos() //Makes sure the window is always on screen
    {
        // A window that was never opened or was destroyed tests false, so nothing moves.
        if (BWindow)
        {
            Vector3 ScreenPos = Arc.CameraControl.MainCam.WorldToScreenPoint(transform.position + new Vector3(BWindow.transform.localScale.x * 5.5f, BWindow.transform.localScale.y * 5.5f, 1));
            BWindow.transform.position = Arc.UICommand.UICam.ScreenToWorldPoint(
                new Vector3(Mathf.Clamp(ScreenPos.x, Screen.width * 0.1f, Screen.width * 0.9f),
                            Mathf.Clamp(ScreenPos.y, Screen.height * 0.1f, Screen.height * 0.9f),
                            ScreenPos.z));
        }
    }

    //Button Functions
    virtual public void RunAction(string SentAction)
    {
        switch (SentAction)
        {
            case "Dismantle":
                // Each resource refunds 75% of the building's cost, rounded. A cost of 5 gives
                // 3.75, which becomes 4.
                Arc.DataCommand.AddResource(0, (int)Mathf.Round(Building.BuildCosts[0] * 0.75f));
                Arc.DataCommand.AddResource(1, (int)Mathf.Round(Building.BuildCosts[1] * 0.75f));
                Arc.DataCommand.AddResource(2, (int)Mathf.Round(Building.BuildCosts[2] * 0.75f));

                Arc.BuildCommand.Remove(Building.BuildIndex);
                // Runs after removal, so no sub is left pointing at the dismantled building.
                CloseWindow();
                break;

            case "Build Troop":
                    // The first three values match the BuildCosts that BuildSub sets for this
                    // name, so keep them in step.
                    if (Arc.BuildCommand.CheckCosts(new int[] { 0, 5, 1 , 0 }, true))
                        Arc.TroopCommand.Add("Troop", Building);
                break;

            case "Build Archer":
                if (Arc.BuildCommand.CheckCosts(new int[] { 2, 8, 0, 0 }, true))
                    Arc.TroopCommand.Add("Archer", Building);
                break;
        }
    }
}
