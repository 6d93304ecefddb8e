// The player's commands, one a line: wait, key, drag, release, click, gui, show, prefs, pause and
// resume, the other peers (peer) and rooms (room), and quit.
using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Commands
{
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        switch (words[0])
        {
            case "wait":
                Engine.Run(Number(words[1]));
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Engine.Step();
                Engine.Step();
                break;
            case "drag":
                Input.HoldMouse(new Vector2(Number(words[1]), Number(words[2])));
                Engine.Step();
                break;
            case "release":
                Input.ReleaseMouse();
                Engine.Step();
                break;
            case "click":
                Click(words[1], words[2], words.Length > 3 ? string.Join(" ", words, 3, words.Length - 3) : null);
                Engine.Step();
                break;
            case "gui":
                Engine.guiPress = string.Join(" ", words, 1, words.Length - 1);
                Engine.Step();
                break;
            case "show":
                Show();
                break;
            case "pause":
            case "resume":
                Engine.Broadcast("OnApplicationPause", words[0] == "pause");
                Engine.Step();
                break;
            case "room":
                Room(words);
                break;
            case "peer":
                Peer(words);
                Engine.Step();
                break;
            case "prefs":
                foreach (string pref in PlayerPrefs.Dump())
                    Console.WriteLine(pref);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }

    /// <summary>room NAME CONNECTED LIMIT [COMMENT [PING [silent]]]: COMMENT - is none; a silent room never answers a join.</summary>
    static void Room(string[] words)
    {
        string comment = words.Length > 4 && words[4] != "-" ? words[4] : string.Empty;
        int ping = words.Length > 5 ? int.Parse(words[5], CultureInfo.InvariantCulture) : 50;
        RemotePeers.AddRoom(words[1], int.Parse(words[2], CultureInfo.InvariantCulture), int.Parse(words[3], CultureInfo.InvariantCulture), comment, ping, !(words.Length > 6 && words[6] == "silent"));
    }

    /// <summary>
    /// The other peers. peer join NAME: a player joins and instantiates their plane, which tells its
    /// name. peer spawn PEER PREFAB [X Y]: a peer's network-instantiated object arrives here. peer
    /// rpc PEER OBJECT METHOD [ARGS]: a peer's RPC on that object arrives. peer move NAME X Y: their
    /// plane moves there. peer leave NAME: they leave; peer leave server: this client's server goes.
    /// The server is the peer called server.
    /// </summary>
    static void Peer(string[] words)
    {
        switch (words[1])
        {
            case "join":
                NetworkPlayer player = RemotePeers.Join(words[2]);
                GameObject plane = RemotePeers.Instantiate(player, Scenes.networkPrefabs["Player"], Vector3.zero);
                RemotePeers.Rpc(player, plane.GetComponent<NetworkView>(), "RPCSetUpAttributes", RPCMode.OthersBuffered, 0, 1, words[2], 0, 1, 0, false);
                break;
            case "spawn":
                Vector3 position = words.Length > 5 ? new Vector3(Number(words[4]), Number(words[5])) : Vector3.zero;
                RemotePeers.Instantiate(RemotePeers.Player(words[2]), Scenes.networkPrefabs[words[3]], position);
                break;
            case "rpc":
                GameObject target = Find(words[3]);
                var args = new object[words.Length - 5];
                Array.Copy(words, 5, args, 0, args.Length);
                RemotePeers.Rpc(RemotePeers.Player(words[2]), target.GetComponent<NetworkView>(), words[4], RPCMode.Others, args);
                break;
            case "move":
                Find(words[2]).transform.position = new Vector3(Number(words[3]), Number(words[4]));
                break;
            case "leave":
                if (words[2] == "server")
                    RemotePeers.LoseServer();
                else
                    RemotePeers.Leave(RemotePeers.Player(words[2]));
                break;
            default:
                Console.WriteLine("Unknown peer command: " + string.Join(" ", words));
                break;
        }
    }

    static GameObject Find(string objectName)
    {
        foreach (GameObject go in Engine.Objects)
        {
            if (go.name == objectName && go.activeInHierarchy)
                return go;
        }
        throw new ArgumentException("No active object " + objectName);
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// What the screen shows: the state, every active label's text (without NGUI's colour codes),
    /// every shown sprite (a world sprite with its position), and the toast.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("State: " + GameManager.curState);
        foreach (GameObject go in Engine.Objects)
        {
            if (!go.activeInHierarchy)
                continue;
            string text = null;
            UILabel label = go.GetComponent<UILabel>();
            UnityEngine.UI.Text uiText = go.GetComponent<UnityEngine.UI.Text>();
            UISprite sprite = go.GetComponent<UISprite>();
            SpriteRenderer spriteRenderer = go.GetComponent<SpriteRenderer>();
            if (label != null && label.enabled)
                text = label.text;
            else if (uiText != null && uiText.enabled)
                text = uiText.text;
            else if (sprite != null && sprite.enabled && sprite.spriteName.Length > 0)
                text = "(" + sprite.spriteName + ")";
            else if (spriteRenderer != null && spriteRenderer.enabled && spriteRenderer.sprite != null)
                text = "<" + spriteRenderer.sprite.name + "> at " + Position(go.transform.position);
            if (!string.IsNullOrEmpty(text))
                Console.WriteLine((go.transform.parent != null ? go.transform.parent.name + "/" : string.Empty) + go.name + ": " + Regex.Replace(text, @"\[([0-9a-fA-F]{6}|-)\]", string.Empty));
        }
        if (EtceteraComboManager.toast != null)
            Console.WriteLine("Toast: " + EtceteraComboManager.toast);
    }

    /// <summary>A world position to two decimals, e.g. (1.25, -2.00).</summary>
    static string Position(Vector3 p)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", Math.Round(p.x, 2) + 0.0, Math.Round(p.y, 2) + 0.0);
    }

    /// <summary>
    /// What a button press does: calls a public method of a component on the named active object;
    /// NAME#N picks the Nth active object of that name.
    /// </summary>
    static void Click(string objectName, string methodName, string arg)
    {
        int nth = 1;
        int hash = objectName.LastIndexOf('#');
        if (hash > 0)
        {
            nth = int.Parse(objectName.Substring(hash + 1), CultureInfo.InvariantCulture);
            objectName = objectName.Substring(0, hash);
        }
        foreach (GameObject go in Engine.Objects)
        {
            if (go.name != objectName || !go.activeInHierarchy || --nth > 0)
                continue;
            foreach (Component c in go.GetComponents<Component>())
            {
                MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                if (m == null)
                    continue;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    if (i == 0 && arg != null)
                        args[i] = ps[i].ParameterType.IsEnum ? Enum.Parse(ps[i].ParameterType, arg) : Convert.ChangeType(arg, ps[i].ParameterType, CultureInfo.InvariantCulture);
                    else
                        args[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
                }
                try
                {
                    m.Invoke(m.IsStatic ? null : c, args);
                }
                catch (TargetInvocationException e)
                {
                    Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message + Environment.NewLine + e.InnerException.StackTrace);
                }
                return;
            }
        }
        Console.WriteLine("No active object " + objectName + " with a method " + methodName);
    }
}
