using UnityEngine;

/// <summary>
/// Статистика нажатия на экран
/// </summary>
[System.Serializable]
public class ClickData
{
    [SerializeField]
    private Vector2 startPosition;
    [SerializeField]
    private Vector2 endPosition;
    [SerializeField]
    private float startTime;
    [SerializeField]
    private float endTime;
    [SerializeField]
    private float duration;
    [SerializeField]
    private float distance;
    [SerializeField]
    private bool isOverUi;

    /// <summary>
    /// Точка начала нажатия экрана
    /// </summary>
    public Vector2 StartPosition => startPosition;

    /// <summary>
    /// Точка окончания нажатия экрана
    /// </summary>
    public Vector2 EndPosition => endPosition;

    /// <summary>
    /// Время начала нажатия экрана
    /// </summary>
    public float StartTime => startTime;

    /// <summary>
    /// Время окончания нажатия экрана
    /// </summary>
    public float EndTime => endTime;

    /// <summary>
    /// Продолжительность нажатия экрана
    /// </summary>
    public float Duration => duration;

    /// <summary>
    /// Расстояние между начальной и конечной точками нажатия экрана
    /// </summary>
    public float Distance => distance;
    public bool IsOverUi => isOverUi;
    /// <summary>
    /// Only the start is recorded here. The end values, duration and distance stay zero until End
    /// is called.
    /// </summary>
    public ClickData(Vector2 startPosition, float startTime)
    {
        this.startPosition = startPosition;
        this.startTime = startTime;
    }
    public void End(Vector2 position, float time, bool isOverUi)
    {
        endPosition = position;
        endTime = time;
        this.isOverUi = isOverUi;
        // Duration uses the units of the times passed in. For example, a start of 1.2 and an end
        // of 1.5 give 0.3.
        duration = endTime - startTime;
        // This is the straight-line distance between the two end points. For example, (0,0) to
        // (3,4) gives 5.
        distance = (endPosition - startPosition).magnitude;
    }
}
