/*
 * Right-hand page exposing description and play texts; its play handler forwards to BookManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BookCurlPro
{
    public class RightPage : EditPage
    {
        public Text descriptionLevel;
        public Text playText;
        public BookManager bookManager;

        public void OnPlayButtonClicked() 
        {
            bookManager.OnPlayButtonClicked();
        }
    }
}
