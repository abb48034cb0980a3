/*
 * Level button on a puzzle island. Init stores the owning island and sets the stars and frame from
 * the earned star count. SetActive locks or unlocks the button, and a click reports levelId back
 * to the island.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PuzzleModeButton : MonoBehaviour
{
    private Button button;
    public int levelId;
    
    [SerializeField] private ButtonStarsManager starsManager;
    [SerializeField] private ButtonFrameManager frameManager;
    [SerializeField] private Image disableImage;
    [SerializeField] private TextMeshProUGUI levelNumber;

    private PuzzleModeIsland island;

    private void Awake()
    {
        // The Button is cached here, so SetActive only works once Awake has run.
        button = GetComponent<Button>();
    }
    public void SetActive(bool value)
    {
        button.interactable = value;
        button.targetGraphic.enabled = value;
        disableImage.enabled = !value;
    }

    public void Init(PuzzleModeIsland island, int starsCount = 0)
    {
        this.island = island;
        starsManager.SetStarsRank(starsCount);
        frameManager.SetRank(starsCount);
    }

    public void OnClick()
    {
        // The island field is set only by Init, so Init has to run before the first click.
        island.OnButtonClicked(levelId);
    }
}
