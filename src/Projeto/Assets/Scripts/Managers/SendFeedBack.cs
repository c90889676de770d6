/*
 * Opens an external feedback form in the system browser when OpenMyURL is called.
 */
using UnityEngine;

public class SendFeedBack : MonoBehaviour
{
    public void OpenMyURL()
    {
        Application.OpenURL("https://feedback.example/forms/game-feedback");
        
    }
}
