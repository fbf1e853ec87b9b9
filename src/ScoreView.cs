/*
 * Drives the HUD around a game: after the help screen, or straight away on a retry, it runs a
 * five-second countdown and then broadcasts OnGameStart with the chosen mode. While playing it
 * shows ScoreController's total and the remaining time or explosions, and once the game is
 * finished a final score screen with retry and back-to-menu buttons. Explosion scores become
 * floating labels placed at the explosion's screen position. Without a headset it shows a waiting
 * message instead.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ScoreController))]
public class ScoreView : MonoBehaviour
{
	private bool isHeadsetConnected;

	private bool isGameStarted;

	private bool isGameFinished;

	private bool isCountdownFinished;

	private bool isHelpFinished;

	private bool isRetry;

	public GameObject explosionScorePrefab;

	private GUISkin skin;

	private GUIStyle headerStyle;

	private GUIStyle dataStyle;

	private GUIStyle finalScoreStyle;

	private FireworksController.GameTypes gameType;

	private ScoreController controller;

	private float countdownTimer;

	private Dictionary<string, string> localizations;

	private void Awake()
	{
		controller = (ScoreController)GetComponent(typeof(ScoreController));
	}

	private void Start()
	{
		localizations = Localizer.Content["game"];
		OnLanguageChanged();
	}

	private void OnLanguageChanged()
	{
		// Styles are looked up by name from the localized skin, so they are fetched again whenever
		// the language changes.
		skin = Localizer.Skins["GameGUI"];
		headerStyle = skin.GetStyle("ScoreHeader");
		dataStyle = skin.GetStyle("ScoreValue");
		finalScoreStyle = skin.GetStyle("FinalScore");
	}

	private void Update()
	{
		// Counts down only after help is done and while a headset is connected; losing the headset
		// pauses the countdown rather than resetting it.
		if (isHelpFinished && isGameStarted && !isGameFinished && isHeadsetConnected && !isCountdownFinished)
		{
			if (countdownTimer <= 0f)
			{
				// Fires once per countdown, since isCountdownFinished blocks repeats until the
				// next OnRequestGameStart clears it.
				GameHelper.SendMessageToAll("OnGameStart", gameType, SendMessageOptions.DontRequireReceiver);
				isCountdownFinished = true;
			}
			else
			{
				countdownTimer -= Time.deltaTime;
			}
		}
	}

	private void OnDisplayExplosionScore(ScoreController.ExplosionData e)
	{
		// The prefab must carry a DamageLabel, and Camera.main must exist to convert the world
		// position to screen space.
		GameObject scoreLabel = (GameObject)Object.Instantiate(explosionScorePrefab, Vector3.zero, Quaternion.identity);
		DamageLabel damageLabel = (DamageLabel)scoreLabel.GetComponent(typeof(DamageLabel));
		damageLabel.OnDisplayExplosionScore(Camera.main.WorldToScreenPoint(e.position), e.score);
	}

	private void OnHeadsetConnected(string portName)
	{
		isHeadsetConnected = true;
	}

	private void OnHeadsetDisconnected()
	{
		isHeadsetConnected = false;
	}

	private void OnRequestGameStart(FireworksController.GameTypes g)
	{
		// A first start shows help and waits for OnHelpDisplayFinished; a retry skips help and
		// restarts the countdown here.
		if (!isRetry)
		{
			GameHelper.SendMessageToAll("OnRequestHelpDisplay", g, SendMessageOptions.DontRequireReceiver);
			isCountdownFinished = false;
			isHelpFinished = false;
		}
		else
		{
			isCountdownFinished = false;
			isHelpFinished = true;
			isGameStarted = true;
			isGameFinished = false;
			gameType = g;
			countdownTimer = 5f;
		}
	}

	private void OnHelpDisplayFinished(FireworksController.GameTypes g)
	{
		isHelpFinished = true;
		isGameStarted = true;
		isGameFinished = false;
		gameType = g;
		countdownTimer = 5f;
	}

	private void OnGameTogglePause()
	{
		// Pause is only honoured after the countdown and works by flipping isGameStarted, which
		// hides the whole HUD.
		if (isCountdownFinished)
		{
			isGameStarted = !isGameStarted;
		}
	}

	private void OnGameFinished()
	{
		isGameFinished = true;
	}

	private void OnRequestGameQuit()
	{
		isGameStarted = false;
		// Clearing isRetry makes the next start from the menu show help again.
		isRetry = false;
	}

	private void OnGUI()
	{
		GUI.skin = skin;
		if (isGameStarted && isHeadsetConnected)
		{
			if (isGameFinished)
			{
				GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
				GUILayout.FlexibleSpace();
				GUILayout.BeginVertical(GUILayout.Height(Screen.height));
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.BeginVertical();
				// Free play matches no case below and leaves the title empty.
				string text = string.Empty;
				switch (gameType)
				{
				case FireworksController.GameTypes.ThirtySeconds:
					text = localizations["thirtysecs"];
					break;
				case FireworksController.GameTypes.TenExplosions:
					text = localizations["tenexplos"];
					break;
				}
				GUILayout.Label(text + " " + localizations["finalscore"], headerStyle);
				GUILayout.Space(10f);
				GUILayout.Label(controller.totalScore.ToString(), finalScoreStyle);
				GUILayout.EndVertical();
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(60f);
				if (GUILayout.Button(localizations["retry"]))
				{
					// isRetry is set before the broadcast, so if this object receives the message
					// its OnRequestGameStart takes the retry path.
					isRetry = true;
					GameHelper.SendMessageToAll("OnRequestGameStart", gameType, SendMessageOptions.DontRequireReceiver);
				}
				if (GUILayout.Button(localizations["backmenu"]))
				{
					GameHelper.SendMessageToAll("OnRequestGameQuit", null, SendMessageOptions.DontRequireReceiver);
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndVertical();
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}
			else
			{
				GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
				GUILayout.Space(25f);
				GUILayout.BeginVertical(GUILayout.Height(Screen.height));
				GUILayout.Space(40f);
				GUILayout.Label(localizations["score"], headerStyle);
				GUILayout.Space(5f);
				GUILayout.Label(controller.totalScore.ToString(), dataStyle);
				GUILayout.Space(20f);
				switch (gameType)
				{
				case FireworksController.GameTypes.FreePlay:
					GUILayout.Label(localizations["freeplay"], headerStyle);
					break;
				case FireworksController.GameTypes.ThirtySeconds:
					GUILayout.Label(localizations["timeleft"], headerStyle);
					GUILayout.Space(5f);
					// Rounds to two decimal places and appends s, e.g. 7.456 shows as 7.46s.
					GUILayout.Label(controller.conditionCounter.ToString("#0.#0s"), dataStyle);
					break;
				case FireworksController.GameTypes.TenExplosions:
					GUILayout.Label(localizations["explosleft"], headerStyle);
					GUILayout.Space(5f);
					GUILayout.Label(controller.conditionCounter.ToString(), dataStyle);
					break;
				}
				// The large countdown is drawn while countdownTimer is positive and shown rounded
				// up, e.g. 4.2 shows 5.
				if (countdownTimer > 0f)
				{
					GUILayout.Space(130f);
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					GUILayout.BeginVertical();
					GUILayout.Label(Mathf.Ceil(countdownTimer).ToString(), finalScoreStyle);
					GUILayout.EndVertical();
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					GUILayout.FlexibleSpace();
				}
				GUILayout.EndVertical();
				GUILayout.EndHorizontal();
			}
		}
		else if (isGameStarted)
		{
			// Game started but no headset: only the centred waiting message is shown.
			GUILayout.BeginVertical(GUILayout.Height(Screen.height));
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
			GUILayout.FlexibleSpace();
			GUILayout.Label(Localizer.Content["game"]["waitheadset"], headerStyle);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
		}
	}
}
