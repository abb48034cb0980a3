/*
 * A MonoBehaviour with no members of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerActionRecordPlayer : MonoBehaviour
{
}
