/*
 * Plays pooled visual effects by id. The effect table is loaded on first use, Init builds one pool
 * per configured effect, and ProcessEffect spawns an instance at a world position, requests its
 * sound, then returns the instance to its pool once its animation time has passed. Init has to run
 * before ProcessEffect, because the pools live in the pool manager it creates.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class EffectManager
{
	private PoolManager poolManager;

	private Transform disableObjectsParent;

	private EffectObjectsConfig effectsConfig;

	public EffectObjectsConfig EffectObjectsConfig
	{
		get
		{
			if (effectsConfig == null)
			{
				// WaitForCompletion blocks until the asset has loaded, so the first access can
				// stall the calling frame.
				effectsConfig = Addressables.LoadAssetAsync<EffectObjectsConfig>("EffectObjectsConfig").WaitForCompletion();
			}
			return effectsConfig;
		}
	}

	public EffectManager(Transform disableObjectsParent)
	{
		this.disableObjectsParent = disableObjectsParent;
	}

	public void Init()
	{
		poolManager = new PoolManager();
		foreach (EffectObject effectObject in EffectObjectsConfig.effectObjects)
		{
			ObjectPool objectPool = new ObjectPool(effectObject.prefab, 1, disableObjectsParent);
			poolManager.objectPools.Add(effectObject.ID, objectPool);
		}
	}

	public async void ProcessEffect(Vector3 worldPos, int? effectObjectID, float? overrideEffectAnimDelaySec = null)
	{
		if (!effectObjectID.HasValue)
		{
			return;
		}
		EffectObject configEffect = FindEffectByID(effectObjectID);
		string soundName = configEffect.soundName;
		if (overrideEffectAnimDelaySec.HasValue)
		{
			// The copy keeps ID and prefab, so the pool lookup by ID below still finds the same
			// pool.
			configEffect = new EffectObject(configEffect, overrideEffectAnimDelaySec.Value);
		}
		Effect effect = poolManager.objectPools[configEffect.ID].SpawnGameObject() as Effect;
		if (soundName != string.Empty && soundName != "None")
		{
			SoundsPlayerController.Instance.ReceiveEvent(new RequestPlaySoundEvent(soundName));
		}
		effect.SetPos(worldPos);
		effect.SetActive();
		// An override of 0.5 waits 500 ms before despawning; as async void, the caller cannot wait
		// for this.
		await Task.Delay((int)(configEffect.animDelaySec * 1000f));
		poolManager.objectPools[configEffect.ID].DespawnGameObject(effect);
	}

	public EffectObject FindEffectByID(int? effectObjectID)
	{
		return EffectObjectsConfig.effectObjects.Find((EffectObject effect) => effect.ID == effectObjectID);
	}
}
