using UnityEngine;

public class DestroyCollider : MonoBehaviour
{
	private const float THRESHOLD = -20f;

	private void Update()
	{
		if (base.transform.position.y < THRESHOLD)
		{
			Object.Destroy(gameObject);
		}
	}

	private void Start()
	{
	}
}
