/*
 * Static helpers that show or hide a page through its CanvasGroup and copy transforms; each page
 * passed in must carry a CanvasGroup.
 */
using UnityEngine;

namespace BookCurlPro
{
    public static class BookUtility
    {
        public static void ShowPage(GameObject page)
        {
            CanvasGroup canvasGroup = page.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1;
            canvasGroup.blocksRaycasts = true;
        }

        public static void HidePage(GameObject page)
        {
            CanvasGroup canvasGroup = page.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            canvasGroup.blocksRaycasts = false;

            // rü초devir animasyonunda hide edilen elementlerin render order'ını en alta çekiyor
            page.transform.SetAsFirstSibling();
        }

        /// <summary>
        /// Copies world position and rotation but local scale, so objects under differently scaled
        /// parents end up with different world sizes.
        /// </summary>
        public static void CopyTransform(Transform from, Transform to)
        {
            to.position = from.position;
            to.rotation = from.rotation;
            to.localScale = from.localScale;
        }
    }
}
