using UnityEngine;
using System;

// MenuItem class
// Attach this script to "dummy" objects that will be used as interactable elements in the menu.
// Give this script special functions on Menu creation to make the Menu navigation more simple.

[System.Serializable]
public class MenuButton : MonoBehaviour
{

    // Is this Button on "stand-by", for lack of a better word? We'll need some booleans for data types, etc...
    // This is kinda just going to be used a flag a thing for later on, unless we need it elsewhere...
    string MenuType;

    // Object that should hold TextMesh as part of MenuItem; is basically everything in the UI...
    public GameObject TextObj;

    // SpriteRenderer component of MenuItem, due to being initiated...
    public SpriteRenderer SprRend;

    // Checks for special Menu items being on...
    bool IsInput;
    bool IsSave;
    bool IsScenario;
    bool IsDescription;
    bool IsOption;
    bool IsLabel;

    // Some parent information
    public MenuButton OptionParent;

    // Save variables
    public string SaveFile;
    public string SaveDate;

    // Scenario Variables
    public string ScenarioName;
    public int Scenario;

    // Initial MenuButton button
    public virtual void Init(string SentType, Vector2 SentPos)
    {

        // The type of MenuItem its "to be"...
        MenuType = SentType;

        // Reinitialize
        gameObject.layer = 14;
        // Parenting under the menu root keeps each button with its menu.
        gameObject.transform.parent = Arc.MenusCommand.MenuStructure.MenuParent.transform;

        // Apply sprite
        SprRend = (SpriteRenderer)gameObject.AddComponent(typeof(SpriteRenderer));
        SprRend.sprite = (Sprite)Resources.Load("Materials/Textures/UI/Menus/ButtonBack", typeof(Sprite));
        SprRend.sortingOrder = 1;

        // Just so its easier to organize, these menu options are squares rather than rectangles sometimes, lets shape it a bit more...
        gameObject.transform.localScale = new Vector2(1.2f, 0.5f);

        // Snap position to SentPos...
        gameObject.transform.position = SentPos;

        // And applied a 2D boxcollider for Sprite. Resizing should be handled at the Menu, post initialization.
        gameObject.AddComponent(typeof(BoxCollider2D));

        // Instantiate TextObj, apply a UI prefab on UI/TextUI
        TextObj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/TextUI", typeof(GameObject)));
        // The type string is the default caption. The scroll variants and the later Init calls
        // replace it.
        TextObj.GetComponent<GUIText>().text = SentType;
        TextObj.GetComponent<GUIText>().color = new Color(0.55f, 0.5f, 0.43f);
        TextObj.GetComponent<GUIText>().fontSize = Arc.UICommand.GlobalFontSize;
        TextObj.GetComponent<GUIText>().anchor = TextAnchor.MiddleCenter;
        TextObj.GetComponent<GUIText>().alignment = TextAlignment.Center;
        TextObj.transform.parent = gameObject.transform;

        // Just for certain menu items, make text smaller.
        if (SentType == "Resolution" || SentType == "Fullscreen" || SentType == "Sound" || SentType == "Music")
            TextObj.GetComponent<GUIText>().fontSize = (int)(Arc.UICommand.GlobalFontSize / 16f * 13f);
        if (SentType == "ScrollUP")
        {
            // A sorting order of 2 draws the scroll arrows above ordinary buttons, which use 1.
            SprRend.sortingOrder = 2;
            gameObject.transform.localScale = new Vector2(0.25f, 0.5f); 
            TextObj.GetComponent<GUIText>().text = "▲";
        }
        else if (SentType == "ScrollDOWN")
        {
            SprRend.sortingOrder = 2;
            gameObject.transform.localScale = new Vector2(0.25f, 0.5f);
            TextObj.GetComponent<GUIText>().text = "▼";
            TextObj.GetComponent<GUIText>().anchor = TextAnchor.LowerCenter;
        }

        // Position the text on the sprite (thus buttonpress as well)...
        PositionText();
    }
    // -----

    // Initial save button
    public virtual void InitFile(string SentSaveFile, string SentSaveDate)
    {
        // Ah yeah, what this thing is; it makes use of the old technique of eliminating useless switch cases when a function is handling two things of the same type...
        IsSave = true;

        // Pretty self explanatory...
        SaveFile = SentSaveFile;
        // Init must have run first, because TextObj and SprRend are created there.
        SaveDate = SentSaveDate;

        // For savegame names it should be more organized, because we need to displace for an input button and scenario name...
        TextObj.GetComponent<GUIText>().text = SaveFile;
        TextObj.GetComponent<GUIText>().anchor = TextAnchor.MiddleLeft;
        TextObj.GetComponent<GUIText>().alignment = TextAlignment.Left;
        // The scale is widened before PositionText because the caption's offset depends on the
        // sprite bounds.
        gameObject.transform.localScale = new Vector2(3f, 0.5f);

        // Position text on sprite...
        PositionText();
    }
    // -----

    // Input button
    public virtual void InitInput()
    {
        // Another boolean, this time for additional versions of text and sprite display...
        IsInput = true;

        // Standard text edits, position, anchor to corner...
        TextObj.GetComponent<GUIText>().text = "Enter Save Name";
        TextObj.GetComponent<GUIText>().anchor = TextAnchor.MiddleLeft;
        TextObj.GetComponent<GUIText>().alignment = TextAlignment.Left;
        // We've a tint that helps define inputfield...
        TextObj.GetComponent<GUIText>().color = TextObj.GetComponent<GUIText>().color * 0.75f;
        // Sprite changed to a much thinner line with whiteish color to help define the input field
        SprRend.sprite = (Sprite)Resources.Load("Materials/Textures/UI/White", typeof(Sprite));
        SprRend.color = SprRend.color * 0.8f;
        // The thin, wide field is given its scale here so that PositionText measures the new
        // bounds.
        gameObject.transform.localScale = new Vector2(3.85f, 0.35f);

        // Position text on sprite...
        PositionText();
    }
    // -----

    // ScenarioInit, very similar as above, except for scenario info
    public virtual void InitScenrio(int SentScenario)
    {
        IsScenario = true;
        Scenario = SentScenario;

        // SelectScenario changes shared scenario state, so the name is read before Reset puts that
        // state back.
        Arc.ScenarioStructure.SelectScenario(Scenario); // Don't forget to reset after...
        ScenarioName = Arc.ScenarioStructure.ScenarioName;
        Arc.ScenarioStructure.Reset();


        // Standard text edits, position, anchor to corner...
        TextObj.GetComponent<GUIText>().text = ScenarioName;
        TextObj.GetComponent<GUIText>().anchor = TextAnchor.MiddleLeft;
        TextObj.GetComponent<GUIText>().alignment = TextAlignment.Left;
        gameObject.transform.localScale = new Vector2(3f, 0.5f);

        // Position text on sprite...
        PositionText();
    }

    // DescriptionInit, very similar as above, except for description info
    public virtual void InitDestcription(Vector2 SentScale)
    {
        IsDescription = true;

        // Standard text edits, position, anchor to corner...
        TextObj.GetComponent<GUIText>().text = string.Empty;
        // A 12/16 ratio, so a global size of 16 gives 12.
        TextObj.GetComponent<GUIText>().fontSize = (int)(Arc.UICommand.GlobalFontSize / 16f * 12f);
        TextObj.GetComponent<GUIText>().lineSpacing = 1.25f;
        TextObj.GetComponent<GUIText>().anchor = TextAnchor.UpperLeft;
        TextObj.GetComponent<GUIText>().alignment = TextAlignment.Left;
        gameObject.transform.localScale = SentScale;

        // Position text on sprite...
        PositionText();
    }

    public virtual void InitLabel()
    {

        IsLabel = true;
        // Multiplying a Color scales alpha as well, so alpha is set back to 1 afterwards. Only the
        // RGB channels end up dimmed to 75%.
        SprRend.color = SprRend.color * 0.75f;
        Color SprColor = SprRend.color;
        SprColor.a = 1f;
        SprRend.color = SprColor;
        TextObj.GetComponent<GUIText>().color = TextObj.GetComponent<GUIText>().color * 0.75f;
        Color TextColor = TextObj.GetComponent<GUIText>().color;
        TextColor.a = 1f;
        TextObj.GetComponent<GUIText>().color = TextColor;
    }

    // OptionInit, an arrow beside an option label; the label is kept so the arrow can change its value
    public virtual void InitOption(string SentText, MenuButton SentParent)
    {
        IsOption = true;
        OptionParent = SentParent;

        // The arrow's caption replaces the type string...
        TextObj.GetComponent<GUIText>().text = SentText;

        // Position text on sprite...
        PositionText();
    }

    // PositionText into the Sprite, will work with all kinds of positions provided globals are handle after
    public virtual void PositionText()
    {
        // Save, input and scenario captions start 0.25 world units inside the sprite's left edge.
        // Descriptions start 0.15 in from the left and 0.25 down from the top. Other captions sit
        // at the centre. The edges come from the renderer bounds, so the scale must be set before
        // this runs.
        if (IsSave == true || IsInput == true || IsScenario == true)
            TextObj.transform.position = Arc.UICommand.UICam.WorldToScreenPoint(new Vector3(gameObject.transform.position.x - gameObject.GetComponent<SpriteRenderer>().bounds.extents.x + 0.25f, gameObject.transform.position.y, 0f));
        else if (IsDescription == true)
            TextObj.transform.position = Arc.UICommand.UICam.WorldToScreenPoint(new Vector3(gameObject.transform.position.x - gameObject.GetComponent<SpriteRenderer>().bounds.extents.x + 0.15f, gameObject.transform.position.y + gameObject.GetComponent<SpriteRenderer>().bounds.extents.y - 0.25f, 0f));
        else
            TextObj.transform.position = Arc.UICommand.UICam.WorldToScreenPoint(new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 0f));

        // GUIText reads its position in viewport units (0 to 1), not pixels, so the screen point
        // is divided by the screen size. For example, x = 960 on a 1920-pixel-wide screen becomes
        // 0.5.
        Vector3 TextPos = TextObj.transform.position;
        TextPos.x = TextPos.x / Screen.width;
        TextObj.transform.position = TextPos;
        TextPos = TextObj.transform.position;
        TextPos.y = TextPos.y / Screen.height;
        TextObj.transform.position = TextPos;
    }

    // ButtonPress
    public virtual void ButtonPress()
    {
        // Labels give no sound, tint or action when pressed.
        if (IsLabel == false)
        {
            Arc.AudioCommand.PlayUI("Button", "Press");
            SprRend.material.color = SprRend.material.color * 0.8f;
        }           
    }
    // -----

    // ButtonRelease
    // This is where menu navigation happens...
    public virtual void ButtonRelease(bool OnButton)
    {        
        if (IsLabel == false)
        {
            Arc.AudioCommand.PlayUI("Button", "Release");
            // Dividing by 0.8 undoes the darkening from ButtonPress, taking 1.0 to 0.8 and back to
            // 1.0. Press and release are expected to come in pairs.
            SprRend.material.color = SprRend.material.color / 0.8f;

            // Releasing off the button still plays the sound and restores the tint, but the menu
            // action runs only when the release is over the button.
            if (OnButton == true)
                Arc.MenusCommand.MenuStructure.MenuFunction(MenuType, this);
        }
    }
    // -----
}
