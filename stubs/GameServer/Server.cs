// Stand-in for the game's server (server.php) and the payment server (mobilepay.php): a small
// HTTP server on the loopback address keeping one farm in memory, seeded from farm.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// The game server stand-in. POST /server.php carries the form field "data" =
    /// {"request": name, "data": {...}}; the request is logged and answered by the method of this
    /// partial class named exactly like the request, e.g. <c>private JsonObject user__login(JsonObject data)</c>
    /// (found by reflection: adding the method is all it takes). A handler reads and changes
    /// <see cref="Farm"/> (farm.json as loaded), builds its answer with the shared builders of
    /// Builders.cs (Repeating, ItemEntry/ItemList, Structure, Productions) and the helpers below
    /// (Find, Structure, Int, ChangeItems, Missing, Pay, AddPoints), and returns it; null answers
    /// {"response":"error"} (an id not in the farm). No handler, or an ssid not the player's: error.
    /// Handlers live in Handlers/, one file per area; Handlers/Loading.cs answers every request of
    /// the loading sequence (also task__getCurrentTasks, task__storyOverview, customers__getTrucks,
    /// customers__getQuests, customers__getSpecialCustomer, shop__getSpecialOffer, wildlife__getQuest),
    /// copying those areas' lists, which the farm keeps in their answer shape (timers aside).
    /// Timers (productions, obstacles, ruins, trees, decorations, tasks, customers, trucks, leases,
    /// wildlife, pets, events, offers) are kept as absolute times (<see cref="Now"/>) and sent as
    /// seconds left.
    /// POST /mobilepay.php answers "error": the payment server refuses every receipt. A GET of a
    /// .png (news and advertisement pictures) gets a blank picture.
    /// </summary>
    public partial class Server
    {
        private const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==";

        private HttpListener listener;
        private int levelAtStart;
        private string tasksAtStart;
        private bool timersStarted;

        /// <summary>The farm: farm.json as loaded, changed by the requests.</summary>
        public JsonObject Farm { get; private set; }

        /// <summary>Every request received, in order: {"request": name, "data": {...}}.</summary>
        public List<JsonObject> Log { get; private set; }

        public Server()
        {
            Farm = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "farm.json")));
            Log = new List<JsonObject>();
            if (Environment.GetEnvironmentVariable("NEW_PLAYER") == "1")
            {
                NewPlayer();
            }
        }

        /// <summary>
        /// The setting NEW_PLAYER=1: the seeded farm as a new player has it, at level 1 with the tutorial at its
        /// first step, one field (so the first story quest, two fields, is still to do) and no trees or decorations.
        /// </summary>
        private void NewPlayer()
        {
            Player["level"] = 1;
            Player["points"] = 0;
            Player["tutorial"] = 1;
            JsonArray structures = new JsonArray();
            bool field = false;
            foreach (JsonNode structure in (JsonArray)Farm["structures"])
            {
                int type = Int(structure["type_id"]);
                if (type != 38 && type < 50 && !(type == 22 && field))
                {
                    structures.Add(structure.DeepClone());
                }
                field |= type == 22;
            }
            Farm["structures"] = structures;
        }

        /// <summary>Starts listening on 127.0.0.1 (port 0: a free one); returns the base URL.</summary>
        public string Start(int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return url;
        }

        public void Stop()
        {
            listener.Close();
        }

        /// <summary>The data of each received request of that name, in order.</summary>
        public List<JsonObject> Received(string name)
        {
            lock (this)
            {
                return Log.FindAll(r => (string)r["request"] == name).ConvertAll(r => (JsonObject)r["data"]);
            }
        }

        private void Serve()
        {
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
                string path = context.Request.Url.AbsolutePath;
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                byte[] bytes = Encoding.UTF8.GetBytes("error");
                if (path.EndsWith("server.php"))
                {
                    string answer;
                    try
                    {
                        JsonObject request = (JsonObject)JsonNode.Parse(FormField(body, "data"));
                        lock (this)
                        {
                            answer = Dispatch((string)request["request"], request["data"] as JsonObject ?? new JsonObject()).ToJsonString();
                        }
                    }
                    catch (Exception e)
                    {
                        // A request the handler cannot read (a parameter missing or of another type).
                        Console.Error.WriteLine("GameServer: " + (e.InnerException ?? e).Message + " in " + body);
                        answer = "{\"response\":\"error\"}";
                    }
                    bytes = Encoding.UTF8.GetBytes(answer);
                }
                else if (path.EndsWith(".png"))
                {
                    // The pictures the client loads from the server (news, advertisement): a blank one.
                    bytes = Convert.FromBase64String(BlankPng);
                }
                else if (!path.EndsWith("mobilepay.php"))
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static string FormField(string body, string name)
        {
            foreach (string pair in body.Split('&'))
            {
                if (pair.StartsWith(name + "="))
                {
                    return Uri.UnescapeDataString(pair.Substring(name.Length + 1).Replace('+', ' '));
                }
            }
            return "{}";
        }

        /// <summary>Logs the request and answers it with the handler of that name.</summary>
        public JsonObject Dispatch(string name, JsonObject data)
        {
            if (!timersStarted)
            {
                StartTimers();
            }
            Log.Add(new JsonObject { ["request"] = name, ["data"] = data.DeepClone() });
            levelAtStart = Int(Player["level"]);
            tasksAtStart = Farm["tasks"].ToJsonString();
            JsonObject answer = data["ssid"] == null || (string)data["ssid"] == (string)Player["ssid"] ? Call(name, data) : null;
            return answer ?? new JsonObject { ["response"] = "error" };
        }

        /// <summary>
        /// farm.json (and a test's seed) gives the farm's running timers in seconds from its first request; from then on
        /// they are kept as absolute times. The entries still to come (newTasks, newQuests, newSpecialCustomers,
        /// wildlifeQuests) keep their timers in seconds, counted from when each comes.
        /// </summary>
        private void StartTimers()
        {
            timersStarted = true;
            SetTimers(Farm["tasks"], At, "start");
            SetTimers(Farm["quests"], At, "start");
            SetTimers(Farm["trucks"], At, "return", "rental");
            SetTimers(Farm["specialCustomer"], At, "start", "end");
            SetTimers(Farm["wildlife"], At, "start");
            SetTimers(Farm["wildlifeQuest"], At, "next_feeding", "next_feeding_fail");
            SetTimers(Farm["dogs"], At, "sleep");
            SetTimers(Farm["cats"], At, "sleep");
            SetTimers(Farm["events"], At, "end");
            SetTimers(Farm["specialOffer"], At, "remaining");
            SetTimers(Farm["paymentbonus"], At, "remaining");
        }

        /// <summary>The answer of the handler of that name (null: none, or it refused).</summary>
        public JsonObject Call(string name, JsonObject data)
        {
            MethodInfo handler = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return handler == null ? null : (JsonObject)handler.Invoke(this, new object[] { data });
        }

        /// <summary>The answers of the handlers of those names in one object (a grouped request).</summary>
        public JsonObject Merge(JsonObject data, params string[] names)
        {
            JsonObject answer = new JsonObject();
            foreach (string name in names)
            {
                foreach (KeyValuePair<string, JsonNode> entry in Call(name, data) ?? new JsonObject())
                {
                    answer[entry.Key] = entry.Value?.DeepClone();
                }
            }
            return answer;
        }

        #region State helpers

        public JsonObject Player { get { return (JsonObject)Farm["player"]; } }
        public JsonObject Config { get { return (JsonObject)Farm["config"]; } }

        /// <summary>The stand-in's clock in seconds since 1970: the wall clock, unless set (the start sets the engine's simulated clock).</summary>
        public static Func<int> Clock = () => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>Seconds since 1970 on <see cref="Clock"/>: timers are kept as absolute times and sent as seconds left (<see cref="Left"/>).</summary>
        public static int Now { get { return Clock(); } }

        /// <summary>The absolute time that many seconds from now.</summary>
        public static int At(JsonNode seconds)
        {
            return Now + Int(seconds);
        }

        /// <summary>Sets the timers of those keys, in an object or in each object of an array, to what change makes of them; returns the node.</summary>
        public static JsonNode SetTimers(JsonNode node, Func<JsonNode, int> change, params string[] keys)
        {
            foreach (JsonNode entry in node is JsonArray ? (IEnumerable<JsonNode>)node : new[] { node })
            {
                foreach (string key in keys)
                {
                    if (entry?[key] != null)
                    {
                        entry[key] = change(entry[key]);
                    }
                }
            }
            return node;
        }

        /// <summary>A number sent as a JSON number or as a string of digits.</summary>
        public static int Int(JsonNode node)
        {
            string text;
            return ((JsonValue)node).TryGetValue(out text) ? int.Parse(text) : (int)node;
        }

        /// <summary>The element of the array Farm[list] (or the given array) whose key equals id; null if none.</summary>
        public JsonObject Find(string list, string key, int id)
        {
            return Find((JsonArray)Farm[list], key, id);
        }

        public static JsonObject Find(JsonArray array, string key, int id)
        {
            foreach (JsonNode entry in array)
            {
                if (entry[key] != null && Int(entry[key]) == id)
                {
                    return (JsonObject)entry;
                }
            }
            return null;
        }

        /// <summary>The structure with that uniqueID; null if none.</summary>
        public JsonObject Structure(int uniqueID)
        {
            return Find("structures", "uniqueID", uniqueID);
        }

        /// <summary>Adds to a number held in obj[key].</summary>
        public static void Add(JsonObject obj, string key, int amount)
        {
            obj[key] = Int(obj[key]) + amount;
        }

        /// <summary>The player's amount of an item (Farm.items is itemID -> amount).</summary>
        public int Amount(int itemID)
        {
            JsonNode amount = Farm["items"][itemID.ToString()];
            return amount == null ? 0 : Int(amount);
        }

        /// <summary>Adds the item deltas to the player's items and lists them as "itemChanges" in the answer.</summary>
        public void ChangeItems(JsonObject answer, JsonArray changes)
        {
            foreach (JsonNode change in changes)
            {
                Farm["items"][Int(change["itemID"]).ToString()] = Amount(Int(change["itemID"])) + Int(change["amount"]);
            }
            answer["itemChanges"] = changes.DeepClone();
        }

        /// <summary>What the player lacks of a cost {money, items}: null when nothing.</summary>
        public JsonObject Missing(JsonObject cost)
        {
            JsonArray items = new JsonArray();
            foreach (JsonNode item in (JsonArray)cost["items"] ?? new JsonArray())
            {
                int lack = Int(item["amount"]) - Amount(Int(item["itemID"]));
                if (lack > 0)
                {
                    items.Add(ItemEntry(Int(item["itemID"]), lack));
                }
            }
            int money = Math.Max(0, Int(cost["money"]) - Int(Player["money"]));
            return money == 0 && items.Count == 0 ? null : new JsonObject { ["money"] = money, ["items"] = items };
        }

        /// <summary>Takes money, coins and items of a cost from the player; the items go into the answer's itemChanges.</summary>
        public void Pay(JsonObject answer, JsonObject cost)
        {
            Add(Player, "money", -Int(cost["money"] ?? 0));
            Add(Player, "coins", -Int(cost["coins"] ?? 0));
            JsonArray changes = new JsonArray();
            foreach (JsonNode item in (JsonArray)cost["items"] ?? new JsonArray())
            {
                changes.Add(ItemEntry(Int(item["itemID"]), -Int(item["amount"])));
            }
            ChangeItems(answer, changes);
        }

        /// <summary>Gives XP; each level passed adds the level-up money and coins of the config.</summary>
        public void AddPoints(int points)
        {
            Add(Player, "points", points);
            JsonArray levels = (JsonArray)Config["levels"];
            while (Int(Player["level"]) < levels.Count && Int(Player["points"]) >= Int(levels[Int(Player["level"])]))
            {
                Add(Player, "level", 1);
                Add(Player, "money", Int(Config["levelUpMoney"]));
                Add(Player, "coins", Int(Config["levelUpCoins"]));
            }
        }

        #endregion
    }
}
