/*
 * At start, goes through the names of corrupted user data one popup at a time. For each name it
 * deletes the PlayerPrefs key with that name and shows a USER_CORRUPTED message with the name
 * appended. The OK callback moves on to the next entry.
 */
using TMPro;
using UnityEngine;

public class CorruptedDataDetector : MonoBehaviour
{


    public ConfirmationPopup confirmationPopup;
    public ConfirmationPopup confirmationPopupPrefab;
    private int corruptedCount;
    private int corruptedId;
    void Start()
    {
        corruptedCount = GlobalPlayerDataProvider.getInstance().UserDataConfig.corruptedUserDatas.Count;
        if (corruptedCount > 0)
        {
            // Uses the assigned popup if there is one, and otherwise creates one under this
            // object.
            if (confirmationPopup == null)
            {
                confirmationPopup = Instantiate(confirmationPopupPrefab, transform);
            }
            corruptedId = 0;
            PlayerPrefs.DeleteKey(GlobalPlayerDataProvider.getInstance().UserDataConfig.corruptedUserDatas[corruptedId]);
            confirmationPopup.Init("USER_CORRUPTED", "\n" + GlobalPlayerDataProvider.getInstance().UserDataConfig.corruptedUserDatas[corruptedId], ShowCorruptedProfilePopup, false, null);
        }
    }

    void ShowCorruptedProfilePopup()
    {
        // After OK on the last entry, the index passes corruptedCount and no further popup opens.
        // The count is read only once, in Start.
        corruptedId++;
        if (corruptedId < corruptedCount)
        {
            PlayerPrefs.DeleteKey(GlobalPlayerDataProvider.getInstance().UserDataConfig.corruptedUserDatas[corruptedId]);
            confirmationPopup.Init("USER_CORRUPTED", "\n" + GlobalPlayerDataProvider.getInstance().UserDataConfig.corruptedUserDatas[corruptedId], ShowCorruptedProfilePopup, false, null);
        }
    }
}
