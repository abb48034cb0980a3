/*
 * Base for a horizontally paged ScrollRect: subclasses spawn items into page objects, and the
 * panel snaps between pages with a one-second slide driven by buttons or drags. Page numbers are
 * 1-based, while the pagination bar uses 0-based indices. The content's x position decides the
 * page: CheckCorrectPageNumber derives the current page from it on every scroll change, and
 * StartAnimPage moves page n to x = -width × (n - 1).
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class ScrollingPanel : MonoBehaviour
{
    protected Transform ContentRoot => scrollRect.content;
    protected UserData UserData => GlobalPlayerDataProvider.getInstance().globalUserData;
    private int CurrentPageNum
    {
        get => _currentPageNum;
        // Every assignment also moves the pagination bar's highlight, converted to a 0-based
        // index.
        set { _currentPageNum = value; paginationBarController.UpdateActiveElement(value - 1); }
    }

    private int _currentPageNum = 1;

    [SerializeField]
    protected ScrollRect scrollRect;
    [SerializeField]
    protected Button buttonPrev;
    [SerializeField]
    protected Button buttonNext;
    [SerializeField, Space(10)]
    protected GridLayoutGroup pagePrefab;
    [SerializeField]
    protected GameObject itemPrefab;
    [SerializeField, Space(10)]
    protected PaginationBarController paginationBarController;
    private float animPageTime = 1f;

    protected GridLayoutGroup[] pages;
    protected int countPerPage = 4;
    protected int pageCount;
    private int? nextGoalPageId = null;

    private readonly float offsetPagePosX = 5;

    private void Awake()
    {
        // SpawnItems must set pages and pageCount before the bar and the listeners are used.
        SpawnItems();
        paginationBarController.UpdateActiveElement(0);
        AddListeners();
    }
    private void AddListeners()
    {
        var scrollRectEventHandler = scrollRect.gameObject.AddComponent<ScrollRectEventHandler>();
        // Shared by both lambdas, so the end-of-drag handler compares against the page at drag
        // start.
        int startDragPageNum = CurrentPageNum;
        scrollRectEventHandler.onBeginDragEvent.AddListener(() =>
        {
            startDragPageNum = CurrentPageNum;
        });
        scrollRectEventHandler.onEndDragEvent.AddListener(() =>
        {
            // A drag that stays on its starting page moves one page in the drag direction;
            // otherwise the panel slides to align the page the drag reached.
            if (CurrentPageNum == startDragPageNum)
            {
                ShowPage(scrollRectEventHandler.LastDirX == 1);
            }
            else
            {
                StopAllCoroutines();
                StartCoroutine(StartAnimPage(CurrentPageNum));
            }
        });

        // Without inertia the content stops where it is released, so the snap animation starts
        // from the release point.
        scrollRect.inertia = false;
        scrollRect.onValueChanged.AddListener((Vector2 vector2) => CheckCorrectPageNumber());
        buttonPrev.onClick.AddListener(PrevPage);
        buttonNext.onClick.AddListener(NextPage);
    }
    protected GridLayoutGroup[] SpawnPages(int count)
    {
        pageCount = count;
        GridLayoutGroup[] pages = new GridLayoutGroup[count];
        for (int i = 0; i < count; i++)
        {
            pages[i] = Instantiate(pagePrefab, ContentRoot);
        }
        return pages;
    }

    public void NextPage() => ShowPage(true);
    public void PrevPage() => ShowPage(false);

    private void ShowPage(bool nextPage)
    {
        // During an animation, steps count from the page being animated to, so repeated clicks
        // advance past it.
        int startPage = nextGoalPageId == null ? CurrentPageNum : (int)nextGoalPageId;
        // Keeps the target within pages 1 to pageCount.
        if (!nextPage && startPage > 1 || nextPage && startPage < pageCount)
        {
            StopAllCoroutines();
            StartCoroutine(StartAnimPage(nextPage ? startPage + 1 : startPage - 1));
        }
    }
    public void CheckCorrectPageNumber()
    {
        // Samples 5 units to each side of the content position; both results are assigned in turn,
        // so the x - 5 sample decides the final page.
        foreach (var offset in new float[] { ContentRoot.transform.localPosition.x + offsetPagePosX, ContentRoot.transform.localPosition.x - offsetPagePosX })
        {
            // Example: width 800 and sample -1602 give 1602 / 800 = 2.0, truncated to 2, so page
            // 3.
            int result = (int)((-1 * offset) / (pagePrefab.GetComponent<RectTransform>().rect.width)) + 1;
            if (result != CurrentPageNum)
            {
                CurrentPageNum = result;
            }
        }
    }

    private IEnumerator StartAnimPage(int nextPageId)
    {
        // Records the destination so ShowPage steps from it while the slide runs.
        nextGoalPageId = nextPageId;
        float goalPos = -1 * pagePrefab.GetComponent<RectTransform>().rect.width * (nextPageId - 1);
        float currentTime = 0;
        var startPos = ContentRoot.transform.localPosition;
        var targetPos = startPos;
        targetPos.x = goalPos;
        while (currentTime <= animPageTime)
        {
            currentTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
            // Interpolates over animPageTime seconds of frame time; the ratio passes 1 on the last
            // step, and Lerp clamps it.
            ContentRoot.transform.localPosition = Vector3.Lerp(startPos, targetPos, currentTime / animPageTime);
        }
        // Snaps exactly onto the target, clears the pending goal and resyncs the page number.
        ContentRoot.transform.localPosition = targetPos;
        nextGoalPageId = null;
        CheckCorrectPageNumber();
    }

    protected abstract void SpawnItems();
}
