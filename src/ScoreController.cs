/*
 * Keeps the running score and the end condition of the current game mode, broadcasting
 * OnGameFinished once the mode's counter reaches zero. OnRequestGameStart resets the score and
 * loads the counter, while OnGameStart arms the per-frame check; pause, a lost headset or a
 * finished game each halt it.
 */
using UnityEngine;

public class ScoreController : MonoBehaviour
{
	public struct ExplosionData
	{
		public Vector3 position;

		public float score;
	}

	public float totalScore;

	public float conditionCounter;

	private bool isHeadsetConnected;

	private bool isGameStarted;

	private bool isGamePaused;

	private bool isGameFinished;

	private FireworksController.GameTypes gameType;

	private void Update()
	{
		if (isGameStarted && !isGamePaused && isHeadsetConnected && !isGameFinished)
		{
			if (gameType == FireworksController.GameTypes.ThirtySeconds)
			{
				// Only the thirty-second mode counts down with time; ten-explosion mode counts
				// down in OnExplode.
				conditionCounter -= Time.deltaTime;
			}
			bool isConditionMet = false;
			switch (gameType)
			{
			case FireworksController.GameTypes.ThirtySeconds:
				isConditionMet = conditionCounter <= 0f;
				break;
			case FireworksController.GameTypes.TenExplosions:
				isConditionMet = conditionCounter <= 0f;
				break;
			}
			if (isConditionMet)
			{
				GameHelper.SendMessageToAll("OnGameFinished", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void OnExplode(FireworksController.FireworksData d)
	{
		if (gameType == FireworksController.GameTypes.TenExplosions)
		{
			conditionCounter -= 1f;
		}
		// The product is truncated to an integer and then scaled by 10, e.g. zone 0 and intensity
		// 2 give (int)(0.1*2*100) = 20, so 200.
		float score = (int)((d.zone + 0.1f) * d.intensity * 100f) * 10;
		totalScore += score;
		ExplosionData data;
		data.score = score;
		data.position = d.trail.transform.position;
		SendMessage("OnDisplayExplosionScore", data, SendMessageOptions.DontRequireReceiver);
	}

	private void OnHeadsetConnected(string portName)
	{
		ResetGame();
		isHeadsetConnected = true;
	}

	private void OnHeadsetDisconnected()
	{
		isHeadsetConnected = false;
	}

	private void OnRequestGameStart(FireworksController.GameTypes g)
	{
		ResetGame();
		switch (g)
		{
		case FireworksController.GameTypes.ThirtySeconds:
			// Only timed and counted modes set the counter; free play leaves it at its previous
			// value.
			conditionCounter = 30f;
			break;
		case FireworksController.GameTypes.TenExplosions:
			conditionCounter = 10f;
			break;
		}
	}

	private void OnGameStart(FireworksController.GameTypes g)
	{
		isGameStarted = true;
		isGamePaused = false;
		isGameFinished = false;
		gameType = g;
	}

	private void OnGameTogglePause()
	{
		isGamePaused = !isGamePaused;
	}

	private void OnGameFinished()
	{
		isGameFinished = true;
	}

	private void OnRequestGameQuit()
	{
		isGameStarted = false;
	}

	private void ResetGame()
	{
		totalScore = 0f;
	}
}
