/*
 * Sends its inspector-set id and count as an achievement request to the AchievementsReceiver
 * singleton.
 */
using UnityEngine;

public class AchievementEventSender : MonoBehaviour
{
    public int id;
    public int count;

    public void SendEvent() => AchievementsReceiver.Instance.ReceiveEvent(new RequestReceiveAchievementEvent(id, count));
}
