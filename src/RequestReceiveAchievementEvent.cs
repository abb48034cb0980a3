/*
 * Request to advance one achievement: its id plus the amount to add, 1 unless given; the enum
 * constructor always uses 1.
 */
using EventSystem;

public class RequestReceiveAchievementEvent : IMultipurposeEvent
{
    public int id;
    public int count = 1;

    public RequestReceiveAchievementEvent(AchievementType achievementType)
    {
        this.id = (int)achievementType;
    }

    public RequestReceiveAchievementEvent(int id, int count = 1)
    {
        this.id = id;
        this.count = count;
    }
}
