// Stand-in for the page-curl book package's BookPro and Paper: the book's sheets and its open
// spread, with no page rendering.
using System;
using UnityEngine;

namespace BookCurlPro
{
    /// <summary>
    /// A sheet of the book: the page on its front and the page on its back.
    /// </summary>
    [Serializable]
    public class Paper
    {
        public RightPage Front;
        public LeftPage Back;
    }

    /// <summary>
    /// The book's sheets in order; currentPaper is the first sheet still to the right of the
    /// spine, so the open spread shows papers[currentPaper - 1].Back and papers[currentPaper].Front.
    /// </summary>
    public class BookPro : MonoBehaviour
    {
        public Paper[] papers;
        public int currentPaper;

        /// <summary>Only the open spread's two pages are shown.</summary>
        private void LateUpdate()
        {
            for (int i = 0; i < papers.Length; i++)
            {
                papers[i].Back.gameObject.SetActive(i == currentPaper - 1);
                papers[i].Front.gameObject.SetActive(i == currentPaper);
            }
        }
    }
}
