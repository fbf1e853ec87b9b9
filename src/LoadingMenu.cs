/*
 * Draws the centred main menu and pause menu with the current logo and localized buttons, and
 * broadcasts game start, quit and pause-toggle messages to every receiver. It tracks whether a
 * game is running and whether it is paused from those same messages, and Escape during a game is
 * turned into a pause toggle.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadingMenu : MonoBehaviour
{
	[System.Serializable]
	public class LogoTexture
	{
		public string name;

		public Texture2D logo;

		public Texture2D blur;
	}

	public LogoTexture[] logos;

	public LogoTexture currentLogo;

	private bool isGameStarted;

	private bool isGamePaused;

	private GUISkin skin;

	private Dictionary<string, string> localizations;

	private void Start()
	{
		// Shows the first logo, so logos needs at least one entry when the menu starts.
		currentLogo = logos[0];
		localizations = Localizer.Content["game"];
		OnLanguageChanged();
	}

	private void OnLanguageChanged()
	{
		skin = Localizer.Skins["GameGUI"];
	}

	private void OnRequestGameStart(FireworksController.GameTypes g)
	{
		isGameStarted = true;
	}

	private void OnGameTogglePause()
	{
		isGamePaused = !isGamePaused;
	}

	private void OnRequestGameQuit()
	{
		isGamePaused = false;
		isGameStarted = false;
	}

	private void OnGUI()
	{
		// Only key-down events match, so one Escape press toggles pause once, and the menu is not
		// drawn during that event.
		if (isGameStarted && Event.current != null && Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape)
		{
			GameHelper.SendMessageToAll("OnGameTogglePause", null, SendMessageOptions.DontRequireReceiver);
		}
		else if (!isGameStarted || (isGameStarted && isGamePaused))
		{
			// Drawn when no game runs or the running game is paused; the paused menu offers only a
			// return to the menu, the unpaused one the three game modes, and both offer quit.
			GUI.skin = skin;
			GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
			GUILayout.FlexibleSpace();
			GUILayout.BeginVertical(GUILayout.Height(Screen.height));
			GUILayout.FlexibleSpace();
			GUILayout.Label(currentLogo.logo);
			GUILayout.FlexibleSpace();
			if (isGamePaused)
			{
				if (GUILayout.Button(localizations["backmenu"]))
				{
					GameHelper.SendMessageToAll("OnRequestGameQuit", null, SendMessageOptions.DontRequireReceiver);
					// The flags are also cleared here directly, so the menu returns to the mode
					// list straight after the click.
					isGameStarted = false;
					isGamePaused = false;
				}
			}
			else
			{
				if (GUILayout.Button(localizations["freeplay"]))
				{
					GameHelper.SendMessageToAll("OnRequestGameStart", FireworksController.GameTypes.FreePlay, SendMessageOptions.DontRequireReceiver);
				}
				if (GUILayout.Button(localizations["thirtysecs"]))
				{
					GameHelper.SendMessageToAll("OnRequestGameStart", FireworksController.GameTypes.ThirtySeconds, SendMessageOptions.DontRequireReceiver);
				}
				if (GUILayout.Button(localizations["tenexplos"]))
				{
					GameHelper.SendMessageToAll("OnRequestGameStart", FireworksController.GameTypes.TenExplosions, SendMessageOptions.DontRequireReceiver);
				}
			}
			GUILayout.Space(40f);
			if (GUILayout.Button(localizations["quit"]))
			{
				Application.Quit();
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
	}
}
