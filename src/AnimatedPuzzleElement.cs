/*
 * Moves one element between evenly spaced steps along a range. A match of this element's color
 * advances currentStep by one, wrapping it, and sets a new target position. Update moves Position
 * toward the target at a constant speed. On arrival the element records whether it sits on endStep
 * and, if it does, calls the callback given to Init. The first move after Init runs initSpeedup
 * times faster. Position and TargetPosition are virtual; the base class only stores them.
 */
using UnityEngine;

public class AnimatedPuzzleElement :MonoBehaviour
{
    [SerializeField] protected int maxSteps;
    [SerializeField] protected float fullRange;
    [SerializeField] protected float timePerStep;
    [SerializeField] protected bool moveBackwards;
    [SerializeField] protected int startStep;
    [SerializeField] protected int endStep;
    [SerializeField] protected int color;
    [SerializeField] protected bool stopOnRightPosition;
    [SerializeField] protected Transform targetTransform;
    
    protected virtual float Position { get; set; }
    protected virtual float TargetPosition { get; set; }
    
    private int currentStep;
    public int CurrentStep => currentStep;
    
    private float stepSize;
    private float speed;
    private bool isPuzzleOnRightPosition;
    private bool isMoving;
    private System.Action puzzleReachedRightPostionEvent;
    
    private bool isInitializing;   
    public float initSpeedup = 3f;

    public void Init(System.Action rightPositionCallback)
    {
        this.puzzleReachedRightPostionEvent = rightPositionCallback;
        // With fullRange 360 and maxSteps 8, stepSize is 45, and with timePerStep 0.5 the speed is
        // 90 units per second.
        stepSize = fullRange / maxSteps;
        speed = stepSize / timePerStep;
        if (moveBackwards)
            speed = -speed;

        currentStep = startStep;
        // Only the target is set and Position keeps its value, so the element animates from where
        // it is to startStep.
        TargetPosition = currentStep * stepSize;
        isMoving = true;

        // The boost applies to this first move only; OnMovementComplete divides it back out once
        // the target is reached.
        speed *= initSpeedup;
        isInitializing = true;
    }
    
    private void Update() {
        if (isMoving)
            UpdatePosition();
    }

    public void ProcessMatch(int? matchColor)
    {
        // The comparison is lifted to int?, so a null match color never equals color and nothing
        // steps.
        if (color == matchColor)
            IncreaseStep();
        
    }
    
    public bool IsOnRightPosition()
    {
        return isPuzzleOnRightPosition;
    }

    private void IncreaseStep(){
        // Once at endStep, an element with stopOnRightPosition ignores further matches and stays
        // on its right position.
        if (stopOnRightPosition && currentStep == endStep)
            return;

        currentStep += moveBackwards ? -1 : 1;
        // Wraps the step into 0 through maxSteps minus 1, so backwards from 0 gives maxSteps minus
        // 1. Without a subclass that shifts the target by whole ranges, the target jumps on wrap,
        // so the ring travels back across the range instead of continuing.
        while (currentStep < 0)
            currentStep += maxSteps;

        while (currentStep >= maxSteps)
            currentStep -= maxSteps;

        TargetPosition = currentStep * stepSize;
        // If the wrapped step lands on the current position, no move starts and OnMovementComplete
        // is not called again.
        if (TargetPosition != Position)
            isMoving = true;
    }

    /// <summary>
    /// Snaps the position and the target without animating, so a move already running ends there.
    /// </summary>
    public void ForceUpdateStep(int step)
    {
        // The step is neither wrapped nor checked. If no move is running, isPuzzleOnRightPosition
        // keeps its old value until the next move completes.
        currentStep = step;
        SetPositionForStep(currentStep);
        TargetPosition = Position;
    }

    private void SetPositionForStep(int step) {
        Position = step * stepSize;
    }

    private void UpdatePosition() {
        float delta = TargetPosition - Position;
        // Only the magnitude of speed is used, so the direction comes from the sign of the
        // remaining distance. For example, delta 30, speed 90 and deltaTime 0.02 give a change of
        // 1.8.
        float change = Mathf.Sign(delta) * Mathf.Abs(speed) * Time.deltaTime;
        bool complete = false;

        // Snapping when this frame's step would reach or pass the target avoids overshoot; a zero
        // delta also counts as complete.
        if (Mathf.Abs(change) >= Mathf.Abs(delta)) {
            complete = true;
            Position = TargetPosition;
        }
        else {
            Position += change;
        }

        if (complete)
            OnMovementComplete();
    }

    protected virtual void OnMovementComplete() {
        isMoving = false;
        // The flag is recomputed on every arrival, so leaving endStep clears it, and the callback
        // fires on each arrival at endStep.
        if (currentStep == endStep){
            isPuzzleOnRightPosition = true;
            puzzleReachedRightPostionEvent?.Invoke();
        }
        else{
            isPuzzleOnRightPosition = false;
        }
        
        if (isInitializing)
        {
            speed /= initSpeedup;
            isInitializing = false;
        }
    }

    public Vector3? GetParticlesDestination(int matchColor)
    {
        // Returns null for other colors so a caller can scan through the elements until one
        // matches.
        if (matchColor != color)
        {
            return null;
        }
        return targetTransform.position;
    }
}
