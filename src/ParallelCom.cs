using FTD2XX_NET;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ParallelCom : MonoBehaviour
{

    public FTDI myFtdiDevice = new FTDI();  //Create a new instance of the FTDI device class  
    public InputField inputConsole;
    public MainWindow mainWindow;
    public uint ftdiDeviceCount = 0;
    public FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;
    //PopUp Manager
    public GameObject popUpPrefab;
    public GameObject blocker;
    public GameObject loader;
    public Transform popUpParent;
    string messageCaught;
    //Manager MainWindow
    public MainWindow conexionMainWindow;
    //Xploit 
    public Xploit conexionXploit;

    private bool buttonInteractable = true;


    public void Start()
    {
        // Waits two seconds behind the loader before checking access.
        StartCoroutine(initEver(2));
    }

    IEnumerator initEver(float sec)
    {
        yield return new WaitForSeconds(sec);
        loader.SetActive(false);
        // The device is touched only once access is granted; otherwise the blocker covers the UI.
        if (conexionXploit.accessGranted())
        {
            initFTDI();
            print("initiating");
        }
        else
        {

            blocker.SetActive(true);
        }


    }

    public void initFTDI() {
        // Determine the number of FTDI devices connected to the machine
        ftStatus = myFtdiDevice.GetNumberOfDevices(ref ftdiDeviceCount);

        // Check status
        if (ftStatus == FTDI.FT_STATUS.FT_OK)
        {
            print("Number of FTDI devices: " + ftdiDeviceCount.ToString());
            print(""); // Add an empty line to the text box
        }
        else
        {
            print("Failed to get number of devices. Make sure the device is connected");
        }

        if (ftdiDeviceCount == 0)
        {
            print("Failed to get number of devices. Make sure the device is connected");

        }

        // Allocate storage for device info list
        FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[ftdiDeviceCount];

        // Populate our device list
        ftStatus = myFtdiDevice.GetDeviceList(ftdiDeviceList);

        if (ftStatus == FTDI.FT_STATUS.FT_OK)
        {
            for (uint i = 0; i < ftdiDeviceCount; i++)
            {
                print("Device Index: " + i.ToString());
                // Flags, ID and location ID are printed in hex.
                print("Flags: " + string.Format("{0:x}", ftdiDeviceList[i].Flags));
                print("Type: " + ftdiDeviceList[i].Type.ToString());
                messageCaught = "Device Type: " + ftdiDeviceList[i].Type.ToString();
                print("ID: " + string.Format("{0:x}", ftdiDeviceList[i].ID));
                print("Location ID: " + string.Format("{0:x}", ftdiDeviceList[i].LocId));                
                print("Serial Number: " + ftdiDeviceList[i].SerialNumber);
                print("Description: " + ftdiDeviceList[i].Description);
                print("_________________________________________________________");
                // Each device overwrites the console, so only the last listed serial stays shown.
                conexionMainWindow.setMessage(">Status Port: OK...\r\nPort opened successfully\r\nSerial: "+ ftdiDeviceList[i].SerialNumber, Color.white);
            }

            // Replaces the per-device type text. Each later step that fails overwrites it in turn,
            // so the pop-up shows the last failure.
            messageCaught = "Port opened successfully in Mode Asynchronous Bit Bang. \r\n \r\nYou can close this app or press \"Ok\" to Advance configurations.";
            buttonInteractable = true;
        }

        try
        {
            // Opens the first listed device by its serial number. An exception is only printed,
            // and ftStatus keeps the device-list result.
            ftStatus = myFtdiDevice.OpenBySerialNumber(ftdiDeviceList[0].SerialNumber);
        }
        catch (System.Exception ex)
        {
            print(ex);            
        }
        
            
        // The setup steps below run regardless of earlier results; only messageCaught records a
        // failure.
        if (ftStatus != FTDI.FT_STATUS.FT_OK)
        {
            messageCaught = "Failed to open device. Please try again";

        }



        // Set up device data parameters
        // Set Baud rate to 9600
        ftStatus = myFtdiDevice.SetBaudRate(9600);

        if (ftStatus != FTDI.FT_STATUS.FT_OK)
        {
            messageCaught = "This device is not running at the proper speed.";

        }
        // Set data characteristics - Data bits, Stop bits, Parity
        ftStatus = myFtdiDevice.SetDataCharacteristics(FTDI.FT_DATA_BITS.FT_BITS_8, FTDI.FT_STOP_BITS.FT_STOP_BITS_1, FTDI.FT_PARITY.FT_PARITY_NONE);

        if (ftStatus != FTDI.FT_STATUS.FT_OK)
        {
            messageCaught = "Something went wrong while writting information.";

        }
        // Set flow control - set RTS/CTS flow control


        ftStatus = myFtdiDevice.SetFlowControl(FTDI.FT_FLOW_CONTROL.FT_FLOW_RTS_CTS, 0x11, 0x13);

        if (ftStatus != FTDI.FT_STATUS.FT_OK)
        {
            messageCaught = "Failed to set flow control on the FTDI device. Please Unplug and plug it. Try Again";

        }
        // Set read timeout to 5 seconds, write timeout to infinite
        ftStatus = myFtdiDevice.SetTimeouts(5000, 0);

        if (ftStatus != FTDI.FT_STATUS.FT_OK)
        {
            messageCaught = "Failed to set timeouts";

        }

        // Only its length is used: the poll below waits for at least four received bytes.
        string dataToWrite = "Oops";
        // Set the Bit Mode for the device
        ftStatus = myFtdiDevice.SetBitMode(0xFF, FTDI.FT_BIT_MODES.FT_BIT_MODE_ASYNC_BITBANG);

        if (ftStatus != FTDI.FT_STATUS.FT_OK)
        {
            messageCaught = "Failed to write to device";
        }



        uint numBytesAvailable = 0;
        // Polls every 10 ms, for at most the 5-second read timeout, until at least four bytes are
        // queued; a status error ends the loop early.
        int pollsLeft = 500;
        do
        {
            // Check the receive buffer
            ftStatus = myFtdiDevice.GetRxBytesAvailable(ref numBytesAvailable);

            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                messageCaught = "Failed to get number of bytes available to read";
                break;
            }

            // Sleep for a bit to let the input buffer fill up
            System.Threading.Thread.Sleep(10);
        } while (numBytesAvailable < dataToWrite.Length && --pollsLeft > 0);

        // Now read the data back from the device
        // Note that the Read method is overloaded, so can read string or byte array data
        string readData;
        uint numBytesRead = 0;
        // Reads everything counted by the last poll, which may be more than four bytes.
        ftStatus = myFtdiDevice.Read(out readData, numBytesAvailable, ref numBytesRead);

        if (ftStatus != FTDI.FT_STATUS.FT_OK)
        {
            messageCaught = "Failed to read data. Check USB to parallel is connected or the FTDI driver is installed.";
            conexionMainWindow.setMessage(">Status Port: NO DEVICE FOUND...", Color.white);
            // Only a read failure clears buttonInteractable and reports that no device was found.
            buttonInteractable = false;

        }

        print("Press any key to continue.");
        print(buttonInteractable);
        // The pop-up is always shown and carries the last message set above.
        GameObject popUp = Instantiate(popUpPrefab, popUpParent);
        popUp.GetComponent<PopUpGenerator>().passData(messageCaught, true, Xploit.NONE_BUTTON, "");
        // Reset after parenting so the pop-up sits centred at unit scale.
        popUp.GetComponent<RectTransform>().localPosition = Vector3.zero;
        popUp.GetComponent<RectTransform>().localScale = Vector3.one;
    }

    public void testWrite()
    {

        if (inputConsole.text != "" && byte.TryParse(inputConsole.text, out byte value))
        {
            // The text is parsed as one decimal byte value, 0 to 255; other text writes nothing.
            byte[] bytearray = { value };
            conexionMainWindow.writeOnConsole(inputConsole.text);
            uint numBytesWritten = 0;
            myFtdiDevice.Write(bytearray, bytearray.Length, ref numBytesWritten);
            inputConsole.text = "";
            


        }
    }

    public void closeParallelPort()
    {
        // Close our device
        if (myFtdiDevice.IsOpen )
        {
            ftStatus = myFtdiDevice.Close();
            conexionMainWindow.setMessage(">Port Closed...", Color.white);
        }
        
    }

    // Returns whether the mode was set; on a failure the console shows the error.
    public bool setMode(byte mode) {
        try
        {
            // All pins stay outputs and only the mode changes.
            ftStatus = myFtdiDevice.SetBitMode(0xFF, mode);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                conexionMainWindow.setMessage(ftStatus + "\r\n>--Error(1)", Color.white);
            }
        }
        catch (FTDI.FT_EXCEPTION e)
        {
            conexionMainWindow.setMessage(e+"\r\n>--Error(1)", Color.white);
            return false;
        }
        return ftStatus == FTDI.FT_STATUS.FT_OK;



    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
