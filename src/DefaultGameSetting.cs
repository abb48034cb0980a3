/*
 * Gives each setting type T a lazily created singleton that links a stored boolean to an action
 * that applies it. ForceUpdateActiveState reads the stored value and applies it. The IsActive
 * setter writes the value first and then applies it, so storage and effect stay in step.
 */
using System;
using UnityEngine;

public abstract class DefaultGameSetting<T> : IDefaultGameSetting
{
    private static T instance;

    public abstract bool SettingBoolean { get; set; }
    public abstract void SetActive(bool isActive);
    /// <summary>
    /// Null when user data is missing, so subclass getters that dereference it throw.
    /// </summary>
    protected GameSettingsData gameSettings => userData?.gameSettingsData;
    private UserData userData => GlobalPlayerDataProvider.getInstance().globalUserData;
    
    protected static void OnRuntimeMethodLoad()
    {
        ForceUpdateActiveState();
    }

    public static void ForceUpdateActiveState()
    {
        // Any exception, such as a missing settings object, is logged instead of rethrown.
        try
        {
            bool isActive = Instance.SettingBoolean;
            Instance.SetActive(isActive);
        }
        catch (Exception ex)
        {
            Debug.LogError($"Fail with update GameSettings: {ex}");
        }
    }

    public static DefaultGameSetting<T> Instance
    {
        get
        {
            if (instance == null)
            {
                // Needs a parameterless constructor on T; `as` below yields null if T does not
                // derive from this class.
                instance = (T) Activator.CreateInstance(typeof(T));
            }

            return instance as DefaultGameSetting<T>;
        }
    }

    public static bool IsActive
    {
        get => Instance.SettingBoolean;
        set
        {
            Instance.SettingBoolean = value;
            Instance.SetActive(value);
        }
    }
}
