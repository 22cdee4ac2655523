/*
 * Sets the Text component on this object to onText or offText according to the bool passed in.
 * ExecuteInEditMode also runs Awake in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ToggleTextChanger : MonoBehaviour
{
    private Text thisText;
    public string onText;
    public string offText;

    void Awake()
    {
        thisText = this.gameObject.GetComponent<Text>();
    }

    public void ToggleText(bool isToggledOn)
    {
        thisText.text = isToggledOn ? onText : offText;
    }
}
