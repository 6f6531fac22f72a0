using UnityEngine;

public partial class MenuStructure : MonoBehaviour
{
    // Shows the selected scenario's description in the box that ShowScenarios keeps
    public void ChangeDescription(string SentDescription)
    {
        ScenDescription.text = SentDescription;
    }
}
