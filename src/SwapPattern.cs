/*
 * Serializable pattern: offsets that must hold the anchor's colour, plus candidate swaps that
 * complete it.
 */
using System;

[Serializable]
public class SwapPattern
{
    public string name;
    public GridPosition[] necessaryPoints;
    public SwapPoint[] swapPoints;
 }
