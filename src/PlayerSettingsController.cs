/*
 * Runs the profile selection screen: it lists every stored user as a clickable row, creates and
 * deletes profiles, and confirms a choice. It shows one of six canvases at a time. The first-name
 * canvas is shown when no current user exists, and otherwise the main frame is shown. Clicking a
 * row only records currentSelectedId; OnPressedOk commits that id as the current user, applies its
 * settings and requests the main menu scene. Creation errors open one shared confirmation popup
 * and disable the active canvas until the popup's callback enables it again.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSettingsController : MonoBehaviour
{
    [SerializeField]
    private PlayerObjectController playerObjectPrefab;

    [SerializeField]
    private VerticalLayoutGroup verticalLayoutGroup;

    private UserDataConfig userDataConfig;

    public int currentSelectedId;

    public Canvas FirstNameScreen;
    public Canvas FrameScreen;
    public Canvas EnterNameScreen;
    public Canvas EnterPopUpScreen;
    public Canvas DeleteProfileScreen;
    public Canvas DeletePopUpScreen;
    public ConfirmationPopup confirmationPopup;
    public ConfirmationPopup confirmationPopupPrefab;

    /// <summary>
    /// Builds a new array on each access, in a fixed order, for HideAllScreens to walk.
    /// </summary>
    public Canvas[] CanvasScreens => new Canvas[] { FirstNameScreen, FrameScreen, EnterNameScreen, EnterPopUpScreen, DeleteProfileScreen, DeletePopUpScreen };

    public void Awake()
    {
        Debug.Log(GetInstanceID());
        // Every screen is hidden first so that exactly one is shown after the branch below.
        HideAllScreens();

        userDataConfig = GlobalPlayerDataProvider.getInstance().UserDataConfig;
        if (userDataConfig.CurrentUserData == null)
        {
            FirstNameScreen.gameObject.SetActive(true);
            FirstNameScreen.GetComponentInChildren<TMP_InputField>().text = string.Empty;
        }
        else
            FrameScreen.gameObject.SetActive(true);
    }

    private void Start() => UpdateUserDataList();

    /// <summary>
    /// DestroyImmediate, with inactive children included, removes old rows at once so they are not
    /// counted alongside the new rows built in the same frame.
    /// </summary>
    private void ClearGroup() => Array.ForEach(verticalLayoutGroup.GetComponentsInChildren<PlayerObjectController>(true), x => DestroyImmediate(x.gameObject));

    private void UpdateUserDataList()
    {
        ClearGroup();

        foreach (var userData in userDataConfig.userDatas)
        {
            var newObject = Instantiate(playerObjectPrefab, verticalLayoutGroup.transform);
            // The row for the current user gets focus; a click just stores its id until OK is
            // pressed.
            newObject.UpdateData(userData, userDataConfig.CurrentUserDataId == userData.id, () =>
            {
                currentSelectedId = userData.id;
            });
        }
        // Resets the pending choice to the current user whenever the list is rebuilt.
        currentSelectedId = userDataConfig.CurrentUserDataId;
    }

    /// <summary>
    /// The previous user is saved before the current id changes, so its data is written under the
    /// old user and not the new one.
    /// </summary>
    public void OnPressedOk()
    {
        (userDataConfig.CurrentUserData)?.Save();
        userDataConfig.CurrentUserDataId = currentSelectedId;
        GameSettingsController.SetCurrentGameSettings();
        // Stores the chosen user's id under "LastUser" in PlayerPrefs.
        PlayerPrefs.SetInt("LastUser", userDataConfig.CurrentUserData.id);
        SceneStateMachineObject.Instance.StateMachine.ReceiveEvent(new RequestLoadSceneEvent(SceneName.MainMenu, SceneName.Undefined));
    }

    public void OnPressedCancel()
    {
    }

    public void OnPressedCreate()
    {
        FrameScreen.gameObject.SetActive(false);
        EnterNameScreen.gameObject.SetActive(true);
        EnterNameScreen.GetComponentInChildren<TMP_InputField>().text = string.Empty;
    }

    public void OnPressedFirstSetProfile(TextMeshProUGUI text)
    {
        // Creation returns Success, NameEmpty or NameExists; on success the new user is taken as
        // the last list entry and confirmed at once.
        var result = userDataConfig.CreateNewUserData(text.text);
        if (result == UserDataConfig.CreateUserDataResult.Success)
        {
            UpdateUserDataList(); 
            currentSelectedId = userDataConfig.userDatas.Last().id;
            OnPressedOk();
            return;
        }

        // The popup is created on first use and reused afterwards.
        if (confirmationPopup == null)
            confirmationPopup = Instantiate(confirmationPopupPrefab, transform);

        if (result == UserDataConfig.CreateUserDataResult.NameEmpty)
        {
            confirmationPopup.Init("CANT_CREATE_EMPTY", "", () => FirstNameScreen.enabled = true, false, null);
            // The canvas stays disabled until the popup callback enables it again.
            FirstNameScreen.enabled = false;
        }
        if (result == UserDataConfig.CreateUserDataResult.NameExists)
        {
            confirmationPopup.Init("NAME_EXISTS", "", () => FirstNameScreen.enabled = true, false, null);
            FirstNameScreen.enabled = false;
        }
    }

    public void OnPressedSaveProfile(TextMeshProUGUI text)
    {
        var result = userDataConfig.CreateNewUserData(text.text);
        if (result == UserDataConfig.CreateUserDataResult.Success)
        {
            UpdateUserDataList();
            OnReturnToFrameScreen();
            currentSelectedId = userDataConfig.userDatas.Last().id;
            OnReturnToFrameScreen();
            return;
        }

        if (confirmationPopup == null)
            confirmationPopup = Instantiate(confirmationPopupPrefab, transform);

        if (result == UserDataConfig.CreateUserDataResult.NameEmpty)
        {
            confirmationPopup.Init("CANT_CREATE_EMPTY", "", () => EnterNameScreen.enabled = true, false, null);
            EnterNameScreen.enabled = false;
        }
        if (result == UserDataConfig.CreateUserDataResult.NameExists)
        {
            confirmationPopup.Init("NAME_EXISTS", "", () => EnterNameScreen.enabled = true, false, null);
            EnterNameScreen.enabled = false;
        } 
    }

    public void OnPressedRemove()
    {
        FrameScreen.gameObject.SetActive(false);
        DeleteProfileScreen.gameObject.SetActive(true);
    }

    public void OnPressedDeleteProfile()
    {
        // The list is rebuilt whether or not removal succeeded; on failure the delete popup screen
        // replaces the delete screen.
        var result = userDataConfig.RemoveByid(currentSelectedId);
        UpdateUserDataList();
        if (result == false)
        {
            DeleteProfileScreen.gameObject.SetActive(false);
            DeletePopUpScreen.gameObject.SetActive(true);
        }
        else
            OnReturnToFrameScreen();
    }

    public void OnReturnToFrameScreen()
    {
        HideAllScreens();
        FrameScreen.gameObject.SetActive(true);
    }

    /// <summary>
    /// Deactivates the game objects of all six canvases.
    /// </summary>
    private void HideAllScreens()
    {
        foreach (Canvas c in CanvasScreens)
        {
            c.gameObject.SetActive(false);
        }
    }
}
