using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Samples attention and meditation once a second while a game runs, and checks the achievement's conditions
/// over the last bufferLength samples.
/// </summary>
public abstract class AchievementBase : MonoBehaviour
{
	public int lowerBound;
	public int upperBound = 100;
	public int bufferLength = 10;

	protected List<int> attentionData;
	protected List<int> meditationData;

	private DataController dataController;

	protected abstract void CheckConditions();

	private void Awake()
	{
		attentionData = new List<int>(bufferLength);
		meditationData = new List<int>(bufferLength);
	}

	private void Start()
	{
		dataController = GameObject.Find("ThinkGear").GetComponent<DataController>();
	}

	private void OnAchievementStartRequested()
	{
		attentionData.Clear();
		meditationData.Clear();
		CancelInvoke("Sample");
		InvokeRepeating("Sample", 1f, 1f);
	}

	private void OnAchievementStopRequested()
	{
		CancelInvoke("Sample");
	}

	private void Sample()
	{
		// a full buffer drops its oldest sample, so it never grows past its capacity
		if (attentionData.Count == attentionData.Capacity)
		{
			attentionData.RemoveAt(0);
			meditationData.RemoveAt(0);
		}
		attentionData.Add(dataController.headsetData.attention);
		meditationData.Add(dataController.headsetData.meditation);
		if (attentionData.Count == attentionData.Capacity)
			CheckConditions();
	}

	/// <summary>
	/// Reports the achievement and stops sampling until the next start request.
	/// </summary>
	protected void TriggerAchievement()
	{
		Debug.Log("Achievement: " + gameObject.name);
		CancelInvoke("Sample");
	}
}
