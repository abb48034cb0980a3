/*
 * Lose screen: both the restart and return buttons first unload the additive pop-up scene, then
 * run the matching base-class action.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoseScreenController : GameEndScreenController
{
    [SerializeField] private Button restartButton;
    [SerializeField] private Button returnButton;

    public override void Start()
    {
        base.Start();
        restartButton.onClick.AddListener(UnloadAdditiveScene);
        returnButton.onClick.AddListener(UnloadAdditiveScene);
        restartButton.onClick.AddListener(ConfigureRestartAction());
        returnButton.onClick.AddListener(ConfigureReturnAction());
    }
}
