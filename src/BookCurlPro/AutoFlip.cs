// Stand-in for the page-curl book package's AutoFlip: a timed flip with no animation.
using System;
using System.Collections;
using UnityEngine;

namespace BookCurlPro
{
    /// <summary>
    /// Turns the book's pages on its own: a flip takes PageFlipTime seconds, moves the book's
    /// current paper one sheet in the flip's direction and then calls back.
    /// </summary>
    public class AutoFlip : MonoBehaviour
    {
        [SerializeField] private BookPro controledBook;
        [SerializeField] private float pageFlipTime = 1f;

        public void FlipPage(FlipMode mode, Action onDone)
        {
            StartCoroutine(Flip(mode, onDone));
        }

        private IEnumerator Flip(FlipMode mode, Action onDone)
        {
            yield return new WaitForSeconds(pageFlipTime);
            controledBook.currentPaper += mode == FlipMode.RightToLeft ? 1 : -1;
            onDone?.Invoke();
        }
    }
}
