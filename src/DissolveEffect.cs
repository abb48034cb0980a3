/*
 * Animates the "_DissolvePower" float on a sprite's material toward a target value at a constant
 * rate. It also exposes setters for the dissolve texture and its offset and tiling.
 * SetValueOverTime records the target and starts the transition. Update steps toward the target
 * each frame, lands exactly on it on the last step, and then runs the completion callback once.
 * Awake disables the component when no SpriteRenderer can be found.
 */
using System;
using UnityEngine;

public class DissolveEffect : MonoBehaviour
{
	public float defaultSpeed = 1f;
	public SpriteRenderer spriteRenderer;

	public Vector2 Offset
	{
		set { spriteRenderer.material.SetTextureOffset("_DissolveTex", value); }
	}

	public Vector2 Tiling
	{
		set { spriteRenderer.material.SetTextureScale("_DissolveTex", value); }
	}

	public Texture2D Texture
	{
		set { spriteRenderer.material.SetTexture("_DissolveTex",value); }
	}

	void OnValidate()
	{
		if (spriteRenderer == null)
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
	}

	public float DissolvePower
	{
		get { return spriteRenderer.material.GetFloat("_DissolvePower"); }
		set { spriteRenderer.material.SetFloat("_DissolvePower",value); }
	}

	public void SetValueOverTime(float value, float time, Action completeCallback = null)
	{
		if (time > 0.0f)
		{
			// The rate is derived so the change takes exactly `time` seconds: going from 0 to 1
			// over 2 seconds overrides the default speed with 0.5 per second.
			float length = Mathf.Abs(value - DissolvePower);
			SetValueOverTime(value, completeCallback);
			speed = length/time;
		}
		else
		{
			// On this path the value is set at once and the callback is neither stored nor
			// invoked.
			DissolvePower = value;
		}
	}
	
	public void SetValueOverTime(float value, Action completeCallback = null)
	{
		this.completeCallback = completeCallback;
		speed = defaultSpeed;
		targetValue = value;
		isChanging = true;
	}

	float targetValue;
	float speed;
	bool isChanging;

	Action completeCallback;

	void Update()
	{
		if (isChanging)
		{
			float delta = Mathf.Sign(targetValue-DissolvePower)*speed*Time.deltaTime;
			float actualDelta = targetValue - DissolvePower;
			// When this frame's step would reach or pass the target, it is replaced by the exact
			// remaining difference so the value never overshoots.
			if (Mathf.Abs(delta) >= Mathf.Abs(targetValue-DissolvePower))
			{
				delta = actualDelta;
				isChanging = false;
			}

			DissolvePower += delta;

			if (!isChanging)
			{
				if (completeCallback!=null)
				{
					completeCallback();
					// Clearing the callback after calling it keeps it from firing again on a later
					// transition that supplies none.
					completeCallback = null;
				}
			}
		}
	}

	void Awake()
	{
		if (spriteRenderer==null)
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
			if (spriteRenderer == null)
			{
				enabled = false;
				return;
			}
		}

		// Starting the target at the current material value keeps a later transition's direction
		// correct.
		targetValue = DissolvePower;
	}
}
