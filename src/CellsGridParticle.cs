/*
 * Pooled particle effect: Awake caches its ParticleSystem and sets the object's name, a tint
 * changes the main module's start color, and spawning or despawning only turns the GameObject on
 * or off.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CellsGridParticle : MonoBehaviour, IPoolableGameObject
{
    private ParticleSystem particleSystem;
    
    private void Awake()
    {
        particleSystem = GetComponent<ParticleSystem>();
        gameObject.name = "CellsGridParticle";
    }

    public void ChangeParticleColor(Color newColor)
    {
        var psMain = particleSystem.main;
        psMain.startColor = newColor;
    }
    
    public void OnSpawn() => gameObject.SetActive(true);

    public void OnDespawn() => gameObject.SetActive(false);
}
