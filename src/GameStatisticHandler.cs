/*
 * Counts play time and destroyed pieces and bonuses while active. Setting IsActive to false writes
 * the totals to user data. Time comes from a coroutine started in Awake that adds Time.deltaTime
 * after each frame's end until the flag goes false.
 */
using System.Collections;
using UnityEngine;
using EventSystem;

public class GameStatisticHandler : MonoBehaviour, IEventListener
{
    private float totalGameTime;
    private int totalRemovedPieces;
    private int totalRemovedBonuses;
    private bool isActive = true;

    private UserData UserData => GlobalPlayerDataProvider.getInstance().globalUserData;

    public bool IsActive 
    { 
        get => isActive;
        set
        {
            isActive = value;
            // Each assignment of false saves a fresh snapshot of the totals.
            if (value == false)
            {
                GameStatisticData gameStatisticData = new GameStatisticData(totalGameTime, totalRemovedPieces, totalRemovedBonuses);
                UserData.UpdateGameStatisticData(gameStatisticData);
            }
        }
    } 

    public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        if (isActive == false)
            return;

        if (multipurposeEvent is GridElementDestroyedEvent)
        {
            // Bonuses and regular pieces are told apart by the destroyed piece's definition data.
            if ((multipurposeEvent as GridElementDestroyedEvent).PieceDefinitionData.IsBonus)
            {
                totalRemovedBonuses++;
            }
            else
            {
                totalRemovedPieces++;
            }
        }
    }

    private void Awake()
    {
        StartCoroutine(TimeCounter());
    }

    private IEnumerator TimeCounter()
    {
        while (isActive)
        {
            yield return new WaitForEndOfFrame();
            totalGameTime += Time.deltaTime;
        }
    }

    public void OnLevelEnd()
    {
        IsActive = false;
    }
}
