/*
 * Forwards the input field to the BugReportController that its Instance property finds.
 */
using TMPro;
using UnityEngine;

public class BugReportSender : MonoBehaviour
{
    public void SendBugReportMail(TMP_InputField inputField)
    {
        BugReportController.Instance.SendBugReportMail(inputField);
    }
}
