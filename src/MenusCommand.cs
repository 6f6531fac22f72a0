/*
 * Turns left mouse clicks seen through the UI camera into press and release calls on MenuButton
 * components, remembering the pressed button between frames.
 */
using UnityEngine;

[System.Serializable]
public class MenusCommand : MonoBehaviour {
    public MenuStructure MenuStructure;
    private MenuButton SelectedButton;

    public virtual void Awake() {
        MenuStructure = gameObject.AddComponent<MenuStructure>();
    }

    public virtual void Update() {
        if (Arc.UICommand.UICam) {
            // Casts from a point one unit in front of the UI camera, up to 2 units forward,
            // against the masked layer only.
            Vector3 MousePosition = ((Camera)Arc.UICommand.UICam.GetComponent(typeof(Camera))).ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1));
            RaycastHit2D Ray = Physics2D.Raycast(MousePosition, Arc.UICommand.UICam.transform.forward, 2, 1 << 14);
            if (Ray) {
                if (Input.GetMouseButtonDown(0)) {
                    SelectedButton = Ray.collider.GetComponent<MenuButton>();
                    SelectedButton.ButtonPress();
                }
                else if (Input.GetMouseButtonUp(0) && SelectedButton) {
                    SelectedButton.ButtonRelease(true);
                    SelectedButton = null;
                }
            }
            else if (Input.GetMouseButtonUp(0) && SelectedButton) {
                SelectedButton.ButtonRelease(false);
                SelectedButton = null;
            }
        }
    }
}
