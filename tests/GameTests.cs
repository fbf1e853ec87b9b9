/*
 * Plays the game through the Scene helpers with scripted commands and asserts on the screen text.
 * It covers the menu, the help slides, the five-second countdown, launching and bursting trails by
 * attention and blinks, the two ending modes, the final screen and the Escape pause. Time is
 * advanced with wait commands, and most tests use StartConnected so a link exists without a
 * device.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class GameTests
{
	[Fact]
	public void MenuOffersTheGamesAndQuitEndsTheProgram()
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		// Quit comes first, so the second line must be left unread, showing that Main returns
		// instead of taking more commands.
		StringReader input = new StringReader("click Quit\nclick Free play\n");
		Console.SetIn(input);
		Console.SetOut(output);
		Play.realTime = false;
		Play.Main();
		Console.SetOut(console);
		Assert.Contains("[Free play]\n[Thirty seconds]\n[Ten explosions]\n[Quit]", output.ToString());
		Assert.Equal("click Free play", input.ReadLine());
	}

	[Fact]
	public void HelpSlidesMoveOnByClicksAndPauseOnEscape()
	{
		Start();
		Run("click Thirty seconds");
		Assert.Contains("Blink to burst", Shown);
		Assert.Contains("Click to continue", Shown);
		// While paused, the click doesn't move the slides on: after a second Escape the first
		// slide is back.
		Run("key Escape", "click");
		Assert.DoesNotContain("Blink to burst", Shown);
		Run("key Escape");
		Assert.Contains("Blink to burst", Shown);
		Run("click");
		Assert.Contains("Thirty seconds\nScore as much as you can before the time runs out.\nClick to start", Shown);
		Run("click");
		Assert.DoesNotContain("Click to", Shown);
	}

	[Fact]
	public void GameWithoutHeadsetWaitsForIt()
	{
		Start();
		Run("click Free play", "click");
		Assert.Contains("Waiting for the headset...", Shown);
	}

	[Fact]
	public void CountdownOfFiveSecondsStartsTheGame()
	{
		StartConnected();
		Run("click Ten explosions", "click");
		Assert.Contains("5", Engine.screen);
		// At 4.5 seconds the countdown shows 1 and no trail exists yet; another 0.6 seconds passes
		// the five.
		Run("wait 4.5");
		Assert.Contains("1", Engine.screen);
		Assert.Equal(0, Count("trail(Clone)"));
		Run("wait 0.6");
		Assert.Contains("Explosions left\n10", Shown);
		Assert.DoesNotContain("1", Engine.screen);
		Assert.True(Until(() => Count("trail(Clone)") > 0, 2));
	}

	[Fact]
	public void TrailsRiseWithAttentionAndFallOutOfReach()
	{
		StartConnected().headsetData.attention = 100;
		Run("click Free play", "click", "wait 5.1");
		Assert.True(Until(() => Count("trail(Clone)") > 0, 2));
		GameObject trail = GameObject.Find("trail(Clone)");
		// With attention at 100 the test expects an upward speed between 17 and 18.
		Assert.InRange(trail.rigidbody.velocity.y, 17f, 18f);
		Run("key Escape", "wait 4");
		Assert.InRange(trail.transform.position.y, -20f, 2f);
		// A blink once the trail has dropped into that range must make no spark.
		GameHelper.SendMessageToAll("OnBlinked", 200);
		Assert.Equal(0, Count("spark(Clone)"));
		Run("wait 2");
		Assert.Equal(0, Count("trail(Clone)"));
	}

	[Fact]
	public void BlinkBurstsTheOldestTrailAndScoresIt()
	{
		DataController data = StartConnected();
		data.headsetData.attention = 50;
		data.headsetData.meditation = 70;
		Run("click Free play", "click", "wait 5.1");
		Assert.True(Until(() => Count("trail(Clone)") > 1, 4));
		// The first trail in Engine.scene is taken as the oldest: the blink must stop it emitting,
		// leave the second one alone and add 600 for a blink of 255.
		GameObject[] trails = Engine.scene.Where(o => o.name == "trail(Clone)").ToArray();
		GameHelper.SendMessageToAll("OnBlinked", 255);
		Assert.False(trails[0].particleEmitter.emit);
		Assert.True(trails[1].particleEmitter.emit);
		Assert.Equal(600f, Find<ScoreController>("Game").totalScore);
		ParticleAnimator spark = Find<ParticleAnimator>("spark(Clone)");
		// Meditation at 70 beats attention at 50, so the spark must take the meditation color.
		Assert.Equal(Find<ColorProcessor>("Game").meditationColor, spark.colorAnimation[0]);
		Run("wait 0.1");
		// Two lines read 600 just after the burst; three seconds later one of them must be gone.
		Assert.Equal(2, Engine.screen.Count(line => line == "600"));
		Run("wait 3");
		Assert.Equal(1, Engine.screen.Count(line => line == "600"));
	}

	[Fact]
	public void TimedAndCountedGamesEnd()
	{
		StartConnected();
		// Two clicks pass both slides and 5.1 seconds ends the countdown, so 29.5 more leaves the
		// clock running and one more second ends the game.
		Run("click Thirty seconds", "click", "click", "wait 5.1", "wait 29.5");
		Assert.Contains("Time left", Shown);
		Run("wait 1");
		Assert.Contains("Thirty seconds final score", Shown);

		Run("click Back to menu", "click Ten explosions", "click", "wait 5.1");
		// Blinks every half second, capped at 100 tries, until ten sparks exist; the game must not
		// end before that.
		for (int i = 0; i < 100 && Count("spark(Clone)") < 10; i++)
		{
			Assert.DoesNotContain("final score", Shown);
			GameHelper.SendMessageToAll("OnBlinked", 200);
			Run("wait 0.5");
		}
		Assert.Equal(10, Count("spark(Clone)"));
		Assert.Contains("Ten explosions final score", Shown);
	}

	[Fact]
	public void FinalScreenRetriesWithoutSlidesOrGoesBackToMenu()
	{
		StartConnected();
		// 36 seconds covers the five-second countdown and the thirty seconds of play.
		Run("click Thirty seconds", "click", "click", "wait 36");
		Run("click Retry");
		Assert.Contains("5", Engine.screen);
		Assert.DoesNotContain("Click to", Shown);
		Run("wait 36");
		Assert.Contains("Thirty seconds final score", Shown);
		Run("click Back to menu");
		Assert.Contains("[Free play]", Shown);
	}

	[Fact]
	public void EscapePausesAndResumesTheGame()
	{
		StartConnected();
		Run("click Free play", "click", "wait 5.1", "key Escape");
		Assert.Contains("[Back to menu]\n[Quit]", Shown);
		Assert.DoesNotContain("Score", Shown);
		Run("key Escape");
		Assert.Contains("Score", Shown);
		Assert.DoesNotContain("[Back to menu]", Shown);
	}

	[Fact]
	public void RocketBurstsOnceAndStopsEmittingHalfASecondLater()
	{
		Start();
		GameObject trailPrefab = Find<FireworksController>("Game").trailPrefab;
		GameObject rocket = (GameObject)UnityEngine.Object.Instantiate(trailPrefab, new Vector3(0, 10, 0), Quaternion.identity);
		rocket.rigidbody.velocity = new Vector3(0, 10, 0);
		// A rocket built straight from the prefab, with the same burst requested twice, must give
		// only one spark.
		Fireworks.FireworksData burst = new Fireworks.FireworksData { intensity = 51 };
		rocket.SendMessage("OnRequestExplode", burst, SendMessageOptions.DontRequireReceiver);
		rocket.SendMessage("OnRequestExplode", burst, SendMessageOptions.DontRequireReceiver);
		GameObject spark = GameObject.Find("spark(Clone)");
		Assert.Equal(1, Count("spark(Clone)"));
		Assert.Equal(4f, spark.particleEmitter.worldVelocity.y);
		Assert.Equal(0.2f, spark.animation["tangent"].time);
		Run("wait 0.4");
		Assert.True(rocket.particleEmitter.emit);
		Run("wait 0.2");
		Assert.False(rocket.particleEmitter.emit);
	}
}
