/*
 * Sizes the app window at startup and drives the FTDI bit mode through ParallelCom from three mode
 * buttons. Each mode handler continues only if setMode returns true. It then writes to the
 * console, re-enables all three buttons and disables the one just used. The console is a single
 * Text that each message replaces. On quit it asks ParallelCom to close the port.
 */
using FTD2XX_NET;
using UnityEngine;
using UnityEngine.UI;




public class MainWindow : MonoBehaviour
{

    public ParallelCom conexionParallelCom;
    public Button asyncBitBang;
    public Button resetMode;
    public Button syncBitbang;

    public GameObject popUpPrefab;
    public Transform popUpParent;

    //Console
    public Text consoleApplication;

    /// <summary>
    /// A screen wider than 2000 and taller than 1400 gets a 560x790 window. Anything else, such as
    /// 2560x1440 or 1920x1080, gets 360x640. All of these are windowed.
    /// </summary>
    void Awake()
    {
        if (Screen.currentResolution.width > 2000)
        {
            if (Screen.currentResolution.height > 1400)
            {
                Screen.SetResolution(560, 790, false);
            }
            else
            {
                Screen.SetResolution(360, 640, false);
            }
        }
        else
        {
            Screen.SetResolution(360, 640, false);

        }

    }

    public void closeApp()
    {
        Application.Quit();
    }
    private void OnApplicationQuit()
    {
        
        // closeParallelPort overwrites this text with its own message whenever the device is open.
        setMessage(">Closing port...\r\n...\r\n...\r\n...\r\n...", Color.white);
        conexionParallelCom.closeParallelPort();
        


    }

    /// <summary>
    /// All three buttons are re-enabled before the pressed one is disabled, so only the active mode
    /// stays unclickable; a mode that fails to set leaves the buttons and setMode's error as they are.
    /// </summary>
    public void asynchronousBitBangModeButton() {
        if (!conexionParallelCom.setMode(FTDI.FT_BIT_MODES.FT_BIT_MODE_ASYNC_BITBANG))
        {
            return;
        }
        setMessage("Reseting... \r\n>Asynchronous Bit Bang MODE Complete...\r\n>device ready...\r\n>--No error", Color.white);
        redAndActiveButtons();
        asyncBitBang.interactable = false;



    }

    /// <summary>
    /// Follows the same order as the asynchronous handler: mode first, then the message, then the
    /// button states.
    /// </summary>
    public void synchronousBitBangModebutton() {
        if (!conexionParallelCom.setMode(FTDI.FT_BIT_MODES.FT_BIT_MODE_SYNC_BITBANG))
        {
            return;
        }
        setMessage("Reseting... \r\n>Synchronous Bit Bang MODE Complete...\r\n>device ready...\r\n>--No Error", Color.white);
        redAndActiveButtons();
        syncBitbang.interactable = false;


    }

    public void resetModeButton()
    {
        if (!conexionParallelCom.setMode(FTDI.FT_BIT_MODES.FT_BIT_MODE_RESET))
        {
            return;
        }
        setMessage("Reset MODE Complete...", Color.white);
        redAndActiveButtons();
        resetMode.interactable = false;

    }

    /// <summary>
    /// Only enables the buttons. Each caller disables its own button right after, so the order of
    /// these two steps matters.
    /// </summary>
    public void redAndActiveButtons()
    {
        asyncBitBang.interactable = true;
        resetMode.interactable = true;
        syncBitbang.interactable = true;
    
    }

    /// <summary>
    /// setMessage adds its own '&gt;', so the message appears after two of them.
    /// </summary>
    public void writeOnConsole(string message)
    {
        setMessage("> " + message, Color.white);      
    }

    /// <summary>
    /// Replaces the whole console text and colours all of it. Every shown caller passes white.
    /// </summary>
    public void setMessage(string myMessage, Color messageColor)
    {

        consoleApplication.color = messageColor;
        consoleApplication.text = ">" + myMessage;
    }








    // Update is called once per frame
    void Update()
    {
        
    }
}
