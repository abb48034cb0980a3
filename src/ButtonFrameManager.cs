/*
 * Shows the normal frame image for a star rank below three and the complete frame from three up,
 * and never disables either frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonFrameManager : MonoBehaviour
{
    int completedStarsRank = 3;

    [SerializeField] private Image normalFrame;
    [SerializeField] private Image completeFrame;

    public void SetRank(int starsRank)
    {
        if (starsRank < completedStarsRank)
        {
            normalFrame.enabled = true;
        }
        else
        {
            completeFrame.enabled = true;
        }
    }
}
