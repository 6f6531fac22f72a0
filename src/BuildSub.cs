/*
 * A clickable button inside a build window. Init gives it a grey window sprite, a child icon
 * loaded by the sub's name, a collider on layer 10 tagged "Window", and costs for the two troop
 * names. SubPress plays a sound. SubRelease plays a sound and passes the name to the owning
 * BuildWindow, which carries out the action, so Init must run first.
 */
using UnityEngine;

[System.Serializable]
public class BuildSub : MonoBehaviour
{
    public string SubName;

    SpriteRenderer SubRenderer;

    public int[] BuildCosts;

    GameObject SubIcon;

    BuildWindow BuildWindow;

    virtual public void Init(string SentName, BuildWindow SentWindow)
    {
        //Sets reference variables to sent parents
        SubName = SentName;
        BuildWindow = SentWindow;

        //Sets the window image
        SubRenderer = gameObject.AddComponent<SpriteRenderer>();
        SubRenderer.sortingOrder = 2;
        SubRenderer.sprite = (Sprite)Resources.Load("Materials/Textures/UI/BuildWindow", typeof(Sprite));
        SubRenderer.color = new Color(0.4f, 0.4f, 0.4f, 1f);

        //Creates a sub-icon above self
        SubIcon = new GameObject("SubIcon");
        SubIcon.layer = 10;
        SubIcon.tag = "Window";
        SubIcon.AddComponent<SpriteRenderer>();
        SubIcon.GetComponent<SpriteRenderer>().sortingOrder = 3;
        SubIcon.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("Materials/Textures/UI/BuildBar/BuildSubIcons/" + this.SubName, typeof(Sprite));
        SubIcon.GetComponent<SpriteRenderer>().color = Color.white;

        SubIcon.transform.localScale = new Vector3(0.65f, 0.65f, 1);
        // The icon is offset from the centre by extents.x, half the background's rendered width.
        // Because the parent's scale is set later at 0.8, this offset and the icon's size shrink
        // with it.
        SubIcon.transform.position = transform.position + new Vector3(SubRenderer.bounds.extents.x, 0, 0);
        SubIcon.transform.parent = transform;

        gameObject.name = SentName + " Sub";

        gameObject.layer = 10;
        gameObject.tag = "Window";
        gameObject.AddComponent<BoxCollider2D>();

        transform.localScale = new Vector3(0.8f, 0.8f, 1);
        // Any other name, such as "Dismantle", leaves BuildCosts as it was.
        if (SubName == "Build Troop")
            BuildCosts = new int[] { 0, 5, 1 };
        else if (SubName == "Build Archer")
            BuildCosts = new int[] { 2, 8, 0 };
    }

    public virtual void SubPress()
    {
        Arc.AudioCommand.PlayUI("Sub", "Press");
    }
    public virtual void SubRelease()
    {
        Arc.AudioCommand.PlayUI("Sub", "Release");
        BuildWindow.RunAction(SubName);
    }
}
