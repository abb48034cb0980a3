/*
 * Editor-created asset holding the ordered match patterns; MatchFinder tries earlier entries
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MatchPatternsConfig", menuName = "ScriptableObjects/Configs/MatchPatterns", order = 1)]
public class MatchPatternsConfig : ScriptableObject
{
    public List<MatchPattern> patterns;
}
