/*
 * Holds one public reference to a PlayerActionCanvasManager and has no behaviour.
 */
using UnityEngine;

public class BugReportCanvasManager : MonoBehaviour
{
    public PlayerActionCanvasManager PlayerActionCanvasManager;
}
