/*
 * Fills the paged scrolling panel with music preview entries, one per MusicContentData, all
 * sharing one AudioSource. Starting any preview stops the others. SpawnItems runs from the base
 * class's Awake. Start then sets the source volume from the user's music setting.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicContentScrollingPanel : ScrollingPanel
{
    [SerializeField, Space(20)]
    private AudioSource audioSource;
    [SerializeField]
    private List<MusicContentData> clips;
    private UserData userData => GlobalPlayerDataProvider.getInstance().globalUserData;
    private List<MusicContentInfo> items = new List<MusicContentInfo>();

    private void Start()
    {
        audioSource.volume = userData.gameSettingsData.musicVolume;
    }

    protected override void SpawnItems()
    {
        // Ceiling division: 10 clips at 4 per page gives 2 + 1 = 3 pages.
        int pageCount = clips.Count % countPerPage == 0 ? clips.Count / countPerPage : (clips.Count / countPerPage) + 1;
        pages = SpawnPages(pageCount);
        for (int i = 0; i < clips.Count; i++)
        {
            var clip = clips[i];
            // Item i goes to page i / countPerPage: clips 0 to 3 land on page 0, and clips 8 and 9
            // on page 2.
            SpawnMusicContentInfo(clip, pages[i / countPerPage].transform);
        }
        paginationBarController.Init(pageCount);
    }

    private void SpawnMusicContentInfo(MusicContentData musicContentData, Transform pageTransform)
    {
        var musicContentInfoController = Instantiate(itemPrefab, pageTransform).GetComponent<MusicContentInfo>();
        musicContentInfoController.Init(musicContentData, audioSource, () => ForceStopMusicContents());
        items.Add(musicContentInfoController);
    }

    private void ForceStopMusicContents()
    {
        items.ForEach(x => x.ForceStop());
    }

    private void OnDisable()
    {
        // Resumes the music player when the panel is disabled.
        MusicPlayerController.Instance.SetPause(false);
    }
}

/// <summary>
/// Per-entry data: the title's localization key, the Addressables key of the preview clip, and the
/// asset whose bytes are saved on download.
/// </summary>
[System.Serializable]
public class MusicContentData
{
    public string titleKey;
    public string clipPath;
    public TextAsset download;
}
