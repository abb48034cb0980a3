/*
 * Event asking the sounds player to play a clip by name, optionally scaling its volume.
 */
using EventSystem;

public class RequestPlaySoundEvent : IMultipurposeEvent
{
    public string soundName;
    public float? overrideVolume;

    public RequestPlaySoundEvent(string soundName, float? overrideVolume = null)
    {
        this.soundName = soundName;
        this.overrideVolume = overrideVolume;
    }
}
