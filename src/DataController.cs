using UnityEngine;

/// <summary>
/// Turns the bytes read from the headset into readings, and makes them itself in demo mode.
/// </summary>
public class DataController : MonoBehaviour
{
	public struct HeadsetData
	{
		public int poorSignalValue;
		public int attention;
		public int meditation;
	}

	private const byte SYNC = 0xAA;
	private const byte EXCODE = 0x55;
	private const int OFF_HEAD_SIGNAL = 200;

	public HeadsetData headsetData;

	private enum ParseStates { Sync, SecondSync, Length, Payload, Checksum }

	private ParseStates parseState;
	private byte[] payload = new byte[169]; // payloads are shorter than 170 bytes
	private int payloadLength;
	private int payloadRead;

	/// <summary>
	/// A reading has come since connecting, until the disconnect.
	/// </summary>
	public bool IsHeadsetInitialized { get; private set; }

	public bool IsOffHead
	{
		get { return headsetData.poorSignalValue >= OFF_HEAD_SIGNAL; }
	}

	public bool IsDemo { get; set; }

	/// <summary>
	/// Parses the bytes read from the headset, which may end inside a packet, and returns how many valid packets they completed.
	/// </summary>
	public int Parse(byte[] bytes, int count)
	{
		int packets = 0;
		for (int i = 0; i < count; i++)
		{
			byte b = bytes[i];
			switch (parseState)
			{
				case ParseStates.Sync:
				case ParseStates.SecondSync:
					parseState = b == SYNC ? parseState + 1 : ParseStates.Sync;
					break;
				case ParseStates.Length:
					// a further sync byte keeps waiting for the length
					if (b != SYNC)
					{
						payloadLength = b;
						payloadRead = 0;
						parseState = b > SYNC ? ParseStates.Sync : b == 0 ? ParseStates.Checksum : ParseStates.Payload;
					}
					break;
				case ParseStates.Payload:
					payload[payloadRead++] = b;
					if (payloadRead == payloadLength)
						parseState = ParseStates.Checksum;
					break;
				case ParseStates.Checksum:
					parseState = ParseStates.Sync;
					int sum = 0;
					for (int j = 0; j < payloadLength; j++)
						sum += payload[j];
					if (b == (byte)~sum)
					{
						ReadRows();
						IsHeadsetInitialized = true;
						packets++;
					}
					break;
			}
		}
		return packets;
	}

	private void ReadRows()
	{
		int i = 0;
		while (i < payloadLength)
		{
			while (i < payloadLength && payload[i] == EXCODE)
				i++;
			if (i + 1 >= payloadLength)
				return;
			byte code = payload[i++];
			if (code >= 0x80)
			{
				// a multi-byte row: skipped by its length
				i += 1 + payload[i];
				continue;
			}
			byte value = payload[i++];
			switch (code)
			{
				case 0x02:
					headsetData.poorSignalValue = value;
					break;
				case 0x04:
					headsetData.attention = value;
					break;
				case 0x05:
					headsetData.meditation = value;
					break;
				case 0x16:
					GameHelper.SendMessageToAll("OnBlinked", (int)value);
					break;
			}
		}
	}

	private void OnHeadsetConnected()
	{
		if (IsDemo)
			InvokeRepeating("MakeDemoReading", 0f, 1f);
	}

	private void OnHeadsetDisconnected()
	{
		CancelInvoke("MakeDemoReading");
		IsDemo = false;
		IsHeadsetInitialized = false;
	}

	private void MakeDemoReading()
	{
		headsetData.poorSignalValue = 0;
		headsetData.attention = (int)(Random.value * 100);
		headsetData.meditation = (int)(Random.value * 100);
		IsHeadsetInitialized = true;
		if (Random.value < 0.5f)
			GameHelper.SendMessageToAll("OnBlinked", 1 + (int)(Random.value * 254));
	}
}
