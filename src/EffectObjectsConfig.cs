/*
 * Asset listing every effect EffectManager can play, each with its id, prefab, display time and
 * sound name.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "EffectObjectsConfig", menuName = "ScriptableObjects/Configs/EffectObjectsConfig", order = 1)]
public class EffectObjectsConfig : ScriptableObject
{
	public List<EffectObject> effectObjects;
}

[System.Serializable]
public class EffectObject
{
	public string name;

	public int ID;

	public Effect prefab;

	public float animDelaySec;

	public string soundName;

	/// <summary>
	/// Copy for a per-call time override; name and soundName are not copied, so callers read the
	/// sound first.
	/// </summary>
	public EffectObject(EffectObject effect, float overrideEffectAnimDelaySec)
	{
		ID = effect.ID;
		prefab = effect.prefab;
		animDelaySec = overrideEffectAnimDelaySec;
	}
}
