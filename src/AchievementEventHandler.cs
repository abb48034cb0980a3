/*
 * Base for achievement listeners: subclasses turn incoming events into achievement ids and send
 * them, with a count, to the shared AchievementsReceiver singleton.
 */
using EventSystem;
using UnityEngine;

public abstract class AchievementEventHandler : MonoBehaviour, IEventListener {
    private AchievementsReceiver achievementsReceiver => AchievementsReceiver.Instance;
    public abstract void ReceiveEvent(IMultipurposeEvent multipurposeEvent);
    protected void ReceiveAchievement(int id, int count = 1) => achievementsReceiver.ReceiveEvent(new RequestReceiveAchievementEvent(id, count));
}
