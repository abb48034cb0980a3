/*
 * Page component exposing a single public UI Image for a large icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BookCurlPro
{
    public class LeftPage : EditPage
    {
        [SerializeField] public Image largeIcon;
    }
}
