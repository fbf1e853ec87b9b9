/*
 * Checks which color leads the display and which achievements are logged while headset readings
 * are held. StartConnected opens a link without a device, and each test sets attention and
 * meditation by hand. Every achievement test first broadcasts OnAchievementStartRequested. It then
 * uses Observe to hold readings for simulated seconds while capturing console output, and searches
 * that text for the achievement's line.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Scene;

public class AchievementTests
{
	[Fact]
	public void DominantColorIsTheHigherReadingsAttentionOnATie()
	{
		DataController data = StartConnected();
		ColorProcessor colors = Find<ColorProcessor>("Game");
		data.headsetData.attention = 40;
		data.headsetData.meditation = 60;
		Assert.Equal(colors.meditationColor, colors.DominantColor);
		data.headsetData.attention = 60;
		Assert.Equal(colors.attentionColor, colors.DominantColor);
		// Meditation goes to 61 first, so the tie at 61 on the next line is what has to pick
		// attention.
		data.headsetData.meditation = 61;
		data.headsetData.attention = 61;
		Assert.Equal(colors.attentionColor, colors.DominantColor);
	}

	/// <summary>What is logged while the readings are held for their seconds each.</summary>
	private static string Observe(DataController data, params (int attention, int meditation, float seconds)[] readings)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		// Achievement lines are read from console output, so Console.Out is swapped for a buffer
		// until every reading has been held, then put back.
		Console.SetOut(log);
		foreach ((int attention, int meditation, float seconds) in readings)
		{
			data.headsetData.attention = attention;
			data.headsetData.meditation = meditation;
			Run("wait " + seconds);
		}
		Console.SetOut(console);
		return log.ToString();
	}

	[Theory]
	[InlineData(CheckInclusion.BufferTypes.Attention, 80, 0, true)]
	[InlineData(CheckInclusion.BufferTypes.Attention, 60, 90, false)]
	[InlineData(CheckInclusion.BufferTypes.Meditation, 0, 80, true)]
	[InlineData(CheckInclusion.BufferTypes.Meditation, 90, 60, false)]
	public void InclusionNeedsItsBufferWithinBounds(CheckInclusion.BufferTypes bufferType, int attention, int meditation, bool triggers)
	{
		DataController data = StartConnected();
		Find<CheckInclusion>("Focused").bufferType = bufferType;
		GameHelper.SendMessageToAll("OnAchievementStartRequested");
		// Holding the pair for 10.5 seconds runs a little past ten: with the Attention buffer, 80
		// and 0 must trigger and 60 and 90 must not, and the Meditation cases mirror that.
		Assert.Equal(triggers, Observe(data, (attention, meditation, 10.5f)).Contains("Achievement: Focused"));
	}

	[Theory]
	[InlineData(60, 60, true)]
	[InlineData(60, 40, false)]
	[InlineData(40, 60, false)]
	public void ZoneNeedsBothWithinBounds(int attention, int meditation, bool triggers)
	{
		DataController data = StartConnected();
		GameHelper.SendMessageToAll("OnAchievementStartRequested");
		Assert.Equal(triggers, Observe(data, (attention, meditation, 10.5f)).Contains("Achievement: In the zone"));
	}

	[Fact]
	public void OldSamplesDropOutAndTheAchievementIsReportedOnce()
	{
		DataController data = StartConnected();
		GameHelper.SendMessageToAll("OnAchievementStartRequested");
		// 4.5 seconds of zeros followed by 9 seconds of 80 must log no Focused. Twenty more
		// seconds at 80 must log it exactly once, so the zeros have to age out and a repeat isn't
		// reported.
		Assert.DoesNotContain("Focused", Observe(data, (0, 0, 4.5f), (80, 0, 9)));
		Assert.Single(Regex.Matches(Observe(data, (80, 0, 20)), "Achievement: Focused"));
	}
}
