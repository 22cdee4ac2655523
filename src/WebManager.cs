/*
 * Builds an access-request email from the blocker form's subject and email fields and the
 * identifier returned by Xploit.getMacAddress. It sends the email over SMTP, then shows a centred
 * popup reporting success or failure.
 */
using UnityEngine;
using System.Net;
using System.Net.Mail;
using UnityEngine.UI;
public class WebManager : MonoBehaviour
{
  
    public GameObject popUpPrefab;
    public Transform popUpParent;
    //PopUp Manager
    public PopUpGenerator conexionPopUpGenerator;
    //Blocker's request form
    public InputField inputSubject;
    public InputField inputEmail;
    public Xploit conexionXploit;
    public string smtpHost = "mail.vendor.example";

    /// <summary>
    /// All three values appear in brackets in both the subject and the body. SmtpClient.Send blocks
    /// until the server accepts the mail or throws. Any exception, not just a network one, leads to
    /// the same "No internet connection" popup.
    /// </summary>
    public void sendARequest(string idSubject, string email, string mac) {
        print(mac + " This mac!!!!!!!!!!!!!");
        try
        {
            MailMessage mail = new MailMessage();
            mail.From = new MailAddress("requests@vendor.example");
            mail.To.Add("requests@vendor.example");
            mail.Subject = "Request Parallel to USB silence sent by :: Subject[" + idSubject + "]Email [" + email + "]";
            mail.Body = "Serial PC. :: ID [" + mac + "]\r\n[" + idSubject + "]\r\n[" + email + "]\r\n";

            // The client uses port 587 with EnableSsl set, so the connection is upgraded to TLS
            // before sending.
            SmtpClient smtp = new SmtpClient(smtpHost);
            smtp.Port = 587;
            smtp.Credentials = new NetworkCredential("requests@vendor.example", "SMTP_PASSWORD_PLACEHOLDER");
            smtp.EnableSsl = true;
            smtp.Send(mail);

            // Position is reset to zero and scale to one so the popup sits centred at normal size
            // inside its parent.
            GameObject popUp = Instantiate(popUpPrefab, popUpParent);
            popUp.GetComponent<PopUpGenerator>().passData("Your E-Mail Has been sent. Please wait for the validation email. After that, this software will be available for any use.", true, Xploit.NONE_BUTTON, "");
            popUp.GetComponent<RectTransform>().localPosition = Vector3.zero;
            popUp.GetComponent<RectTransform>().localScale = Vector3.one;
        }
        catch (System.Exception ex) {
            print("Error enviando mensaje " + ex);
            GameObject popUp = Instantiate(popUpPrefab, popUpParent);
            popUp.GetComponent<PopUpGenerator>().passData("No internet connection. Please close the application and try again", true, Xploit.NONE_BUTTON, "");
            popUp.GetComponent<RectTransform>().localPosition = Vector3.zero;
            popUp.GetComponent<RectTransform>().localScale = Vector3.one;

        }
        
    }

    /// <summary>
    /// The fields are read at click time and not checked, so empty strings are sent as they are.
    /// </summary>
    public void sendRequestButton()
    {
        sendARequest(inputSubject.text, inputEmail.text, conexionXploit.getMacAddress());
    }

    public void contactUS() {
        Application.OpenURL("http://vendor.example/contact.php");
    }
}
