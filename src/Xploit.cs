using System.Net.Http;
using System.Net.NetworkInformation;
using UnityEngine;

public class Xploit : MonoBehaviour
{
    //Actions of a pop-up's OK button
    public const int NONE_BUTTON = 0;
    public const int GO_PAGE = 1;
    public const int ONLY_QUIT = 2;

    //Vendor's validation page, asked with this machine's id
    public string validationPage = "http://vendor.example/validate.php?mac=";

    /// <summary>
    /// Access is granted only when the validation page answers OK for this machine; any other
    /// answer or any failure refuses.
    /// </summary>
    public bool accessGranted()
    {
        try
        {
            using (HttpClient client = new HttpClient())
            {
                return client.GetStringAsync(validationPage + getMacAddress()).Result.Trim() == "OK";
            }
        }
        catch (System.Exception ex)
        {
            print("Validation failed " + ex.Message);
            return false;
        }
    }

    // The machine id: the MAC of the first network interface that isn't loopback.
    public string getMacAddress()
    {
        foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            {
                return adapter.GetPhysicalAddress().ToString();
            }
        }
        return "";
    }
}
