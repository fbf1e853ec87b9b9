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
			GameObject gameObject = (GameObject)Object.Instantiate(fireworksPrefab, transform.position, transform.rotation);
			gameObject.particleEmitter.worldVelocity = rigidbody.velocity * 0.4f;
			gameObject.animation["tangent"].time = d.intensity / 255f;
			gameObject.animation["tangent"].enabled = true;
			gameObject.animation.Sample();
			gameObject.animation["tangent"].enabled = false;
			Invoke("StopEmitting", 0.5f);
			hasExploded = true;
		}
	}

	private void StopEmitting()
	{
		particleEmitter.emit = false;
	}
}
