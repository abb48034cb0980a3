/*
 * Runs a set of puzzle elements as one goal. Init gives each element a callback that rechecks all
 * of them, then shows the animator. A match caused by a swap passes its color to every element
 * through CheckCirclesRotation, and an element whose color matches steps and later calls back.
 * CheckAllPuzzleRightPositions treats the goal as done only when every element reports its right
 * position. It updates the animator's mask as elements settle, and on completion it calls the
 * solved callback and hides the animator. GetParticlesDestination returns the target of the first
 * element whose color matches.
 */
using UnityEngine;


public class AnimatedPuzzle : MonoBehaviour
{
    [SerializeField] private AnimatedPuzzleElement[] animatedPuzzleElements;
    public AnimatedPuzzleElement[] AnimatedPuzzleElements => animatedPuzzleElements;
    
    private bool isGoalCompleted;
    public System.Action reportPuzzleSolved;
    public Animator animator;
    private const string visibilityKey = "Visible";
    private const string maskKey = "Mask";
    
    public void Init(System.Action puzzleSolvedCallback)
    {
        reportPuzzleSolved = puzzleSolvedCallback;
        isGoalCompleted = false;
        
        foreach (var puzzleElement in animatedPuzzleElements)
        {
            puzzleElement.Init(() =>
            {
                CheckAllPuzzleRightPositions();
            });
        }
        animator.SetBool(visibilityKey, true);
    }

    public void CheckCirclesRotation(int? colorMatched, bool causedBySwap)
    {
        if (causedBySwap)
        { 
            for (int i = 0; i < animatedPuzzleElements.Length; i++)
            {
                animatedPuzzleElements[i].ProcessMatch(colorMatched);
            }
        }
    }
    
    public void CheckAllPuzzleRightPositions()
    {
        // Starts true and any misplaced element clears it; the loop still runs to the end so the
        // mask can update for later elements.
        isGoalCompleted = true;
        for (int i = 0; i < animatedPuzzleElements.Length; i++)
        {
            var isOnRightPos = animatedPuzzleElements[i].IsOnRightPosition();
            if (!isOnRightPos)
            {
                isGoalCompleted = false;
            }
            //Report Animator progress
            else if (animator.GetInteger(maskKey) < (i+1))
            {
                // The mask only rises, to one more than the highest index found in place. With
                // elements 0 and 2 in place and 1 not, it ends at 3.
                animator.SetInteger(maskKey, i+1);
            }
        }

        if (isGoalCompleted)
        {
            reportPuzzleSolved();
            //Report Animator completed
            animator.SetBool(visibilityKey, false);
        }
    }

    public Vector3? GetParticlesDestination(int matchColor)
    {
        foreach (var puzzleElement in animatedPuzzleElements)
        {
            var destination = puzzleElement.GetParticlesDestination(matchColor);
            if (destination != null) return destination;
        }

        return null;
    }
}
