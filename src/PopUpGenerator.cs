/*
 * Fills a popup's message and buttons and stores an action code and parameter. When the popup is
 * closed, the code decides whether the app also opens a page or quits.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpGenerator : MonoBehaviour
{
    public Text message;
    public Button ok, closeNow;

    private int buttonAction;
    private string param;

    public void passData(string message, bool active, int buttonAction, string param) {
        this.message.text = message;
        if (active)
        {
            ok.interactable = active;
            closeNow.interactable = active;
        }
        else {
            ok.interactable = !active;
            closeNow.interactable = !active;

        }
        this.buttonAction = buttonAction;
        this.param = param;
    
    }


    public void closePopUp() {
        
        // Destroys the first object found with the PopUp tag, which need not be this one.
        Destroy(GameObject.FindWithTag("PopUp"));
        // GO_PAGE uses param as the URL to open before quitting. A code matching neither check
        // only closes the popup.
        if (buttonAction == Xploit.GO_PAGE) {
            Application.OpenURL(param);
            Application.Quit();

        }

        if (buttonAction == Xploit.ONLY_QUIT)
        {

            Application.Quit();
        }

    }

    public void closeApp() {
        Application.Quit();
    }
}
