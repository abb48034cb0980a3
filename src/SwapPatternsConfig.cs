/*
 * Editor-created asset holding a list of swap patterns.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SwapPatternsConfig", menuName = "ScriptableObjects/Configs/SwapPatterns", order = 1)]
public class SwapPatternsConfig : ScriptableObject
{
    public List<SwapPattern> patterns;
}
