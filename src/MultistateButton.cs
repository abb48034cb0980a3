/*
 * Base class for selector buttons, holding a three-way state, a state image and the id that
 * subclasses and managers match buttons by.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultistateButton : MonoBehaviour
{
    public enum States
    {
        Active,
        Selected,
        Locked
    }
    public States state;

    public Image stateImage;
    public int levelId;

    public virtual void SetState(States state)
    {
        this.state = state;

    }


}
