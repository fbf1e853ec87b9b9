/*
 * Spawns one explosion effect the first time an explode request arrives, then stops this object's
 * own particle emission half a second later.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Fireworks : MonoBehaviour
{
	public struct FireworksData
	{
		public Color color;

		public int intensity;
	}

	public GameObject fireworksPrefab;

	private bool hasExploded;

	private void OnRequestExplode(FireworksData d)
	{
		if (!hasExploded)
		{
			GameObject explosion = (GameObject)Object.Instantiate(fireworksPrefab, transform.position, transform.rotation);
			explosion.particleEmitter.worldVelocity = rigidbody.velocity * 0.4f;
			// Maps intensity onto the tangent clip's time, so 255 gives 1.0 and 51 gives 0.2;
			// enabling, sampling and disabling poses the explosion without playing the clip.
			explosion.animation["tangent"].time = d.intensity / 255f;
			explosion.animation["tangent"].enabled = true;
			explosion.animation.Sample();
			explosion.animation["tangent"].enabled = false;
			Invoke("StopEmitting", 0.5f);
			hasExploded = true;
		}
	}

	private void StopEmitting()
	{
		particleEmitter.emit = false;
	}
}
