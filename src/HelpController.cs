/*
 * Shows localized tutorial slides for one game type and advances them on mouse clicks. A help
 * request starts a matching slide set only from Idle or Finished. Escape toggles between Started
 * and Paused, and a click past the last slide sets Finished. Each of these changes is broadcast
 * through GameHelper. Quitting the game resets the state to Idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The help controller.
/// </summary>
public class HelpController : MonoBehaviour 
{	
	/// <summary>
	/// The help state.
	/// </summary>
	public enum HelpStates
	{
		Idle,
		Started,
		Paused,
		Finished
	}
	
	public SlideSet[] slideSets;

	private HelpStates state;
	private SlideSet currentSlideSet;
	private Dictionary<string, string> slideContent;
	private int currentSlideIndex;
	private GUISkin skin;
	private GUIStyle header;
	private GUIStyle content;
	private FireworksController.GameTypes gameType;
	
	/// <summary>
	/// Loads the skin and the tutorial styles.
	/// </summary>
	private void Start()
	{
		// Start must run before any slide is drawn, because the header and content styles come
		// from this skin.
		skin = Localizer.Skins["GameGUI"];
		
		header = skin.GetStyle("TutorialHeader");
		content = skin.GetStyle("TutorialContent");
	}
	
	/// <summary>
	/// Starts the help slides for the given game type.
	/// </summary>
	private void OnRequestHelpDisplay(FireworksController.GameTypes g)
	{
		switch (state)
		{
			case HelpStates.Idle:
            case HelpStates.Finished:
				gameType = g;
				// The first set whose game type matches is used; if none matches, the state is
				// unchanged and nothing is drawn.
				foreach (SlideSet set in slideSets)
				{
					if (set.gameType == gameType)
					{
						currentSlideSet = set;
						// The slides' header and content keys, and the prompt keys, are looked up
						// in this "tutorial" table.
						slideContent = Localizer.Content["tutorial"];
						state = HelpStates.Started;
				    	currentSlideIndex = 0;
						break;
					}
				}
				break;
			case HelpStates.Started:
				break;
			case HelpStates.Paused:
				break;
		}
	}
	
	/// <summary>
	/// Sent to all GameObjects before the game is quit.
	/// </summary>
	private void OnRequestGameQuit()
	{
		state = HelpStates.Idle;
		currentSlideIndex = 0;
	}
	
	/// <summary>
	/// Raises the GUI event.
	/// </summary>
	private void OnGUI()
	{
		if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape)
		{
			if (state == HelpStates.Started)
			{
				state = HelpStates.Paused;
				GameHelper.SendMessageToAll("OnHelpDisplayPaused");
			}
			else if (state == HelpStates.Paused)
			{
				state = HelpStates.Started;
				GameHelper.SendMessageToAll("OnHelpDisplayStarted");
			}
		}
		else if ( state == HelpStates.Started && Event.current.type == EventType.MouseDown )
		{
			// For example, with three slides the third click makes the index 3, which is at least
			// the length, so the help finishes and no out-of-range slide is read.
			currentSlideIndex++;
			if (currentSlideIndex >= currentSlideSet.slides.Length)
			{	// if the current slide is the last slide, dismiss the instructions
				state = HelpStates.Finished;
				GameHelper.SendMessageToAll("OnHelpDisplayFinished", gameType);
			}
		}
		else
		{
			// Drawing happens only here, so the pass that handles an Escape key press or a mouse
			// click draws nothing.
			switch (state)
			{
			case HelpStates.Idle:
				break;
			case HelpStates.Started:
				HelpSlide currentSlide = currentSlideSet.slides[currentSlideIndex];
				// Flexible spaces on every side center a 400-pixel-wide column on the screen.
				GUILayout.BeginVertical(GUILayout.Height(Screen.height));
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
				GUILayout.FlexibleSpace();
				GUILayout.BeginVertical(GUILayout.Width(400));
				GUILayout.Label(slideContent[currentSlide.headerKey],  header);
				GUILayout.Space (25);
				GUILayout.Label(slideContent[currentSlide.contentKey],  content);
				GUILayout.Space (40);
				// The last slide shows the "clickstart" prompt; every earlier slide shows
				// "clickcontinue".
				if (currentSlideIndex < currentSlideSet.slides.Length - 1)
                    GUILayout.Label(slideContent["clickcontinue"], content);
                else
                    GUILayout.Label(slideContent["clickstart"], content);
				GUILayout.EndVertical();
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.EndVertical();
				
				break;
			case HelpStates.Paused:
				break;
			case HelpStates.Finished:
				break;
			}
		}
		
		
	}
		
		/// <summary>
		/// Serializable so Unity can store game-type and slide lists in the slideSets array.
		/// </summary>
		[System.Serializable]
		public class SlideSet
		{
			public FireworksController.GameTypes gameType;
			public HelpSlide[] slides;
		}
}
