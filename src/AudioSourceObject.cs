/*
 * Wraps one AudioSource so that a clip can be assigned from a pending load task while its name is
 * already known, and so that playback waits until that clip arrives.
 */
using System.Threading.Tasks;
using UnityEngine;

public class AudioSourceObject
{
    private string clipPreName;
    public AudioSource audioSource;

    public AudioSourceObject(AudioSource audioSource)
    {
        this.audioSource = audioSource;
    }

    public bool IsAvailable => audioSource != null && Clip != null && !audioSource.isPlaying;

    public string ClipName => Clip?.name ?? clipPreName;

    public AudioClip Clip => audioSource?.clip;

    public async void LoadClip(string clipName, Task<AudioClip> audioClipTask)
    {
        clipPreName = clipName;
        audioSource.clip = await audioClipTask;
    }

    public async void Play()
    {
        // Yields until LoadClip's awaited task has assigned a clip.
        while (audioSource?.clip == null)
        {
            await Task.Yield();
        }
        audioSource?.Play();
    }
}
