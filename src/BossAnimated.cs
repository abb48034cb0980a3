/*
 * Plays a boss's attack and take-damage animations through Animator triggers and keeps one
 * callback for each. Attack and TakeDamage run the stored callbacks. isPlaying makes a damage
 * request that arrives while one is pending run its callback at once instead of retriggering.
 */
using UnityEngine;

public class BossAnimated : MonoBehaviour 
{
	public Animator animator = null;

	public Transform attackOriginTransform = null;
	public Transform damageOriginTransform = null;

	private System.Action attackCallback = null;
	private System.Action takeDamageCallback = null;

	private const string attackKey = "Attack";
	private const string takeDamageKey = "Damage";

	private bool isPlaying = false;

	public void PlayAttackAnimation(System.Action callback)
	{
		attackCallback = callback;
		
		animator.SetTrigger(attackKey);
	}

	public void PlayTakeDamageAnimation(System.Action callback)
	{
		if(isPlaying)
		{
			callback?.Invoke();

			return;
		}
		
		takeDamageCallback = callback;
		
		animator.SetTrigger(takeDamageKey);
		
		isPlaying = true;
	}

	public void Attack()
	{
		attackCallback?.Invoke();
	}
	
	public void TakeDamage()
	{
		// Cleared before invoking so that a callback which requests another damage animation is
		// not short-circuited.
		isPlaying = false;
	
		takeDamageCallback?.Invoke();
	}
}
