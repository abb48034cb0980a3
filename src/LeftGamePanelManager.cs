/*
 * Exposes the move counter, score counter and spirit bonus indicator assigned in the inspector as
 * read-only properties, so other code reaches them through this panel.
 */
using UnityEngine;

public class LeftGamePanelManager : MonoBehaviour
{
    [SerializeField] protected MoveCounterController moveCounterController;
    [SerializeField] protected ScoreCounterController scoreCounterController;
    [SerializeField] protected SpiritBonusIndicator spiritBonusIndicator;

    public ScoreCounterController ScoreCounterController => scoreCounterController;

    public MoveCounterController MoveCounterController => moveCounterController;

    public SpiritBonusIndicator SpiritBonusIndicator => spiritBonusIndicator;
}
