/*
 * Holds a serialized args container on a GameObject, which StateComponent adopts in OnValidate
 * when its own container is null.
 */
using UnityEngine;

namespace StateMachine
{
    public class StateArgsComponent : MonoBehaviour
    {
        [SerializeField] private StateArgsContainer stateArgsContainer;
        public StateArgsContainer StateArgsContainer => stateArgsContainer;
    }
}
