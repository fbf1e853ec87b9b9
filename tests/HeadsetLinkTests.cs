/*
 * Tests the serial headset link against headset.py, a Python stub run as a child process that
 * prints its port and answers on it, and also covers demo mode and the packet parser. Connect
 * starts the stub, opens the scene in advanced mode with real time, types the port and waits for
 * the panel to offer Disconnect. The stub is paused and resumed with STOP and CONT signals, either
 * to hold a scan on its port or to make the headset go quiet.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static Scene;

public class HeadsetLinkTests
{
	/// <summary>stubs/headset.py, on a pseudo-terminal of its own.</summary>
	private sealed class Headset : IDisposable
	{
		/// <summary>
		/// The stub's first output line is its port name, which the constructor reads; any later
		/// lines are replies.
		/// </summary>
		public readonly Process process = Process.Start(new ProcessStartInfo("python3", Path.Combine(AppContext.BaseDirectory, "headset.py"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true
		});

		public string Port { get; private set; }

		public Headset()
		{
			Port = process.StandardOutput.ReadLine();
		}

		public void Send(string line)
		{
			process.StandardInput.WriteLine(line);
			// Flushing hands each line to the stub at once instead of leaving it in the writer's
			// buffer.
			process.StandardInput.Flush();
		}

		/// <summary>STOP keeps the headset silent with its port open, CONT lets it go on.</summary>
		public void Signal(string name)
		{
			Process.Start("kill", "-" + name + " " + process.Id).WaitForExit();
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}

	/// <summary>Takes down the connection messages that the panel is sent.</summary>
	private class MessageLog : MonoBehaviour
	{
		public readonly List<string> messages = new List<string>();
		private void OnPortScanStarted() { messages.Add("OnPortScanStarted"); }
		private void OnPortScanFailed() { messages.Add("OnPortScanFailed"); }
	}

	private static Headset Connect()
	{
		Headset headset = new Headset();
		Start(advanced: true, realTime: true);
		Run("type " + headset.Port, "click Connect");
		Assert.True(Until(() => Shown.Contains("[Disconnect]"), 3));
		return headset;
	}

	[Fact]
	public void StartScansEveryPortAndShowsTheDisconnectedPanelWhenNoneAnswers()
	{
		UserStatus.isAdvancedModeEnabled = false;
		Play.realTime = true;
		Play.Build();
		// The log is added before the first frame so it catches the message the scan starts with.
		MessageLog log = new GameObject("log").AddComponent<MessageLog>();
		Play.Frames(1);
		Assert.Equal("OnPortScanStarted", log.messages.First());
		// Allows four seconds for each port the system lists, plus one.
		Assert.True(Until(() => log.messages.Contains("OnPortScanFailed"), SerialPortCount() * 4 + 1));
		Assert.Contains("[ ] Demo mode\n[Connect]", Shown);
	}

	private static int SerialPortCount()
	{
		return System.IO.Ports.SerialPort.GetPortNames().Length;
	}

	[Fact]
	public void ConnectsToTheHeadsetOnTheTypedPort()
	{
		using (Headset headset = new Headset())
		{
			Start(advanced: true, realTime: true);
			// Stopped before Connect, the stub can't answer, so the panel stays on Scanning with
			// Skip until CONT.
			headset.Signal("STOP");
			Run("type " + headset.Port, "click Connect");
			Assert.Contains("Scanning " + headset.Port + "...\n[Skip]", Shown);
			headset.Signal("CONT");
			Assert.True(Until(() => Shown.Contains("Wave quality"), 3));
			Assert.Contains("[Disconnect]", Shown);
		}
	}

	[Fact]
	public void SkipDropsThePortBeingQueried()
	{
		using (Headset headset = new Headset())
		{
			Start(advanced: true, realTime: true);
			headset.Signal("STOP");
			Run("type " + headset.Port, "click Connect", "click Skip");
			Assert.Contains("[Connect]", Shown);
			headset.Signal("CONT");
			// After CONT, waiting 1.5 seconds shows that the skipped port doesn't connect late.
			Run("wait 1.5");
			Assert.DoesNotContain("[Disconnect]", Shown);
		}
	}

	[Fact]
	public void MeterShowsTheSignalQuality()
	{
		using (Headset headset = Connect())
		{
			headset.Send("signal=60");
			// The test expects 60 to show 3 of 5, 10 to show 5 of 5 and 200 to show 0 of 5.
			Assert.True(Until(() => Shown.Contains("(signal 3 of 5)"), 3));
			headset.Send("signal=10");
			Assert.True(Until(() => Shown.Contains("(signal 5 of 5)"), 3));
			headset.Send("signal=200");
			Assert.True(Until(() => Shown.Contains("(signal 0 of 5)"), 3));
		}
	}

	[Fact]
	public void DisconnectButtonDisconnects()
	{
		using (Connect())
		{
			Run("click Disconnect");
			Assert.Contains("[Connect]", Shown);
			Assert.False(Find<DataController>("ThinkGear").IsHeadsetInitialized);
		}
	}

	[Fact]
	public void LostHeadsetIsRescannedUntilStopped()
	{
		using (Headset headset = Connect())
		{
			Find<SignalQualityMeter>("GUI").reconnectInterval = 1;
			headset.Signal("STOP");
			Assert.True(Until(() => Shown.Contains("Reconnecting..."), 4));
			Assert.True(Until(() => Shown.Contains("Retrying " + headset.Port + "..."), 2));
			Run("click Stop", "wait 1.5");
			Assert.Contains("[Connect]", Shown);
		}
	}

	[Fact]
	public async Task ConfigByteIsSentOnlyWhenItIsHex()
	{
		using (Headset headset = Connect())
		{
			// The read starts before anything is sent, so the stub's first line after connecting
			// must be the reply to 7f. A byte sent for zz would arrive first and fail the
			// equality, and WaitAsync throws if nothing arrives within three seconds.
			Task<string> received = headset.process.StandardOutput.ReadLineAsync();
			Run("type zz", "click Send", "type 7f", "click Send");
			Assert.Equal("received 0x7F", await received.WaitAsync(TimeSpan.FromSeconds(3)));
		}
	}

	[Fact]
	public void DemoModeConnectsWithoutHeadset()
	{
		Start();
		Run("click Demo mode", "click Connect", "wait 1.5");
		Assert.Contains("[Disconnect]", Shown);
		Assert.DoesNotContain("Wave quality", Shown);
		DataController data = Find<DataController>("ThinkGear");
		Assert.True(data.IsDemo && data.IsHeadsetInitialized);
	}

	private static byte[] Packet(params byte[] payload)
	{
		// Builds two 0xAA bytes, the payload length, the payload, then the low byte of the
		// complemented payload sum: for 0x04, 0x10 the sum is 0x14 and the checksum is 0xEB.
		return new byte[] { 0xAA, 0xAA, (byte)payload.Length }.Concat(payload).Concat(new[] { (byte)~payload.Sum(b => b) }).ToArray();
	}

	[Fact]
	public void ParserDropsBadPacketsAndSkipsLongRows()
	{
		Start();
		DataController data = Find<DataController>("ThinkGear");
		byte[] bad = Packet(0x04, 0x10);
		// Raising the checksum by one must drop the packet, giving zero packets and leaving
		// attention at 0.
		bad[bad.Length - 1]++;
		Assert.Equal(0, data.Parse(bad, bad.Length));
		Assert.Equal(0, data.headsetData.attention);

		byte[] good = new byte[] { 0x00 }.Concat(Packet(0x55, 0x83, 0x03, 0x04, 0x07, 0x05, 0x04, 0x2A)).ToArray();
		// The first 5 bytes end one byte into the payload, so no packet is complete yet. The test
		// expects the rest, given alone, to finish it, with attention reading 42 and meditation
		// staying at 0.
		Assert.Equal(0, data.Parse(good, 5));
		Assert.Equal(1, data.Parse(good.Skip(5).ToArray(), good.Length - 5));
		Assert.Equal(42, data.headsetData.attention);
		Assert.Equal(0, data.headsetData.meditation);
	}
}
