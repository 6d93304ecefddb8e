using System;
using System.Collections;
using Prime31;
using UnityEngine;

/// <summary>
/// Talks to the game's web server. Get sends a GET to ServerSettings.DOMAIN plus the path and hands
/// the decoded JSON reply to onComplete, or the error to onError.
/// </summary>
public class ServerManager : MonoBehaviour
{
    static ServerManager _instance;

    static ServerManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("ServerManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<ServerManager>();
            }
            return _instance;
        }
    }

    public static void Get(string path, Action<Hashtable> onComplete, Action<string> onError)
    {
        instance.StartCoroutine(instance.GetCoroutine(ServerSettings.DOMAIN + path, onComplete, onError));
    }

    IEnumerator GetCoroutine(string url, Action<Hashtable> onComplete, Action<string> onError)
    {
        WWW www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("ServerManager:Get - " + url + " failed: " + www.error);
            if (onError != null)
                onError(www.error);
        }
        else if (onComplete != null)
        {
            onComplete(MiniJSON.jsonDecode(www.text) as Hashtable);
        }
    }
}
