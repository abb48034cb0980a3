/*
 * Win screen: the continue button unloads the additive pop-up scene, then runs the base class's
 * game-type-specific continue action.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinScreenController : GameEndScreenController
{
    [SerializeField] private Button continueButton;

    public override void Start()
    {
        base.Start();
        continueButton.onClick.AddListener(UnloadAdditiveScene);
        continueButton.onClick.AddListener(ConfigureContinueAction());
    }
}
