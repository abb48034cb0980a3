/*
 * Grows a shockwave material's _Size from 0 to 0.3 over 1/animSpeed seconds and sets its _Center
 * from the object's position. Reset restarts the effect.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class ShockwaveController : MonoBehaviour
{
	private Material shockwaveMaterial = null;

	private float shockwaveStartSize = 0;
	
	private float shockwaveMaxSize = 0.3f;
	
	[SerializeField] private float animSpeed = 1;

	private float time = 0;
	
	private void Awake()
	{
		// Renderer.material returns a per-object instance, so these shader values do not change
		// other objects that share the material.
		shockwaveMaterial = GetComponent<Renderer>().material;
	}
	
	private void Start()
	{
		Reset();
	}

	public void Reset()
	{
		shockwaveMaterial.SetFloat ("_Size", shockwaveStartSize);
		
		time = 0;

		SetShaderCenter();
	}

	private void Update ()
	{
		// With animSpeed 2, growth stops once time passes 0.5 s; the final step can push past 1,
		// which Lerp clamps to the max size.
		if (time * animSpeed <= 1)
		{
			time += Time.deltaTime;

			float size = Mathf.Lerp(shockwaveStartSize, shockwaveMaxSize, time * animSpeed);
			
			shockwaveMaterial.SetFloat("_Size", size);
		}
	}

	private void SetShaderCenter()
	{
		// Position is scaled by 1/10 and placed around 0.5 with y flipped: x=2, y=1 gives a center
		// of (0.7, 0.4).
		var convertedCenterPosition = new Vector2(transform.position.x / 10f,
			transform.position.y / 10f);
		float xOffset = 0.5f + convertedCenterPosition.x;
		float yOffset = 0.5f - convertedCenterPosition.y;
		
		shockwaveMaterial.SetVector ("_Center", new Vector4(xOffset, yOffset, 0f, 0f));
	}
}
