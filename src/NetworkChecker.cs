/*
 * Tracks whether the game server is reachable by pinging its ping endpoint and keeping the answer
 * in static fields. EnsureInternet skips the ping if the last success was less than ten seconds
 * ago. It lets only one ping run at a time on this component, then runs CheckInternet.
 * CheckInternet sets isConnectedToInternet and fires the connected or disconnected event only when
 * that value changes. StaticReset puts the timing and connection state back to their start values
 * and removes all event subscribers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class NetworkChecker : MonoBehaviour
{
	/************************************** STATIC VARIABLES **************************************/
	public static NetworkChecker instance = null;
	public static bool isInitialized = false;
	public static bool isConnectedToInternet = false;
	/// <summary>
	/// Starting at -100 puts the first call outside the safe period, since unscaled time starts
	/// near 0 and 0 - (-100) = 100 is at least 10.
	/// </summary>
	static private float lastSucceedTime = -100.0f;
	static private bool isLoadingShown = false;
	public const int TIMEOUT_PING = 5; /* seconds */
	public const int PING_SAFE_PERIOD = 10; /* seconds */
	/**********************************************************************************************/

	public bool debugMode = false;
	bool locked = false;

	static public event System.Action connectedInternetEvent;
	static public event System.Action disconnectedInternetEvent;

	static public bool isOffline
	{
		get
		{
			return !isConnectedToInternet;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public void Start()
	{
		StartCoroutine(EnsureInternet());
	}

	public void ForceInternet()
	{
		if (debugMode)
		{
			Debug.Log("NetworkChecker:ForceInternet()");
		}
		StartCoroutine(EnsureInternet());
	}

	public IEnumerator EnsureInternet()
	{
		if (debugMode)
		{
			Debug.Log("NetworkChecker:EnsureInternet()");
		}

		// For example, with the last success at 30s and the time now 35s, 35 - 30 = 5 < 10, so no
		// ping is sent.
		if (Time.unscaledTime - lastSucceedTime < PING_SAFE_PERIOD)
		{
			yield break;
		}
		else
		{
			// Waits one frame at a time while another EnsureInternet call on this component holds
			// the lock.
			while (locked)
			{
				if (debugMode)
				{
					Debug.Log("NetworkChecker:EnsureInternet - locked, waiting...");
				}
				yield return null;
			}
			
			locked = true;
			
			// Checked again after waiting, because the call that held the lock may have just
			// succeeded.
			if (Time.unscaledTime - lastSucceedTime < PING_SAFE_PERIOD)
			{
				locked = false;
				yield break;
			}
			
			yield return StartCoroutine(CheckInternet());
			
			if (isConnectedToInternet)
			{
				lastSucceedTime = Time.unscaledTime;
			}
			locked = false;
		}
	}

	IEnumerator CheckInternet()
	{
		if (debugMode)
		{
			Debug.Log("NetworkChecker:CheckInternet()");
		}

		bool prevIsConnectedToInternet = isConnectedToInternet;
		
		// Appends the current time, escaped, so one ping URL differs from the next.
		string pingUrl = ServerSettings.DOMAIN + "ping?t=" + WWW.EscapeURL(System.DateTime.Now.ToString());
		if (debugMode)
		{
			Debug.Log(string.Format("NetworkChecker:CheckInternet - Pinging {0}", pingUrl));
		}

		WWW www = new WWW(pingUrl);
		
		yield return null;

		// The timeout counts five seconds of unscaled time from the frame after the request
		// starts, so changing Time.timeScale does not stretch it.
		float pingTimoutTime = Time.unscaledTime + TIMEOUT_PING;

		while (!www.isDone)
		{
			if (Time.unscaledTime > pingTimoutTime)
			{
				if (debugMode)
				{
					Debug.LogWarning(string.Format("NetworkChecker:CheckInternet - Ping timout-ed. Ping timout time={0}, current time={1}", pingTimoutTime, Time.unscaledTime));
				}

				// A timeout leaves lastSucceedTime as it was and fires the disconnected event only
				// if the server was reachable before.
				isConnectedToInternet = false;
				
				if (prevIsConnectedToInternet)
				{
					disconnectedInternetEvent.fire();
				}

				www.Dispose();
				yield break;
			}

			if (debugMode)
			{
				Debug.Log(string.Format("NetworkChecker:CheckInternet - Ping timout time={0}, current time={1}", pingTimoutTime, Time.unscaledTime));
			}
			yield return null;
		}

		try
		{
			if (!string.IsNullOrEmpty(www.error))
			{
				if (debugMode)
				{
					Debug.LogWarning(string.Format("NetworkChecker:CheckInternet - Server error: {0}", www.error));
				}
				isConnectedToInternet = false;
			}
			else
			{
				// Only a JSON object whose "status" is "success" counts as online. A decode result
				// that is not a Hashtable throws the cast and is caught as offline.
				Hashtable returnParam = (Hashtable)MiniJSON.jsonDecode(www.text);
				
				if ((returnParam != null) && 
				    returnParam.ContainsKey("status") && 
				    (returnParam["status"].ToString() == "success"))
				{
					isConnectedToInternet = true;
				}
				else
				{
					isConnectedToInternet = false;
				}
			}
		}
		catch
		{
			isConnectedToInternet = false;
		}
		www.Dispose();

		if (isConnectedToInternet)
		{
			lastSucceedTime = Time.unscaledTime;
		}

		if (debugMode)
		{
			Debug.Log(string.Format("NetworkChecker:CheckInternet - prevIsConnectedToInternet={0}, isConnectedToInternet={1}", prevIsConnectedToInternet, isConnectedToInternet));
		}

		// Events fire only when the state changes, so repeated successes or repeated failures fire
		// nothing.
		if (prevIsConnectedToInternet && (!isConnectedToInternet))
		{
			disconnectedInternetEvent.fire();

			if (debugMode)
			{
				Debug.Log("NetworkChecker:CheckInternet - Fire disconnected Internet events");
			}
		}
		else if ((!prevIsConnectedToInternet) && isConnectedToInternet)
		{
			connectedInternetEvent.fire();

			if (debugMode)
			{
				Debug.Log("NetworkChecker:CheckInternet - Fire connected Internet events");
			}
		}

		if (debugMode)
		{
			Debug.Log(string.Format("NetworkChecker:CheckInternet - Ping returned, isConnectedToInternet={0}", isConnectedToInternet));
		}
	}

	/// <summary>
	/// After this call the next EnsureInternet pings at once, and every earlier event subscriber
	/// has been dropped.
	/// </summary>
	static public void StaticReset()
	{
		isConnectedToInternet = false;
		lastSucceedTime = -100.0f;
		connectedInternetEvent = null;
		disconnectedInternetEvent = null;
	}
}
