// The start, doing the host's part: it builds the scene that a Unity scene would hold and runs the frame loop,
// playing in a terminal. Commands on standard input: click TEXT, click, key Escape, type TEXT, wait SECONDS.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Play
{
	public const float FRAME_TIME = 1f / 30f;

	/// <summary>Whether frames are paced at about 30 a second, as the player paces them.</summary>
	public static bool realTime = true;

	public static void Main()
	{
		Build();
		Frames(1);
		string shown = null;
		string line = string.Empty;
		while (line != null)
		{
			string screen = string.Join(Environment.NewLine, Engine.screen);
			if (screen != shown)
				Console.WriteLine("--------" + Environment.NewLine + screen);
			shown = screen;
			line = Engine.quit ? null : Console.ReadLine();
			if (line != null)
				Command(line);
		}
	}

	public static void Command(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string argument = words.Length > 1 ? words[1] : string.Empty;
		switch (words[0])
		{
			case "click":
				Engine.Click(argument);
				break;
			case "key":
				Engine.Press((KeyCode)Enum.Parse(typeof(KeyCode), argument));
				break;
			case "type":
				Engine.typed = argument;
				break;
			case "wait":
				Frames((int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) / FRAME_TIME));
				return;
		}
		// the frames that take the input, then one that shows its outcome
		while (Engine.IsInputPending)
			Frames(1);
		Frames(1);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.quit; i++)
		{
			Engine.Frame(FRAME_TIME);
			if (realTime)
				Thread.Sleep((int)(FRAME_TIME * 1000));
		}
	}

	/// <summary>
	/// The scene: the headset link, the GUI, the game with its prefabs, and the achievements.
	/// </summary>
	public static void Build()
	{
		Engine.Reset();
		GameObject thinkGear = new GameObject("ThinkGear");
		thinkGear.AddComponent<DataController>();
		thinkGear.AddComponent<ConnectionController>();
		new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 8, -20);

		GameObject gui = new GameObject("GUI");
		Texture[] signalTextures = new Texture[6];
		for (int i = 0; i < signalTextures.Length; i++)
			signalTextures[i] = new Texture2D(1, 1) { name = "(signal " + i + " of 5)" };
		gui.AddComponent<SignalQualityMeter>().signalTextures = signalTextures;
		LoadingMenu.LogoTexture logo = new LoadingMenu.LogoTexture { name = "logo", logo = new Texture2D(1, 1) { name = "(logo)" } };
		gui.AddComponent<LoadingMenu>().logos = new[] { logo };
		gui.AddComponent<HelpController>().slideSets = new[]
		{
			Slides(FireworksController.GameTypes.FreePlay, "blink"),
			Slides(FireworksController.GameTypes.ThirtySeconds, "blink", "thirtysecs"),
			Slides(FireworksController.GameTypes.TenExplosions, "tenexplos")
		};
		gui.AddComponent<PreserveOnReload>();

		GameObject spark = Engine.Prefab("spark");
		spark.AddComponent<ParticleEmitter>();
		spark.AddComponent<ParticleAnimator>();
		spark.AddComponent<Animation>().AddClip(new AnimationClip(), "tangent");
		GameObject trail = Engine.Prefab("trail");
		trail.AddComponent<Rigidbody>();
		trail.AddComponent<ParticleEmitter>();
		trail.AddComponent<DestroyCollider>();
		trail.AddComponent<Fireworks>().fireworksPrefab = spark;
		GameObject scoreLabel = Engine.Prefab("score label");
		scoreLabel.AddComponent<DamageLabel>().skin = Localizer.Skins["GameGUI"];

		GameObject game = new GameObject("Game");
		FireworksController fireworks = game.AddComponent<FireworksController>();
		fireworks.trailPrefab = trail;
		fireworks.fireworksPrefab = spark;
		fireworks.trailSpawnPoints = new GameObject[3];
		for (int i = 0; i < fireworks.trailSpawnPoints.Length; i++)
		{
			fireworks.trailSpawnPoints[i] = new GameObject("Spawn point " + i);
			fireworks.trailSpawnPoints[i].transform.position = new Vector3(i * 6 - 6, 0, 0);
		}
		game.AddComponent<ColorProcessor>();
		game.AddComponent<ScoreController>();
		game.AddComponent<ScoreView>().explosionScorePrefab = scoreLabel;

		CheckInclusion focused = new GameObject("Focused").AddComponent<CheckInclusion>();
		focused.lowerBound = 70;
		CheckZone zone = new GameObject("In the zone").AddComponent<CheckZone>();
		zone.lowerBound = 50;
	}

	private static HelpController.SlideSet Slides(FireworksController.GameTypes gameType, params string[] keys)
	{
		HelpController.SlideSet set = new HelpController.SlideSet { gameType = gameType, slides = new HelpSlide[keys.Length] };
		for (int i = 0; i < keys.Length; i++)
			set.slides[i] = new HelpSlide(keys[i] + "header", null, keys[i] + "content");
		return set;
	}
}
