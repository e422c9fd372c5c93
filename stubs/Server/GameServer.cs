// Stands in for the game's server: the VELMENIX *.aspx services and GetTime, in process on 127.0.0.1.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web.Script.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Server
{
    /// <summary>
    /// An HttpListener on a free loopback port that keeps players, sessions, friends, matches,
    /// challenges, stats and notification counts in memory (and in Folder) and answers every request with HTTP 200
    /// and a JSON object, errors as {"error":{"c":code,"m":text}}. Parameters are read from the query
    /// and the form body alike. Signed calls need a token of a session of auth_player_id and the icc
    /// the client computes (Security.cs): MD5 of every other parameter value in sent order plus the
    /// key. Point the clients' m_server at BaseUrl without its last slash.
    /// </summary>
    public sealed class GameServer
    {
        /// <summary>
        /// Start restores saved state, picks a free loopback port by briefly opening a TcpListener,
        /// and binds the HttpListener there, retrying up to ten times after failed binds. It then
        /// runs Serve on a background thread until Stop closes the listener. Serve passes each
        /// request to Answer, which gathers query and non-JSON body pairs, keeps fcm/send bodies
        /// per target token and serves HTML at the root. Otherwise it calls Handle then Save under
        /// m_lock, answering 404 when Handle knows no service. Four services need no session,
        /// though authenticate checks icc; the rest need a session token of auth_player_id and a
        /// valid icc.
        /// </summary>
        public const int ErrorSession = 20001;
        public const int ErrorSignature = 20002;
        public const int ErrorParameter = 20004;
        public const int ErrorUnknown = 20010;

        /// <summary>Key the client appends before hashing (Security.GenerateRequestICCHash).</summary>
        public string IccKey = "YOUR_ICC_KEY";

        /// <summary>What GetServiceInfo reports.</summary>
        public bool Healthy = true;
        public string Version = "1.0.0";

        /// <summary>The server's clock (UTC), used for creation dates and GetTime.</summary>
        public Func<DateTime> Now = () => DateTime.UtcNow;

        private readonly object m_lock = new object();
        private HttpListener m_listener;
        private Thread m_thread;
        private int m_nextId = 1;

        private readonly List<SPlayer> m_players = new List<SPlayer>();
        private readonly Dictionary<string, SSession> m_sessions = new Dictionary<string, SSession>();
        private readonly Dictionary<string, List<string>> m_friends = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, SMatch> m_matches = new Dictionary<string, SMatch>();
        private readonly List<SChallenge> m_challenges = new List<SChallenge>();
        private readonly List<SStats> m_stats = new List<SStats>();
        private readonly Dictionary<string, int> m_notifications = new Dictionary<string, int>();

        /// <summary>The JSON bodies posted to fcm/send, in order.</summary>
        public readonly List<string> Pushes = new List<string>();
        /// <summary>The bodies posted to fcm/send that the device of their "to" token has not taken yet.</summary>
        private readonly Dictionary<string, List<string>> m_kept = new Dictionary<string, List<string>>();

        /// <summary>
        /// Setting: a folder whose file server.state keeps what State lists between starts (read by
        /// Start, written after each change); null keeps it in memory only.
        /// </summary>
        public string Folder;
        private string m_saved;

        /// <summary>The cross-promotion click pings: origin, destination, icon, mode, language, experiment.</summary>
        public readonly List<string[]> CrossPromoClicks = new List<string[]>();

        public string BaseUrl { get; private set; }

        /// <summary>
        /// Starts listening on a free port of 127.0.0.1 and returns "http://127.0.0.1:port/".
        /// </summary>
        public string Start()
        {
            if (Folder != null && File.Exists(Path.Combine(Folder, "server.state")))
            {
                Load();
            }
            for (int attempt = 0; m_listener == null; attempt++)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                HttpListener listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    listener.Start();
                    m_listener = listener;
                    BaseUrl = "http://127.0.0.1:" + port + "/";
                }
                catch (HttpListenerException)
                {
                    if (attempt >= 10)
                    {
                        throw;
                    }
                }
            }

            m_thread = new Thread(Serve);
            m_thread.IsBackground = true;
            m_thread.Start();
            return BaseUrl;
        }

        public void Stop()
        {
            if (m_listener == null)
            {
                return;
            }

            m_listener.Close();
            m_listener = null;
            m_thread.Join(2000);
        }

        /// <summary>
        /// The pushes posted for a device's token since it last took them (a start of its player takes
        /// them for the messaging stand-in).
        /// </summary>
        public List<string> TakePushes(string token)
        {
            lock (m_lock)
            {
                List<string> kept;
                if (!m_kept.TryGetValue(token, out kept))
                {
                    return new List<string>();
                }
                m_kept.Remove(token);
                Save();
                return kept;
            }
        }

        /// <summary>What the state file keeps: the next id, then the collections.</summary>
        private object[] State()
        {
            return new object[] { m_nextId, m_players, m_sessions, m_friends, m_matches, m_challenges, m_stats, m_notifications, Pushes, m_kept, CrossPromoClicks };
        }

        private void Load()
        {
            object[] state = State();
            object[] saved;
            using (FileStream file = File.OpenRead(Path.Combine(Folder, "server.state")))
            {
                saved = (object[])new BinaryFormatter().Deserialize(file);
            }
            m_nextId = (int)saved[0];
            for (int i = 1; i < state.Length; i++)
            {
                if (state[i] is IDictionary)
                {
                    foreach (DictionaryEntry entry in (IDictionary)saved[i])
                    {
                        ((IDictionary)state[i])[entry.Key] = entry.Value;
                    }
                }
                else
                {
                    foreach (object item in (IList)saved[i])
                    {
                        ((IList)state[i]).Add(item);
                    }
                }
            }
        }

        /// <summary>Writes the state file when the state differs from what was last written (under m_lock).</summary>
        private void Save()
        {
            if (Folder == null)
            {
                return;
            }
            MemoryStream bytes = new MemoryStream();
            new BinaryFormatter().Serialize(bytes, State());
            string text = Convert.ToBase64String(bytes.ToArray());
            if (text != m_saved)
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllBytes(Path.Combine(Folder, "server.state"), bytes.ToArray());
                m_saved = text;
            }
        }

        private void Serve()
        {
            HttpListener listener = m_listener;
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    // A failure of the stand-in itself reaches the client as an HTTP error.
                    try
                    {
                        context.Response.StatusCode = 500;
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string raw = context.Request.RawUrl;
            int q = raw.IndexOf('?');
            string path = (q >= 0 ? raw.Substring(0, q) : raw).Trim('/');

            List<KeyValuePair<string, string>> args = new List<KeyValuePair<string, string>>();
            if (q >= 0)
            {
                ReadPairs(raw.Substring(q + 1), false, args);
            }
            string text = string.Empty;
            if (context.Request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }
            }

            if (!text.StartsWith("{"))
            {
                ReadPairs(text, true, args);
            }
            string body;
            string type = "application/json; charset=utf-8";
            int status = 200;
            if (path == "fcm/send")
            {
                // The push the game sends to another player (FirebaseMessagingManager), kept as sent
                // and for the device of its token until that device takes it (TakePushes).
                lock (m_lock)
                {
                    Pushes.Add(text);
                    object to;
                    ((Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(text)).TryGetValue("to", out to);
                    if (to is string)
                    {
                        List<string> kept;
                        if (!m_kept.TryGetValue((string)to, out kept))
                        {
                            kept = new List<string>();
                            m_kept[(string)to] = kept;
                        }
                        kept.Add(text);
                    }
                    Save();
                }
                body = "{\"success\":1}";
            }
            else if (path.Length == 0)
            {
                // The reachability check reads this page when pointed here.
                body = "<html itemtype=\"http://schema.org/WebPage\"><head><title>stand-in</title></head><body></body></html>";
                type = "text/html; charset=utf-8";
            }
            else
            {
                object reply;
                lock (m_lock)
                {
                    reply = Handle(path.ToLowerInvariant(), new Args(args));
                    Save();
                }
                if (reply == null)
                {
                    status = 404;
                    reply = Error(ErrorUnknown, "Unknown service " + path);
                }
                body = reply.ToString();
            }

            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }

        /// <summary>
        /// Query values arrive as the client wrote them, only %-escaped by its Uri; form values are
        /// form-encoded, where + is a space.
        /// </summary>
        private static void ReadPairs(string text, bool form, List<KeyValuePair<string, string>> into)
        {
            foreach (string part in text.Split('&'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                int eq = part.IndexOf('=');
                string key = eq >= 0 ? part.Substring(0, eq) : part;
                string value = eq >= 0 ? part.Substring(eq + 1) : string.Empty;
                if (form)
                {
                    key = key.Replace('+', ' ');
                    value = value.Replace('+', ' ');
                }
                into.Add(new KeyValuePair<string, string>(Uri.UnescapeDataString(key), Uri.UnescapeDataString(value)));
            }
        }

        private sealed class Args
        {
            public readonly List<KeyValuePair<string, string>> List;

            public Args(List<KeyValuePair<string, string>> list)
            {
                List = list;
            }

            public string this[string key]
            {
                get
                {
                    foreach (KeyValuePair<string, string> pair in List)
                    {
                        if (pair.Key == key)
                        {
                            return pair.Value;
                        }
                    }
                    return null;
                }
            }

            public int Int(string key, int fallback)
            {
                int value;
                return int.TryParse(this[key], out value) ? value : fallback;
            }
        }

        private object Handle(string path, Args a)
        {
            switch (path)
            {
                case "getserviceinfo.aspx":
                    return new JsonObj { { "healthy", Healthy ? "true" : "false" }, { "version", Version } };
                case "gettime.aspx":
                    return new JsonObj { { "time", Now().ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) } };
                case "authenticate.aspx":
                    if (!SignatureValid(a))
                    {
                        return Error(ErrorSignature, "Invalid signature");
                    }
                    return Authenticate(a);
                case "webcheckicon/crosspromoiconevent.aspx":
                    CrossPromoClicks.Add(new[] { a["originpkg"], a["destpkg"], a["icon"], a["crossmode"], a["lang"], a["exp"] });
                    return Result();
            }

            if (!IsKnown(path))
            {
                return null;
            }

            SSession session;
            if (a["token"] == null || !m_sessions.TryGetValue(a["token"], out session) || session.PlayerId != a["auth_player_id"])
            {
                return Error(ErrorSession, "Invalid session");
            }
            if (!SignatureValid(a))
            {
                return Error(ErrorSignature, "Invalid signature");
            }

            switch (path)
            {
                case "getorcreateplayer.aspx":
                    {
                        SPlayer p = FindOrCreate(a);
                        return p == null ? Error(ErrorUnknown, "Unknown player") : Render(p);
                    }
                case "createplayer.aspx":
                    {
                        SPlayer p = NewPlayer();
                        p.Nickname = a["nickname"];
                        p.DeviceId = a["device_id"];
                        p.CustomData = a["custom_data"];
                        foreach (KeyValuePair<string, string> pair in JsonText.ReadStringMap(a["platform_ids"]))
                        {
                            p.PlatformIds[pair.Key] = pair.Value;
                        }
                        return Render(p);
                    }
                case "updateplayer.aspx":
                    {
                        SPlayer p = Player(a["player_id"]);
                        if (p == null)
                        {
                            return Error(ErrorUnknown, "Unknown player");
                        }
                        if (a["nickname"] != null)
                        {
                            p.Nickname = a["nickname"];
                        }
                        if (a["custom_data"] != null)
                        {
                            p.CustomData = a["custom_data"];
                        }
                        if (a["platform_ids"] != null)
                        {
                            if (a["platform_ids_replace"] == "true")
                            {
                                p.PlatformIds.Clear();
                            }
                            foreach (KeyValuePair<string, string> pair in JsonText.ReadStringMap(a["platform_ids"]))
                            {
                                p.PlatformIds[pair.Key] = pair.Value;
                            }
                        }
                        return Result();
                    }
                case "getplayerlist.aspx":
                    {
                        List<object> list = new List<object>();
                        foreach (string id in (a["player_ids"] ?? string.Empty).Split(','))
                        {
                            SPlayer p = Player(id);
                            if (p != null)
                            {
                                list.Add(Render(p));
                            }
                        }
                        return new JsonObj { { "player_list", list } };
                    }
                case "getrandomplayerlist.aspx":
                    {
                        List<object> list = new List<object>();
                        int count = a.Int("count", 0);
                        // random players are others than the player and his friends (those have rows of their own)
                        foreach (SPlayer p in m_players)
                        {
                            if (list.Count < count && p.Id != a["player_id"] && !Friends(a["player_id"]).Contains(p.Id))
                            {
                                list.Add(Render(p));
                            }
                        }
                        return new JsonObj { { "player_list", list } };
                    }
                case "removeplayerdata.aspx":
                    {
                        SPlayer p = Player(a["player_id"]);
                        if (p == null)
                        {
                            return Error(ErrorUnknown, "Unknown player");
                        }
                        p.Nickname = null;
                        p.CustomData = null;
                        p.DeviceId = null;
                        return Result();
                    }
                case "addfriend.aspx":
                    {
                        if (Player(a["player_id"]) == null || Player(a["friend_id"]) == null)
                        {
                            return Error(ErrorUnknown, "Unknown player");
                        }
                        Link(a["player_id"], a["friend_id"]);
                        Link(a["friend_id"], a["player_id"]);
                        return Result();
                    }
                case "getfriendlist.aspx":
                    {
                        List<string> ids = Friends(a["player_id"]);
                        List<object> list = new List<object>();
                        int from = a.Int("from", 0);
                        int count = a.Int("count", ids.Count);
                        for (int i = from; i < ids.Count && i < from + count; i++)
                        {
                            list.Add(Render(Player(ids[i])));
                        }
                        return new JsonObj { { "friends", new JsonObj { { "count", ids.Count }, { "list", list } } } };
                    }
                case "startchallenge.aspx":
                    {
                        if (Player(a["sender_id"]) == null || Player(a["receiver_id"]) == null)
                        {
                            return Error(ErrorUnknown, "Unknown player");
                        }
                        SChallenge c = new SChallenge();
                        c.Id = NextId();
                        c.Created = Now();
                        c.Player1 = a["sender_id"];
                        c.Player2 = a["receiver_id"];
                        c.Status = a.Int("status", 0);
                        c.CustomData = a["custom_data"];
                        c.Match1 = NewMatch(c.Player1, a["match_data"]);
                        m_challenges.Add(c);
                        Notify(c.Player2);
                        return Render(c);
                    }
                case "challengeresult.aspx":
                    {
                        SChallenge c = Challenge(a["challenge_id"]);
                        if (c == null)
                        {
                            return Error(ErrorUnknown, "Unknown challenge");
                        }
                        c.Match2 = NewMatch(c.Player2, a["match_data"]);
                        c.Result = a["result"];
                        c.Status = a.Int("status", c.Status);
                        if (a["custom_data"] != null)
                        {
                            c.CustomData = a["custom_data"];
                        }
                        Notify(c.Player1);
                        return Render(c);
                    }
                case "getactivechallenge.aspx":
                    return Challenges(a, false);
                case "getchallengeresult.aspx":
                    return Challenges(a, true);
                case "acknowledgechallengeresult.aspx":
                    {
                        SChallenge c = Challenge(a["challenge_id"]);
                        if (c == null)
                        {
                            return Error(ErrorUnknown, "Unknown challenge");
                        }
                        if (a["player_id"] == c.Player1)
                        {
                            c.Player1Acknowledged = true;
                        }
                        else if (a["player_id"] == c.Player2)
                        {
                            c.Player2Acknowledged = true;
                        }
                        else
                        {
                            return Error(ErrorParameter, "Player is not in this challenge");
                        }
                        return Render(c);
                    }
                case "logchallengestats.aspx":
                    {
                        string me = a["player_id"];
                        string other = a["oponent_id"];
                        if (Player(me) == null || Player(other) == null)
                        {
                            return Error(ErrorUnknown, "Unknown player");
                        }
                        SStats s = Stats(me, other);
                        // 0 draw, 1 player_id won, 2 oponent_id won (ChallengeResultType Draw, Win, Defeat).
                        switch (a.Int("result", 0))
                        {
                            case 1: s.AddWin(me); break;
                            case 2: s.AddWin(other); break;
                            default: s.Draws++; break;
                        }
                        return Render(s, me);
                    }
                case "getchallengestats.aspx":
                    {
                        string me = a["player_id"];
                        if (a["player2_id"] != null)
                        {
                            return Render(Stats(me, a["player2_id"]), me);
                        }
                        List<object> list = new List<object>();
                        foreach (SStats s in m_stats)
                        {
                            if (s.PlayerA == me || s.PlayerB == me)
                            {
                                list.Add(Render(s, me));
                            }
                        }
                        return new JsonObj { { "stat_list", list } };
                    }
                case "getmatch.aspx":
                    {
                        SMatch m;
                        if (a["match_id"] == null || !m_matches.TryGetValue(a["match_id"], out m))
                        {
                            return Error(ErrorUnknown, "Unknown match");
                        }
                        return Render(m);
                    }
                case "getnotificationscount.aspx":
                    {
                        int count;
                        m_notifications.TryGetValue(a["player_id"] ?? string.Empty, out count);
                        return new JsonObj { { "player_id", a["player_id"] }, { "count", count } };
                    }
                case "clearnotificationscount.aspx":
                    m_notifications[a["player_id"] ?? string.Empty] = 0;
                    return Result();
            }
            return null;
        }

        private static bool IsKnown(string path)
        {
            return Array.IndexOf(new[] {
                "getorcreateplayer.aspx", "createplayer.aspx", "updateplayer.aspx", "getplayerlist.aspx",
                "getrandomplayerlist.aspx", "removeplayerdata.aspx", "addfriend.aspx", "getfriendlist.aspx",
                "startchallenge.aspx", "challengeresult.aspx", "getactivechallenge.aspx", "getchallengeresult.aspx",
                "acknowledgechallengeresult.aspx", "logchallengestats.aspx", "getchallengestats.aspx", "getmatch.aspx",
                "getnotificationscount.aspx", "clearnotificationscount.aspx" }, path) >= 0;
        }

        /// <summary>
        /// The client's rule: MD5 (lower-case hex) of the values of every parameter but icc, in the
        /// order sent, followed by the key.
        /// </summary>
        private bool SignatureValid(Args a)
        {
            StringBuilder lumped = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in a.List)
            {
                if (pair.Key != "icc")
                {
                    lumped.Append(pair.Value);
                }
            }
            lumped.Append(IccKey);
            return a["icc"] == Md5(lumped.ToString());
        }

        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        private object Authenticate(Args a)
        {
            SPlayer p = FindOrCreate(a);
            if (p == null)
            {
                return Error(ErrorParameter, "No player id");
            }

            SSession s = new SSession();
            s.Key = Guid.NewGuid().ToString("N");
            s.Token = Md5(s.Key + NextId());
            s.PlayerId = p.Id;
            m_sessions[s.Token] = s;
            return new JsonObj {
                { "key", s.Key },
                { "token", s.Token },
                { "created", Now().ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) },
                { "duration", "1.00:00:00" },
                { "player", Render(p) } };
        }

        /// <summary>
        /// The player with the Facebook or Google id sent (a new one when neither is known; the
        /// sent ids are added to it), or the one of player_id; null when no id is sent.
        /// </summary>
        private SPlayer FindOrCreate(Args a)
        {
            string fb = a["fb_id"];
            string gplus = a["gplus_id"];
            if (fb == null && gplus == null)
            {
                return Player(a["player_id"]);
            }

            SPlayer found = null;
            foreach (SPlayer p in m_players)
            {
                if ((fb != null && Id(p, "facebook") == fb) || (found == null && gplus != null && Id(p, "gplus") == gplus))
                {
                    found = p;
                }
            }
            if (found == null)
            {
                found = NewPlayer();
            }
            if (fb != null)
            {
                found.PlatformIds["facebook"] = fb;
            }
            if (gplus != null)
            {
                found.PlatformIds["gplus"] = gplus;
            }
            return found;
        }

        private static string Id(SPlayer p, string platform)
        {
            string id;
            p.PlatformIds.TryGetValue(platform, out id);
            return id;
        }

        private object Challenges(Args a, bool finished)
        {
            if (a["challenge_id"] != null)
            {
                SChallenge one = Challenge(a["challenge_id"]);
                return one == null ? Error(ErrorUnknown, "Unknown challenge") : Render(one);
            }

            string me = a["player_id"];
            List<object> list = new List<object>();
            int skip = a.Int("from", 0);
            int count = a.Int("count", int.MaxValue);
            for (int i = m_challenges.Count - 1; i >= 0 && list.Count < count; i--)
            {
                SChallenge c = m_challenges[i];
                if ((c.Status == 4) == finished && (c.Player1 == me || c.Player2 == me) && skip-- <= 0)
                {
                    list.Add(Render(c));
                }
            }
            return new JsonObj { { "challenge_list", list } };
        }

        private SPlayer NewPlayer()
        {
            SPlayer p = new SPlayer();
            p.Id = NextId();
            m_players.Add(p);
            return p;
        }

        private SMatch NewMatch(string creator, string data)
        {
            SMatch m = new SMatch();
            m.Id = NextId();
            m.Created = Now();
            m.Creator = creator;
            m.RawData = data;
            m_matches[m.Id] = m;
            return m;
        }

        private string NextId()
        {
            return (m_nextId++).ToString();
        }

        private SPlayer Player(string id)
        {
            return m_players.Find(p => p.Id == id);
        }

        private SChallenge Challenge(string id)
        {
            return m_challenges.Find(c => c.Id == id);
        }

        private List<string> Friends(string id)
        {
            List<string> list;
            if (!m_friends.TryGetValue(id ?? string.Empty, out list))
            {
                list = new List<string>();
                m_friends[id ?? string.Empty] = list;
            }
            return list;
        }

        private void Link(string id, string friend)
        {
            if (!Friends(id).Contains(friend))
            {
                Friends(id).Add(friend);
            }
        }

        private void Notify(string id)
        {
            int count;
            m_notifications.TryGetValue(id, out count);
            m_notifications[id] = count + 1;
        }

        private SStats Stats(string a, string b)
        {
            SStats s = m_stats.Find(x => (x.PlayerA == a && x.PlayerB == b) || (x.PlayerA == b && x.PlayerB == a));
            if (s == null)
            {
                s = new SStats();
                s.PlayerA = a;
                s.PlayerB = b;
                m_stats.Add(s);
            }
            return s;
        }

        private static JsonObj Error(int code, string message)
        {
            return new JsonObj { { "error", new JsonObj { { "c", code }, { "m", message } } } };
        }

        private static JsonObj Result()
        {
            return new JsonObj { { "result", true } };
        }

        private static string Empty(string s)
        {
            return string.IsNullOrEmpty(s) ? null : s;
        }

        private static string Date(DateTime time)
        {
            return time.ToString("MM/dd/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        }

        private JsonObj Render(SPlayer p)
        {
            return new JsonObj {
                { "player_id", p.Id },
                { "nickname", Empty(p.Nickname) },
                { "device_id", Empty(p.DeviceId) },
                { "custom_data", Empty(p.CustomData) },
                { "platform_ids", p.PlatformIds } };
        }

        private JsonObj Render(SMatch m)
        {
            return new JsonObj {
                { "match_id", m.Id },
                { "created", Date(m.Created) },
                { "filter", 0 },
                { "raw_data", Empty(m.RawData) },
                { "creator_player", Render(Player(m.Creator)) } };
        }

        private JsonObj Render(SChallenge c)
        {
            return new JsonObj {
                { "challenge_id", c.Id },
                { "created", Date(c.Created) },
                { "status", c.Status },
                { "result", Empty(c.Result) },
                { "custom_data", Empty(c.CustomData) },
                { "player1", Render(Player(c.Player1)) },
                { "player2", Render(Player(c.Player2)) },
                { "match1", c.Match1 == null ? null : Render(c.Match1) },
                { "match2", c.Match2 == null ? null : Render(c.Match2) },
                { "p1_acknowledged_result", c.Player1Acknowledged },
                { "p2_acknowledged_result", c.Player2Acknowledged } };
        }

        /// <summary>
        /// Stats seen from player me (p1); the other side is p2.
        /// </summary>
        private JsonObj Render(SStats s, string me)
        {
            string other = s.PlayerA == me ? s.PlayerB : s.PlayerA;
            int mine = s.WinsOf(me);
            int theirs = s.WinsOf(other);
            return new JsonObj {
                { "p1", Render(Player(me)) },
                { "p2", Render(Player(other)) },
                { "draws", s.Draws },
                { "matches", mine + theirs + s.Draws },
                { "p1_wins", mine },
                { "p1_defeats", theirs },
                { "p2_wins", theirs },
                { "p2_defeats", mine } };
        }

        [Serializable]
        private sealed class SPlayer
        {
            public string Id;
            public string Nickname;
            public string DeviceId;
            public string CustomData;
            public readonly Dictionary<string, string> PlatformIds = new Dictionary<string, string>();
        }

        [Serializable]
        private sealed class SSession
        {
            public string Token;
            public string Key;
            public string PlayerId;
        }

        [Serializable]
        private sealed class SMatch
        {
            public string Id;
            public DateTime Created;
            public string Creator;
            public string RawData;
        }

        [Serializable]
        private sealed class SChallenge
        {
            public string Id;
            public DateTime Created;
            public int Status;
            public string Result;
            public string CustomData;
            public string Player1;
            public string Player2;
            public SMatch Match1;
            public SMatch Match2;
            public bool Player1Acknowledged;
            public bool Player2Acknowledged;
        }

        [Serializable]
        private sealed class SStats
        {
            public string PlayerA;
            public string PlayerB;
            public int WinsA;
            public int WinsB;
            public int Draws;

            public int WinsOf(string id)
            {
                return id == PlayerA ? WinsA : WinsB;
            }

            public void AddWin(string id)
            {
                if (id == PlayerA)
                {
                    WinsA++;
                }
                else
                {
                    WinsB++;
                }
            }
        }
    }
}
