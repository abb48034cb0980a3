using StateMachine;
using EventSystem;
using UnityEngine;

/**
    An event that is send from a board to its pieces
    whenever the board is reset which moves the pieces to the bottom of the board
*/
public class ResetEvent : IStateMachineEvent, IMultipurposeEvent
{
    /// <summary>
    /// Defaults avoid nulls: a fresh health data and an empty attachment array when no data is
    /// given.
    /// </summary>
    public LevelLoader.ElementHealthData pieceHealthData = new LevelLoader.ElementHealthData();
    public LevelLoader.ElementHealthData[] attachmentDatas = new LevelLoader.ElementHealthData[0];

    public ResetEvent()
    {
    }

    public ResetEvent(LevelLoader.ElementHealthData pieceHealthData) : base()
    {
        this.pieceHealthData = pieceHealthData;
    }

    /// <summary>
    /// The attachment array is stored as passed, so a null argument replaces the empty default.
    /// </summary>
    public ResetEvent(LevelLoader.ElementHealthData pieceHealthData, LevelLoader.ElementHealthData[] attachmentDatas) : base()
    {
        this.pieceHealthData = pieceHealthData;
        this.attachmentDatas = attachmentDatas;
    }

}
