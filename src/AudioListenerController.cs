/*
 * Instance creates a persistent object with an AudioListener on first access, keeps it across
 * scene loads and returns that same listener afterwards.
 */
using UnityEngine;

#pragma warning disable IDE0051 // Удалите неиспользуемый закрытый член

[RequireComponent(typeof(AudioListener))]
public class AudioListenerController : MonoBehaviour
{
    private static AudioListener instance;

    public static AudioListener Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("AudioListenerController", typeof(AudioListener)).GetComponent<AudioListener>();
                DontDestroyOnLoad(instance);
            }

            return instance;
        }
    }
}
