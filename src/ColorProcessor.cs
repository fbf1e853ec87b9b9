using UnityEngine;

public class ColorProcessor : MonoBehaviour
{
	public Color attentionColor = new Color(1f, 0.4f, 0.1f, 1f);
	public Color meditationColor = new Color(0.2f, 0.5f, 1f, 1f);

	private DataController dataController;

	/// <summary>
	/// The colour of whichever of attention and meditation is higher; attention's on a tie.
	/// </summary>
	public Color DominantColor
	{
		get
		{
			return dataController.headsetData.meditation > dataController.headsetData.attention ? meditationColor : attentionColor;
		}
	}

	private void Start()
	{
		dataController = GameObject.Find("ThinkGear").GetComponent<DataController>();
	}
}
