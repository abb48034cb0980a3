/*
 * Turns on star images and an optional backplate image, and never turns any of them off.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ButtonStarsManager : MonoBehaviour
{
    [SerializeField] private Image backplate;

    [SerializeField] private List<Image> starImages;

    public void ShowBackplate()
    {
        if (backplate != null)
        {
            backplate.enabled = true;
        }
    }

    public void SetStarsRank(int starsCount)
    {
        // Take caps the count at the list size, so a count above the star total enables every star
        // and zero or a negative count enables none.
        starImages.Take(starsCount).ToList().ForEach(x => x.enabled = true);
    }

    public void SetActiveStarById(int starId)
    {
        starImages[starId].enabled = true;
    }
}
