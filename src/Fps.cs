/*
 * Shows an on-screen frames-per-second label, or Pause while timeScale is not 1.
 */
using System.Collections;
using UnityEngine;

public class Fps : MonoBehaviour
{
    float count;

    IEnumerator Start()
    {
        GUI.depth = 2;
        while (true)
        {
            if (Time.timeScale == 1)
            {
                // Realtime waits keep the loop running while timeScale is 0.
                yield return new WaitForSecondsRealtime(0.1f);
                // Uses a single frame's delta: 0.02 s gives 50.
                count = (1 / Time.deltaTime);
                label = "FPS :" + Mathf.Round(count);
            }
            else
            {
                label = "Pause";
            }
            yield return new WaitForSecondsRealtime(0.5f);
        }
    }

    private string label = "";

    void OnGUI()
    {
        GUI.Label(new Rect(5, 40, 100, 25), label);
    }
}
