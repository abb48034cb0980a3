/*
 * Empty MonoBehaviour base that LeftPage and RightPage derive from.
 */
using UnityEngine;

namespace BookCurlPro
{
    public class EditPage : MonoBehaviour
    {   
    }
}
