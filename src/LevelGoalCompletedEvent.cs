/*
 * Marker event with no data, so listeners react to its type alone.
 */
using EventSystem;

public class LevelGoalCompletedEvent :IMultipurposeEvent
{
}
