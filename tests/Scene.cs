using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene and the engine's frame loop are one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the scene that example/ builds, with the commands that the start takes.
/// </summary>
static class Scene
{
	public static string Shown
	{
		get { return string.Join("\n", Engine.screen); }
	}

	public static void Start(bool advanced = false, bool realTime = false)
	{
		UserStatus.isAdvancedModeEnabled = advanced;
		Play.realTime = realTime;
		Play.Build();
		Play.Frames(1);
	}

	/// <summary>A headset link, as the ConnectionController gives it, with no readings but the test's own.</summary>
	public static DataController StartConnected()
	{
		Start();
		GameHelper.SendMessageToAll("OnHeadsetConnected", "test");
		return Find<DataController>("ThinkGear");
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Play.Command(command);
	}

	public static bool Until(Func<bool> condition, float seconds)
	{
		for (float waited = 0; waited < seconds && !condition(); waited += 0.1f)
			Play.Command("wait 0.1");
		return condition();
	}

	public static int Count(string name)
	{
		return Engine.scene.Count(o => o.name == name);
	}

	public static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}
}
