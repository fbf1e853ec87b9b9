/*
 * An IMGUI connection panel that shows the headset connection state, lets the user connect, skip,
 * disconnect or stop, and shows a signal-quality icon. User actions go out as broadcasts through
 * GameHelper.SendMessageToAll, and the connection controller's replies come back through the On…
 * message handlers, which move the state field. UpdateMeter runs once a second and turns the
 * headset's poor-signal value into a texture index that OnGUI draws. After a HeadsetError
 * disconnect, the panel enters Reconnecting. From then on, each failed scan sets reconnectState
 * back to Idle, and Update schedules another ReconnectScan after reconnectInterval seconds, until
 * a connection succeeds or the user presses stop.
 */
using System;
using System.Globalization;
using UnityEngine;

[Serializable]
public enum States
{
	Disconnected = 0,
	Scanning = 1,
	Connected = 2,
	Reconnecting = 3
}

[Serializable]
public enum ReconnectStates
{
	Idle = 0,
	Waiting = 1,
	Scanning = 2
}

[Serializable]
public class SignalQualityMeter : MonoBehaviour
{
	/// <summary>
	/// Indexed by signalTextureIndex over 0..5, so it needs at least six entries: 0 means no
	/// headset or off-head, 5 the best signal.
	/// </summary>
	public Texture[] signalTextures;

	/// <summary>
	/// Delay in seconds between a failed reconnect scan and the next attempt.
	/// </summary>
	public float reconnectInterval = 10f;

	private DataController thinkGearData;

	private int signalTextureIndex = 5;

	private string portName = string.Empty;

	private bool enableDemoMode;

	private int elementHeight = 25;

	private string initialPortName = string.Empty;

	private string configByte = "02";

	private GUISkin guiSkin;

	private GUIStyle boxStyle;

	private GUIStyle disconnectedStyle;

	private States state = States.Disconnected;

	/// <summary>
	/// Starts at Waiting rather than Idle, so Update schedules no scan until a HeadsetError
	/// disconnect sets Idle.
	/// </summary>
	private ReconnectStates reconnectState = ReconnectStates.Waiting;

	public virtual void Awake()
	{
		DontDestroyOnLoad(this);
		// Requires a GameObject named "ThinkGear" carrying a DataController; if Find returns null,
		// this line throws.
		thinkGearData = GameObject.Find("ThinkGear").GetComponent<DataController>();
		// Runs UpdateMeter at once and then every second, independent of frame rate.
		InvokeRepeating("UpdateMeter", 0, 1f);
	}

	public virtual void Start()
	{
		if (thinkGearData.IsHeadsetInitialized)
		{
			state = States.Connected;
		}
		// Requests a scan with an empty port name at startup, whether or not the headset is
		// already initialized.
		GameHelper.SendMessageToAll("OnRequestPortScan", string.Empty, SendMessageOptions.DontRequireReceiver);
		// Loads guiSkin and the two box styles; OnGUI reads them, so they must be set before the
		// first GUI pass.
		OnLanguageChanged();
	}

	public virtual void Update()
	{
		// Idle works as a one-shot trigger: switching to Waiting at once keeps a single
		// ReconnectScan pending per failure.
		if (reconnectState == ReconnectStates.Idle)
		{
			reconnectState = ReconnectStates.Waiting;
			Invoke("ReconnectScan", reconnectInterval);
		}
	}

	public virtual void UpdateMeter()
	{
		if (!thinkGearData.IsHeadsetInitialized || thinkGearData.IsOffHead)
		{
			signalTextureIndex = 0;
			return;
		}
		float poorSignal = thinkGearData.headsetData.poorSignalValue;
		// Buckets are checked from the lowest value up. For example, poorSignal 60 fails < 25 and
		// 25..50, then falls in 51..77, giving index 3.
		if (poorSignal < 25)
		{
			signalTextureIndex = 5;
		}
		else if ((poorSignal >= 25) && (poorSignal < 51))
		{
			signalTextureIndex = 4;
		}
		else if ((poorSignal >= 51) && (poorSignal < 78))
		{
			signalTextureIndex = 3;
		}
		else if ((poorSignal >= 78) && (poorSignal < 107))
		{
			signalTextureIndex = 2;
		}
		else if (poorSignal >= 107)
		{
			signalTextureIndex = 1;
		}
	}

	public virtual void OnGUI()
	{
		GUI.skin = guiSkin;
		GUI.depth = 3;
		GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
		GUILayout.FlexibleSpace();
		// The error-styled box is used only in Disconnected; every other state uses the normal
		// signal box.
		GUILayout.BeginHorizontal(state != States.Disconnected ? boxStyle : disconnectedStyle);
		switch (state)
		{
			case States.Disconnected:
				if (UserStatus.isAdvancedModeEnabled)
				{
					GUILayout.BeginVertical(GUILayout.Height(elementHeight));
					GUILayout.Space(6);
					GUILayout.BeginHorizontal();
					GUILayout.Label("Initial port");
					GUILayout.Space(5);
					if (Application.platform == RuntimePlatform.WindowsPlayer)
					{
						GUILayout.Label("COM");
						// On Windows the user types only the COM number, limited to 3 characters;
						// the device prefix is added when connecting.
						initialPortName = GUILayout.TextField(initialPortName, 3, GUILayout.Width(25));
					}
					else
					{
						initialPortName = GUILayout.TextField(initialPortName, GUILayout.Width(180));
					}
					GUILayout.EndHorizontal();
					GUILayout.EndVertical();
				}
				GUILayout.BeginVertical(GUILayout.Height(elementHeight));
				GUILayout.FlexibleSpace();
				enableDemoMode = GUILayout.Toggle(enableDemoMode, "  " + Localizer.Content["connectionpanel"]["edemomode"]);
				GUILayout.Space(3);
				GUILayout.EndVertical();
				GUILayout.BeginVertical(GUILayout.Height(elementHeight));
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(Localizer.Content["connectionpanel"]["connect"], GUILayout.Width(100)))
				{
					// On Windows, "3" becomes the device path \\.\COM3; on other platforms the
					// text is used as typed.
					var portVal = Application.platform != RuntimePlatform.WindowsPlayer ? initialPortName : "\\\\.\\COM" + initialPortName;
					// With demo mode ticked, "DemoMode" is sent in place of any port.
					GameHelper.SendMessageToAll("OnRequestPortScan", !enableDemoMode ? portVal : "DemoMode", SendMessageOptions.DontRequireReceiver);
				}
				GUILayout.EndVertical();
				break;
			case States.Scanning:
				GUILayout.BeginVertical(GUILayout.Height(elementHeight));
				GUILayout.FlexibleSpace();
				GUILayout.Label(Localizer.Content["connectionpanel"]["scanning"] + " " + portName + "...");
				GUILayout.EndVertical();
				GUILayout.BeginVertical(GUILayout.Height(elementHeight));
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(Localizer.Content["connectionpanel"]["skip"], GUILayout.Width(100)))
				{
					GameHelper.SendMessageToAll("OnRequestPortQueryCancel", null, SendMessageOptions.DontRequireReceiver);
				}
				GUILayout.EndVertical();
				break;
			case States.Connected:
				// In demo mode, the config-byte sender and signal meter are hidden; only
				// disconnect is offered.
				if (!thinkGearData.IsDemo)
				{
					if (UserStatus.isAdvancedModeEnabled)
					{
						GUILayout.BeginVertical(GUILayout.Height(elementHeight));
						GUILayout.Space(6);
						GUILayout.BeginHorizontal();
						GUILayout.Label("Config Byte");
						GUILayout.Space(5);
						GUILayout.Label("0x");
						configByte = GUILayout.TextField(configByte, 3, GUILayout.Width(25));
						if (GUILayout.Button("Send"))
						{
							byte configValue;
							// The text is parsed as hex: "02" sends 2, "FF" sends 255. Invalid
							// text, or "1FF" (511, above a byte), fails to parse, and nothing is
							// sent.
							if (byte.TryParse(configByte, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out configValue))
							{
								GameHelper.SendMessageToAll("OnTransmitByte", configValue, SendMessageOptions.DontRequireReceiver);
							}
						}
						GUILayout.Space(15);
						GUILayout.EndHorizontal();
						GUILayout.EndVertical();
					}
					GUILayout.BeginVertical(GUILayout.Height(elementHeight));
					GUILayout.FlexibleSpace();
					GUILayout.Label(Localizer.Content["connectionpanel"]["wavequality"]);
					GUILayout.EndVertical();
					GUILayout.BeginVertical();
					GUILayout.Space(-5);
					GUILayout.Label(signalTextures[signalTextureIndex]);
					GUILayout.Space(-10);
					GUILayout.EndVertical();
				}
				GUILayout.BeginVertical(GUILayout.Height(elementHeight));
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(Localizer.Content["connectionpanel"]["disconnect"], GUILayout.Width(100)))
				{
					// Sends the Default status, which OnHeadsetDisconnected maps to Disconnected,
					// so no automatic reconnect follows.
					GameHelper.SendMessageToAll("OnRequestHeadsetDisconnect", ConnectionController.DisconnectStatuses.Default, SendMessageOptions.DontRequireReceiver);
				}
				GUILayout.EndVertical();
				break;
			case States.Reconnecting:
				GUILayout.BeginVertical(GUILayout.Height(elementHeight));
				GUILayout.FlexibleSpace();
				switch (reconnectState)
				{
					case ReconnectStates.Idle:
						GUILayout.Label(Localizer.Content["connectionpanel"]["reconnecting"] + "...");
						break;
					case ReconnectStates.Waiting:
						GUILayout.Label(Localizer.Content["connectionpanel"]["reconnecting"] + "...");
						break;
					case ReconnectStates.Scanning:
						GUILayout.Label(Localizer.Content["connectionpanel"]["retry"] + " " + portName + "...");
						break;
				}
				GUILayout.EndVertical();
				GUILayout.BeginVertical(GUILayout.Height(elementHeight));
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(Localizer.Content["connectionpanel"]["stop"], GUILayout.Width(100)))
				{
					// Only Scanning has a live scan to terminate; in Waiting, the CancelInvoke
					// below removes the pending attempt.
					switch (reconnectState)
					{
						case ReconnectStates.Idle:
							break;
						case ReconnectStates.Waiting:
							break;
						case ReconnectStates.Scanning:
							GameHelper.SendMessageToAll("OnRequestPortScanTerminate", null, SendMessageOptions.DontRequireReceiver);
							break;
					}
					CancelInvoke("ReconnectScan");
					state = States.Disconnected;
				}
				GUILayout.EndVertical();
				break;
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(20);
		GUILayout.EndHorizontal();
	}

	public virtual void OnLanguageChanged()
	{
		guiSkin = Localizer.Skins["nsskin"];
		boxStyle = guiSkin.FindStyle("SignalBox");
		disconnectedStyle = guiSkin.FindStyle("SignalError");
	}

	public virtual void OnPortScanStarted()
	{
		// Keeps Reconnecting during retry scans, so the panel shows the retry label instead of the
		// scanning view.
		if (state == States.Reconnecting)
		{
			return;
		}
		state = States.Scanning;
	}

	public virtual void OnPortScanFailed()
	{
		// During a reconnect, failure sets Idle, which makes Update schedule the next attempt;
		// otherwise the panel returns to Disconnected.
		if (state == States.Reconnecting)
		{
			reconnectState = ReconnectStates.Idle;
		}
		else
		{
			state = States.Disconnected;
		}
	}

	public virtual void OnPortQueryStarted(string queryPortName)
	{
		// Stored for the scanning and retry labels.
		portName = queryPortName;
	}

	public virtual void OnHeadsetConnected(string portName)
	{
		state = States.Connected;
	}

	public virtual void ReconnectScan()
	{
		// Builds the port the same way as the connect button, from initialPortName, but never uses
		// demo mode.
		var portVal = Application.platform != RuntimePlatform.WindowsPlayer ? initialPortName : "\\\\.\\COM" + initialPortName;
		GameHelper.SendMessageToAll("OnRequestPortScan", portVal, SendMessageOptions.DontRequireReceiver);
		reconnectState = ReconnectStates.Scanning;
	}

	public virtual void OnHeadsetDisconnected(ConnectionController.DisconnectStatuses d)
	{
		// Only HeadsetError starts automatic reconnection; any other status just shows the
		// disconnected panel.
		if (d == ConnectionController.DisconnectStatuses.HeadsetError)
		{
			state = States.Reconnecting;
			reconnectState = ReconnectStates.Idle;
		}
		else
		{
			state = States.Disconnected;
		}
	}
}
