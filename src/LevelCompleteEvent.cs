/*
 * An event that carries whether the player won. The setter of IsPlayerWin discards its value, so
 * only the constructor sets it.
 */
using EventSystem;

public class LevelCompleteEvent : IMultipurposeEvent
{
    private bool isPlayerWin;
    public bool IsPlayerWin
    {
        get { return isPlayerWin; }
        set { }
    }

    public LevelCompleteEvent(bool isPlayerWin)
    {
        this.isPlayerWin = isPlayerWin;
    }
}
