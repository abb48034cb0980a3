/*
 * A short-lived popup that shows an item's save path and triggers the Fade animation. It destroys
 * itself after destroyTime, 3 s.
 */
using UnityEngine;

public class PopupDownloadInfoWindowController : MonoBehaviour
{
    [SerializeField]
    private DownloadInfoWindow downloadInfoWindow;
    [SerializeField]
    private Animator animator;

    private float destroyTime = 3f;

    public void Init(DownloadableContentInfo downloadableContentInfo)
    {
        downloadInfoWindow.Init(downloadableContentInfo);
        downloadInfoWindow.gameObject.SetActive(true);
        animator.SetTrigger("Fade");
        Destroy(gameObject, destroyTime);
    }
}
