using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using UnityEngine;

/// <summary>
/// Finds the headset on a serial port, reads it for the DataController and watches the link.
/// </summary>
public class ConnectionController : MonoBehaviour
{
	public enum DisconnectStatuses
	{
		Default,
		HeadsetError
	}

	private const string DEMO_PORT = "DemoMode";
	private const int BAUD_RATE = 57600;
	// seconds that a port has to give a valid packet, while it is queried and once it is connected
	private const float PACKET_TIMEOUT = 3f;

	private DataController dataController;
	private SerialPort port;
	private Queue<string> portsToQuery = new Queue<string>();
	private bool isConnected;
	private float lastPacketTime;
	private byte[] readBuffer = new byte[1024];

	private void Awake()
	{
		dataController = GetComponent<DataController>();
	}

	/// <summary>
	/// Reads what the port holds, without waiting for more.
	/// </summary>
	private void Update()
	{
		if (port == null)
			return;
		try
		{
			if (port.BytesToRead > 0 && dataController.Parse(readBuffer, port.Read(readBuffer, 0, Math.Min(port.BytesToRead, readBuffer.Length))) > 0)
			{
				lastPacketTime = Time.time;
				if (!isConnected)
				{
					isConnected = true;
					portsToQuery.Clear();
					GameHelper.SendMessageToAll("OnHeadsetConnected", port.PortName);
				}
			}
		}
		catch (IOException)
		{
			lastPacketTime = float.NegativeInfinity;
		}
		if (Time.time - lastPacketTime > PACKET_TIMEOUT)
		{
			if (isConnected)
				OnRequestHeadsetDisconnect(DisconnectStatuses.HeadsetError);
			else
				QueryNextPort();
		}
	}

	/// <summary>
	/// An empty name scans every serial port, "DemoMode" connects without a headset, any other name scans that port.
	/// </summary>
	private void OnRequestPortScan(string portName)
	{
		if (portName == DEMO_PORT)
		{
			dataController.IsDemo = true;
			GameHelper.SendMessageToAll("OnHeadsetConnected", portName);
			return;
		}
		GameHelper.SendMessageToAll("OnPortScanStarted");
		portsToQuery = new Queue<string>(portName == string.Empty ? SerialPort.GetPortNames() : new[] { portName });
		QueryNextPort();
	}

	private void QueryNextPort()
	{
		ClosePort();
		while (portsToQuery.Count > 0)
		{
			string portName = portsToQuery.Dequeue();
			GameHelper.SendMessageToAll("OnPortQueryStarted", portName);
			try
			{
				port = new SerialPort(portName, BAUD_RATE);
				port.Open();
				// only what the port gives from now on counts
				port.DiscardInBuffer();
				lastPacketTime = Time.time;
				return;
			}
			catch (Exception)
			{
				port = null;
			}
		}
		GameHelper.SendMessageToAll("OnPortScanFailed");
	}

	private void OnRequestPortQueryCancel()
	{
		if (port != null && !isConnected)
			QueryNextPort();
	}

	private void OnRequestPortScanTerminate()
	{
		portsToQuery.Clear();
		if (!isConnected)
			ClosePort();
	}

	private void OnRequestHeadsetDisconnect(DisconnectStatuses status)
	{
		ClosePort();
		isConnected = false;
		GameHelper.SendMessageToAll("OnHeadsetDisconnected", status);
	}

	private void OnTransmitByte(byte value)
	{
		if (port != null)
			port.Write(new[] { value }, 0, 1);
	}

	private void ClosePort()
	{
		if (port != null)
			port.Close();
		port = null;
	}
}
