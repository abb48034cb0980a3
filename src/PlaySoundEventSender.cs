/*
 * A component whose PlaySound sends its configured sound name to the sounds player singleton. It
 * sends nothing when the name equals the string form of FixedSoundName.None.
 */
using UnityEngine;

[System.Serializable]
public class PlaySoundEventInfo
{
    public string soundName;
}

public class PlaySoundEventSender : MonoBehaviour
{
    [SerializeField] private PlaySoundEventInfo playSoundEventInfo;

    private SoundsPlayerController SoundsPlayerController => SoundsPlayerController.Instance;

    public void PlaySound()
    {
        if (playSoundEventInfo.soundName == $"{FixedSoundName.None}")
            return;

        SoundsPlayerController.ReceiveEvent(new RequestPlaySoundEvent(playSoundEventInfo.soundName));
    }
}
