using UnityEngine;

public static class GameHelper
{
	/// <summary>
	/// Sends the message to every active GameObject of the scene, taken as they are when it starts.
	/// </summary>
	public static void SendMessageToAll(string message, object value = null, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
	{
		foreach (GameObject gameObject in Object.FindObjectsOfType(typeof(GameObject)))
		{
			gameObject.SendMessage(message, value, options);
		}
	}
}
