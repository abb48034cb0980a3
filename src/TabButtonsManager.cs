/*
 * Switches between settings tabs so that one tab shows at a time. Each button is wired to activate
 * the tab with its own id, and tab 0 is opened on wake.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TabButtonsManager : MonoBehaviour
{
    public List<SettingsScreenTabButtonObj> tabObjects;

    public void Awake()
    {
        InitTabButtons();
        ActivateTabWithId(0);
    }

    public void InitTabButtons()
    {
        tabObjects.ForEach(x => { x.button.onClick.AddListener(() => { ActivateTabWithId(x.id); }); });
    }

    private void CloseAllTabs()
    {
        tabObjects.ForEach(x => { x.tab.SetActive(false); });
    }

    /// <summary>
    /// All tabs are closed first, so an id that matches no entry leaves every tab hidden; with
    /// duplicate ids only the first match is shown.
    /// </summary>
    public void ActivateTabWithId(int id)
    {
        CloseAllTabs();
        var tabObject = tabObjects.FirstOrDefault(x => x.id == id);
        if (tabObject != null) tabObject.tab.SetActive(true);
    }
}

[System.Serializable]
public class SettingsScreenTabButtonObj
{
    public int id;
    public Button button;
    public GameObject tab;
}
