/*
 * Binds a UI toggle to the global user's lite-mode flag. On Awake it shows the stored state, then
 * forwards every change to the user data.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class LiteAdventureModeToggle : MonoBehaviour
{
    private Toggle toggle;
    private UserData UserData => GlobalPlayerDataProvider.getInstance().globalUserData;
    private bool IsLiteMode => UserData.isLiteMode;

    private void Awake()
    {
        toggle = GetComponent<Toggle>();

        ConfigureToggle();
    }

    private void ConfigureToggle()
    {
        // isOn is set before the listener is added, so this initial value is not written back to
        // the user data.
        toggle.isOn = IsLiteMode;
        toggle.onValueChanged.AddListener(OnTogglePressed);
    }
    

    private void OnTogglePressed(bool newValue)
    {
        UserData.ChangeLiteModeState(newValue);
    }
}
