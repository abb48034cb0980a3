/*
 * Quits the running application when the exit button handler is called.
 */
using UnityEngine;

public class ExitScreenController : MonoBehaviour
{
    public void OnPressedExit()
    {
        Application.Quit();
    }
}
