/*
 * Destroys its game object once its world height drops below -20.
 */
using UnityEngine;

public class DestroyCollider : MonoBehaviour
{
	private const float THRESHOLD = -20f;

	private void Update()
	{
		if (transform.position.y < THRESHOLD)
		{
			Object.Destroy(gameObject);
		}
	}

	private void Start()
	{
	}
}
