// The host's commands: call, wait, show and the stand-ins' own commands, on a game started at its first scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public class GameHost
    {
        /// <summary>
        /// The order matters: the data folder must exist before Engine.Reset receives its absolute
        /// path, and the scene builders are registered before the first scene is loaded by the name
        /// they are keyed under.
        /// </summary>
        public GameHost(string dataPath)
        {
            Directory.CreateDirectory(dataPath);
            GameServer.WebServer.StartUnlessSet();
            Engine.Reset(Path.GetFullPath(dataPath));
            NotificationManager.CancelAll();
            Scenes.Register();
            Engine.LoadSceneNow(Scenes.First);
            // Running 0.1 s of game time lets the first scene's start-up code run before the first
            // command arrives.
            Engine.RunFor(0.1f);
        }

        /// <summary>
        /// Each line is split into words, and the first word picks the command. Every branch
        /// returns the text to report. Commands that feed input or network traffic into the game
        /// then run Engine.RunFor(Time.deltaTime), so the game's next update has seen the change by
        /// the time the reply is returned.
        /// </summary>
        public string Execute(string line)
        {
            List<string> words = Split(line);
            try
            {
                // An empty or blank line gives no words, so words[0] throws here. A command with
                // too few words throws at its missing index. Both exceptions are caught below and
                // reported as "error: …" rather than escaping.
                switch (words[0])
                {
                    case "call": return Call(words[1], words[2], words.Skip(3).ToList());
                    // The reply echoes the argument as typed, not the parsed number, so "wait
                    // 2.50" answers "waited 2.50 s".
                    case "wait": Engine.RunFor(Number(words[1])); return "waited " + words[1] + " s";
                    case "show": return Show(words.Count > 1 ? words[1] : null);
                    case "notifications": return Notifications();
                    case "axis": CnControls.CnInputManager.SetAxis(words[1], Number(words[2])); Engine.RunFor(Time.deltaTime); return "axis " + words[1] + " " + words[2];
                    case "key":
                        // A word that parses as a KeyCode name sets that key; any other word is
                        // treated as a virtual button name. Only "1" means pressed, and every
                        // other value releases the key or button.
                        if (Enum.TryParse(words[1], out KeyCode key)) Input.SetKey(key, words[2] == "1");
                        else CnControls.CnInputManager.SetButton(words[1], words[2] == "1");
                        Engine.RunFor(Time.deltaTime);
                        return "key " + words[1] + " " + words[2];
                    case "lan-send": Prototype.NetworkLobby.LobbyManager.s_Singleton.RemotePlayerSends(words[1], words[2], Arguments(Prototype.NetworkLobby.LobbyManager.s_Singleton.gamePlayerPrefab, words[2], words.Skip(3).ToList())); Engine.RunFor(Time.deltaTime); return "sent " + words[2] + " from " + words[1];
                    // Each word after "push" is split at its first '=' only, so a value may itself
                    // contain '='. A word with no '=' makes w[1] throw. A key given twice makes
                    // ToDictionary throw. Both come back as errors.
                    case "push": Firebase.Messaging.FirebaseMessaging.Arrive(words.Skip(1).Select(w => w.Split('=', 2)).ToDictionary(w => w[0], w => w[1])); Engine.RunFor(Time.deltaTime); return "a push message arrived";
                    case "facebook-user": Facebook.Unity.FB.DialogUser = string.Join(" ", words.Skip(1)); return "the Facebook log-in dialog signs in " + Facebook.Unity.FB.DialogUser;
                    // The host's text is cut from the raw trimmed line, starting after the first
                    // occurrence of the address. This keeps its quotes and inner spacing, which
                    // Split would have removed.
                    case "lan-host": Prototype.NetworkLobby.LobbyManager.s_Singleton.discovery.Hear(words[1], line.Trim().Substring(line.Trim().IndexOf(words[1], StringComparison.Ordinal) + words[1].Length).Trim()); Engine.RunFor(Time.deltaTime); return "heard a LAN host at " + words[1];
                    // The remaining words must all be integers; int.Parse throws on anything else,
                    // and the command then answers with an error.
                    case "lan-host-sends": Prototype.NetworkLobby.LobbyManager.s_Singleton.RemoteHostSends(Find("MatchManager").GetComponent<UnityEngine.Networking.NetworkIdentity>(), words[1], words.Skip(2).Select(int.Parse).ToArray()); Engine.RunFor(Time.deltaTime); return "the LAN host sent " + words[1];
                    case "lan-host-stops": Prototype.NetworkLobby.LobbyManager.s_Singleton.RemoteHostStops(); Engine.RunFor(Time.deltaTime); return "the LAN host stopped";
                    case "lan-join": Prototype.NetworkLobby.LobbyManager.s_Singleton.RemotePlayerJoins(words[1]); Engine.RunFor(Time.deltaTime); return "joined " + words[1];
                    case "online-join": return OnlineJoin(words[1], words.Count > 2 ? words[2] : null);
                    // The named player must already have joined through online-join, because
                    // OtherPlayer looks players up by that name.
                    case "online-spawn": Spawn(PhotonNetwork.OtherPlayer(words[1])); Engine.RunFor(Time.deltaTime); return "spawned " + words[1];
                    case "online-chat": PhotonNetwork.ReceiveRpc(UnityEngine.Object.FindObjectOfType<torrelio.networking.mazemilitia.PhotonChatPeer>().photonView.viewID, "ReceiveBroadcastMessage", string.Join(" ", words.Skip(2)), PhotonNetwork.OtherPlayer(words[1])); Engine.RunFor(Time.deltaTime); return words[1] + " said it in the room";
                    // Words 2–4 give the position as x, y, z. Word 5 is the last argument. The 0f
                    // between them is fixed.
                    case "online-move": PhotonNetwork.ReceiveRpc(ViewOf(PhotonNetwork.OtherPlayer(words[1])), "ReceiveTransformData", new Vector3(Number(words[2]), Number(words[3]), Number(words[4])), 0f, Number(words[5])); Engine.RunFor(Time.deltaTime); return words[1] + " moved";
                    case "online-send": PhotonNetwork.ReceiveRpc(ViewOf(PhotonNetwork.OtherPlayer(words[1])), words[2], Arguments(NetworkManager.Instance.onlinePlayerPrefab, words[2], words.Skip(3).ToList())); Engine.RunFor(Time.deltaTime); return words[1] + "'s device sent " + words[2];
                    // Unlike lan-host-sends, the integers are boxed into an object array, because
                    // ReceiveRpc takes its arguments as objects.
                    case "online-master-sends": PhotonNetwork.ReceiveRpc(Find("MatchManager").GetComponent<PhotonView>().viewID, words[1], words.Skip(2).Select(int.Parse).Cast<object>().ToArray()); Engine.RunFor(Time.deltaTime); return "the master client sent " + words[1];
                    case "online-leave": PhotonNetwork.OtherPlayerLeaves(PhotonNetwork.OtherPlayer(words[1])); Engine.RunFor(Time.deltaTime); return words[1] + " left the room";
                    default: return "unknown command: " + words[0];
                }
            }
            catch (Exception e)
            {
                // Methods called through reflection wrap their exceptions in
                // TargetInvocationException. Unwrapping it reports the game's own message instead
                // of the wrapper's.
                return "error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message;
            }
        }

        /// <summary>
        /// Splits on spaces outside double quotes and removes the quote marks. Runs of spaces give
        /// no empty words. For example, call "Canvas/Play Now" Button.onClick becomes three words:
        /// call, Canvas/Play Now and Button.onClick.
        /// </summary>
        static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line.Trim())
            {
                // A quote marks the word as started even when nothing follows it. Quotes may also
                // sit mid-word: a"b c"d becomes the single word ab cd.
                if (c == '"') { quoted = !quoted; any = true; }
                else if (c == ' ' && !quoted) { if (any) words.Add(word.ToString()); word.Clear(); any = false; }
                else { word.Append(c); any = true; }
            }
            // The last word has no trailing space to flush it, so it is added here.
            if (any) words.Add(word.ToString());
            return words;
        }

        /// <summary>Finds an object by its hierarchy path from a root, inactive objects included.</summary>
        public static GameObject Find(string path)
        {
            // Leading and trailing slashes are ignored, so "/Canvas/Panel/" and "Canvas/Panel"
            // find the same object.
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject root in Roots())
            {
                // Several roots may share a name. Each one is tried in turn, and the first one
                // under which the whole path resolves wins.
                if (root.name != parts[0]) continue;
                Transform t = root.transform;
                foreach (string part in parts.Skip(1))
                {
                    // "Name[i]" is the i-th child of that name, counted from 0.
                    int at = part.IndexOf('['), index = at < 0 ? 0 : int.Parse(part.Substring(at + 1).TrimEnd(']'));
                    string name = at < 0 ? part : part.Substring(0, at);
                    // Once a step finds no child, t stays null for the rest of the path. That root
                    // is then skipped instead of throwing partway through.
                    t = t == null ? null : t.Cast<Transform>().Where(c => c.name == name).Skip(index).FirstOrDefault();
                }
                if (t != null) return t.gameObject;
            }
            // Reached only when no root of that name holds the whole path. A path of just a root's
            // name returns that root.
            throw new ArgumentException("no object at " + path);
        }

        static IEnumerable<GameObject> Roots() { return Engine.Roots(); }

        string Call(string path, string target, List<string> args)
        {
            GameObject go = Find(path);
            // The text is split at the last dot, so a full type name works too:
            // "UnityEngine.UI.Button.onClick" gives the type UnityEngine.UI.Button and the member
            // onClick. A target with no dot makes Substring throw.
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            // When several components match the name, the first on the object is used.
            Component component = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == typeName || c.GetType().FullName == typeName)
                ?? throw new ArgumentException("no " + typeName + " on " + path);
            PropertyInfo uiEvent = component.GetType().GetProperty(methodName, BindingFlags.Public | BindingFlags.Instance);
            // A public property whose type has a parameterless Invoke, such as a Button's onClick
            // UnityEvent, is fired the way a tap fires it. This applies only when no arguments
            // were given; with arguments, a method of that name is sought instead.
            if (uiEvent != null && args.Count == 0 && uiEvent.PropertyType.GetMethod("Invoke", Type.EmptyTypes) != null)
            {
                // A tap reaches only a control that is on screen and enabled.
                if (!go.activeInHierarchy || (component is Selectable control && !control.interactable))
                    throw new InvalidOperationException(path + " cannot be tapped now");
                // Invoke is called on the event object held in the property, so every listener the
                // scene wired runs.
                uiEvent.PropertyType.GetMethod("Invoke", Type.EmptyTypes).Invoke(uiEvent.GetValue(component), null);
                // One engine step follows every call, so effects the game applies on its next
                // frame show in the following command.
                Engine.Step();
                return "called " + target;
            }
            // Only the name and the number of parameters are matched. Among overloads with the
            // same count, the first one reflection returns is used.
            MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Count)
                ?? throw new ArgumentException("no public " + methodName + " with " + args.Count + " arguments on " + typeName);
            object result = method.Invoke(component, Convert(method.GetParameters(), args));
            Engine.Step();
            // The return value is shown through its ToString, for example "called Shop.GetPrice ->
            // 40".
            return method.ReturnType == typeof(void) ? "called " + target : "called " + target + " -> " + result;
        }

        /// <summary>What another device sends: the arguments of the method of that name on the player object (the prefab's components), converted as a tap's.</summary>
        static object[] Arguments(GameObject player, string method, List<string> args)
        {
            // Non-public methods are searched too, since the methods another device triggers need
            // not be public. The first match across all the player's MonoBehaviours is used.
            MethodInfo found = player.GetComponents<MonoBehaviour>().SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Count)
                ?? throw new ArgumentException("no " + method + " with " + args.Count + " arguments on the player");
            return Convert(found.GetParameters(), args);
        }

        static object[] Convert(ParameterInfo[] parameters, List<string> args)
        {
            // Each text argument is converted to the type of the parameter at the same position.
            // The caller has already checked that the counts are equal.
            return args.Select((arg, i) => Convert(arg, parameters[i].ParameterType)).ToArray();
        }

        static object Convert(string value, Type type)
        {
            // GameObject and Component parameters take a hierarchy path. A component that is
            // missing from the found object comes back from GetComponent rather than throwing
            // here.
            if (type == typeof(GameObject)) return Find(value);
            if (typeof(Component).IsAssignableFrom(type)) return Find(value).GetComponent(type);
            // Enum values are given by member name, and the match is case-sensitive.
            if (type.IsEnum) return Enum.Parse(type, value);
            // Vectors are written without spaces, for example "1.5,0,-2". Fewer than three parts
            // makes the indexing throw.
            if (type == typeof(Vector3)) { string[] xyz = value.Split(','); return new Vector3(Number(xyz[0]), Number(xyz[1]), Number(xyz[2])); }
            // The invariant culture keeps "0.5" meaning one half whatever the machine's locale is.
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Another player joins this room (or the named room, making it), and spawns its player object here when this client plays in that room.</summary>
        static string OnlineJoin(string name, string room)
        {
            PhotonPlayer other = PhotonNetwork.OtherPlayerJoins(name, room);
            // The player object is spawned only if this client is in a room, the name now resolves
            // to the player who just joined (so that player joined this room and not another), and
            // the scene has a spawner.
            if (PhotonNetwork.inRoom && PhotonNetwork.OtherPlayer(name) == other && Ixnenor.MazeMilitia.Gameplaycode.PhotonPlayerInstantiation.Instance != null)
                Spawn(other);
            Engine.RunFor(Time.deltaTime);
            // With no room named, the reply names this client's current room.
            return name + " joined " + (room ?? PhotonNetwork.room.Name);
        }

        /// <summary>What the other player's client sends on joining: its player object, under the first view id it allocates.</summary>
        static void Spawn(PhotonPlayer other)
        {
            // The player object is placed at the origin with no rotation. Its view id comes from
            // ViewOf, so later online-move and online-send commands address the same object.
            PhotonNetwork.ReceiveRpc(Ixnenor.MazeMilitia.Gameplaycode.PhotonPlayerInstantiation.Instance.photonView.viewID, "SpawnOnNetwork",
                Vector3.zero, Quaternion.identity, ViewOf(other), other.NickName, other);
        }

        /// <summary>The view of another player's player object: the first id its client allocates.</summary>
        static int ViewOf(PhotonPlayer other)
        {
            // Photon numbers a client's views from its player ID times 1000. For example, player
            // 3's first allocated view is 3001.
            return other.ID * 1000 + 1;
        }

        static float Number(string text)
        {
            return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The screen: the active objects under a path (all scenes' roots by default) and what each UI element shows.</summary>
        public string Show(string path)
        {
            StringBuilder text = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
            // A given path shows only that object's subtree. The path must resolve, or Find
            // throws.
            IEnumerable<GameObject> roots = path == null ? Roots() : new[] { Find(path) };
            foreach (GameObject root in roots) Show(root, 0, text);
            return text.ToString().TrimEnd();
        }

        static void Show(GameObject go, int depth, StringBuilder text)
        {
            // An object that is inactive itself is left out together with its whole subtree, since
            // its children would not be on screen either.
            if (!go.activeSelf) return;
            text.Append(new string(' ', depth * 2)).Append(go.name);
            // Components are listed in the object's own order, for example Play [Image none
            // RGBA(1.000, 1.000, 1.000, 1.000)] [Button].
            foreach (Component c in go.GetComponents<Component>())
            {
                string shown = Describe(c);
                if (shown != null) text.Append(" [").Append(shown).Append(']');
            }
            text.Append('\n');
            foreach (Transform child in go.transform) Show(child.gameObject, depth + 1, text);
        }

        static string Describe(Component c)
        {
            switch (c)
            {
                case Text t: return "Text \"" + t.text + "\"";
                // The fill amount is shown only when below 1, so a full bar prints no fill figure.
                case Image i: return "Image " + (i.sprite != null ? i.sprite.name : "none") + " " + i.color + (i.fillAmount < 1f ? " fill " + i.fillAmount : "");
                case RawImage r: return "RawImage " + (r.texture != null ? r.texture.name : "none");
                // A Button is listed only with its enabled state. Its label belongs to a child
                // Text, which prints on its own line.
                case Button b: return "Button" + (b.interactable ? "" : " off");
                case Toggle t: return "Toggle " + (t.isOn ? "on" : "off");
                case Slider s: return "Slider " + s.value + " of " + s.minValue + ".." + s.maxValue;
                case InputField f: return "InputField \"" + f.text + "\"";
                case CanvasGroup g: return "CanvasGroup alpha " + g.alpha;
                // Every object has a Transform, so it is left unlisted to keep the lines short.
                case Transform _: return null;
                // Any other component is shown by its short type name.
                default: return c.GetType().Name;
            }
        }

        static string Notifications()
        {
            // Otherwise each scheduled notification's text is written on its own line, in the
            // order the list holds them.
            if (NotificationManager.Scheduled.Count == 0) return "no notifications scheduled";
            return string.Join("\n", NotificationManager.Scheduled.Select(n => n.ToString()));
        }
    }
}
