// Stand-in for the game's HTTP server (the `ctr`/`act` POST endpoint of WebRequestPost and the
// asset-bundle host of AssetBundleLoader). It listens on 127.0.0.1 and is reached as an HTTP proxy,
// so requests arrive in absolute form. Every answer is built from what clients sent before.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class GameServerStandIn
	{
		private readonly object _lock = new object();
		private TcpListener _listener;
		private Thread _acceptThread;
		private volatile bool _running;
		private readonly int _port;

		// Pushed saves by uID (sync/push), with the time of the last push.
		private readonly Dictionary<string, JObject> _saves = new Dictionary<string, JObject>();
		private readonly Dictionary<string, long> _lastPush = new Dictionary<string, long>();
		// Friend key (fk) -> uIDs linked to it (user/link).
		private readonly Dictionary<string, List<string>> _links = new Dictionary<string, List<string>>();
		private readonly Dictionary<string, long> _online = new Dictionary<string, long>();
		// Orders reported by checkorder, by uID then order id; verified when the billing stand-in paid them.
		private readonly Dictionary<string, Dictionary<string, ServerOrder>> _orders = new Dictionary<string, Dictionary<string, ServerOrder>>();
		// Order ids rewarded and consumed: never verified again.
		private readonly HashSet<string> _consumedOrders = new HashSet<string>();
		// Friends' help: requests[askedKey][actID] = asking keys; gifts[receiverKey][senderKey][sid] = count.
		private readonly Dictionary<string, Dictionary<string, List<string>>> _helpRequests = new Dictionary<string, Dictionary<string, List<string>>>();
		private readonly Dictionary<string, Dictionary<string, Dictionary<string, int>>> _gifts = new Dictionary<string, Dictionary<string, Dictionary<string, int>>>();

		/// <summary>Every request's fields, in arrival order.</summary>
		public readonly List<Dictionary<string, string>> Received = new List<Dictionary<string, string>>();
		/// <summary>One line per exchange (ctr/act or GET path), as written to the console.</summary>
		public readonly List<string> Log = new List<string>();

		/// <summary>Folder whose files are served for asset-bundle GETs.</summary>
		public string AssetBundlesPath;
		/// <summary>Current store version the server announces in user/time (version.android).</summary>
		public string AndroidVersion = "1.0";
		public bool WriteToConsole = true;

		private class ServerOrder
		{
			public JObject PurchaseData;
			public bool Verified;
		}

		public GameServerStandIn(string assetBundlesPath = null, int port = 0)
		{
			AssetBundlesPath = assetBundlesPath ?? FindAssetBundles();
			_port = port;
		}

		public string Url { get; private set; }

		public int Port { get; private set; }

		public string Start()
		{
			_listener = new TcpListener(IPAddress.Loopback, _port);
			_listener.Start();
			_running = true;
			Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
			Url = "http://127.0.0.1:" + Port + "/";
			_acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServerStandIn" };
			_acceptThread.Start();
			Write("listening on " + Url + " (bundles from " + AssetBundlesPath + ")");
			return Url;
		}

		public void Stop()
		{
			_running = false;
			if (_listener != null)
				_listener.Stop();
		}

		private static string FindAssetBundles()
		{
			foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				var dir = new DirectoryInfo(start);
				while (dir != null)
				{
					var candidate = Path.Combine(dir.FullName, "Assets", "AssetBundles");
					if (Directory.Exists(candidate))
						return candidate;
					dir = dir.Parent;
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "AssetBundles");
		}

		private void Write(string line)
		{
			lock (Log)
				Log.Add(line);
			if (WriteToConsole)
				Console.WriteLine("[server] " + line);
		}

		#region HTTP

		private void AcceptLoop()
		{
			while (_running)
			{
				TcpClient client;
				try
				{
					client = _listener.AcceptTcpClient();
				}
				catch
				{
					return;
				}
				new Thread(() => Serve(client)) { IsBackground = true, Name = "GameServerStandIn connection" }.Start();
			}
		}

		private void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					var stream = client.GetStream();
					while (_running)
					{
						var requestLine = ReadLine(stream);
						if (string.IsNullOrEmpty(requestLine))
							return;
						var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						string line;
						while (!string.IsNullOrEmpty(line = ReadLine(stream)))
						{
							int colon = line.IndexOf(':');
							if (colon > 0)
								headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
						}
						var parts = requestLine.Split(' ');
						if (parts.Length < 3)
							return;
						string header;
						if (headers.TryGetValue("Expect", out header) && header.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
						{
							var cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
							stream.Write(cont, 0, cont.Length);
						}
						byte[] body = ReadBody(stream, headers);

						int status;
						string contentType;
						byte[] reply = Handle(parts[0], parts[1], headers, body, out status, out contentType);

						bool close = parts[2] == "HTTP/1.0" ||
							(headers.TryGetValue("Connection", out header) && header.Equals("close", StringComparison.OrdinalIgnoreCase)) ||
							(headers.TryGetValue("Proxy-Connection", out header) && header.Equals("close", StringComparison.OrdinalIgnoreCase));
						var head = "HTTP/1.1 " + status + " " + (status == 200 ? "OK" : status == 404 ? "Not Found" : "Bad Request") + "\r\n" +
							"Content-Type: " + contentType + "\r\n" +
							"Content-Length: " + reply.Length + "\r\n" +
							(close ? "Connection: close\r\n" : "Connection: keep-alive\r\n") + "\r\n";
						var headBytes = Encoding.ASCII.GetBytes(head);
						stream.Write(headBytes, 0, headBytes.Length);
						if (parts[0] != "HEAD")
							stream.Write(reply, 0, reply.Length);
						stream.Flush();
						if (close)
							return;
					}
				}
				catch (IOException)
				{
				}
				catch (ObjectDisposedException)
				{
				}
			}
		}

		private static string ReadLine(Stream stream)
		{
			var bytes = new List<byte>();
			while (true)
			{
				int b = stream.ReadByte();
				if (b < 0)
					return bytes.Count == 0 ? null : Encoding.ASCII.GetString(bytes.ToArray());
				if (b == '\n')
					break;
				if (b != '\r')
					bytes.Add((byte)b);
			}
			return Encoding.ASCII.GetString(bytes.ToArray());
		}

		private static byte[] ReadBody(Stream stream, Dictionary<string, string> headers)
		{
			string value;
			if (headers.TryGetValue("Transfer-Encoding", out value) && value.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				var all = new MemoryStream();
				while (true)
				{
					var sizeLine = ReadLine(stream) ?? "0";
					int semicolon = sizeLine.IndexOf(';');
					int size = Convert.ToInt32((semicolon >= 0 ? sizeLine.Substring(0, semicolon) : sizeLine).Trim(), 16);
					if (size == 0)
					{
						while (!string.IsNullOrEmpty(ReadLine(stream)))
						{
						}
						return all.ToArray();
					}
					var chunk = ReadExactly(stream, size);
					all.Write(chunk, 0, chunk.Length);
					ReadLine(stream);
				}
			}
			int length;
			if (headers.TryGetValue("Content-Length", out value) && int.TryParse(value, out length) && length > 0)
				return ReadExactly(stream, length);
			return new byte[0];
		}

		private static byte[] ReadExactly(Stream stream, int length)
		{
			var buffer = new byte[length];
			int read = 0;
			while (read < length)
			{
				int n = stream.Read(buffer, read, length - read);
				if (n <= 0)
					throw new IOException("connection closed in body");
				read += n;
			}
			return buffer;
		}

		private byte[] Handle(string method, string target, Dictionary<string, string> headers, byte[] body, out int status, out string contentType)
		{
			string path = target;
			Uri absolute;
			if (Uri.TryCreate(target, UriKind.Absolute, out absolute) && (absolute.Scheme == "http" || absolute.Scheme == "https"))
				path = absolute.AbsolutePath;
			else
			{
				int query = path.IndexOf('?');
				if (query >= 0)
					path = path.Substring(0, query);
			}

			if (method == "GET" || method == "HEAD")
				return ServeFile(path, out status, out contentType);

			contentType = "application/json; charset=utf-8";
			if (method != "POST")
			{
				status = 400;
				Write(method + " " + target + " -> 400");
				return new byte[0];
			}
			status = 200;
			return Encoding.UTF8.GetBytes(HandlePost(Encoding.UTF8.GetString(body)));
		}

		private byte[] ServeFile(string path, out int status, out string contentType)
		{
			contentType = "application/octet-stream";
			var name = Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1));
			var file = Path.Combine(AssetBundlesPath ?? string.Empty, name);
			if (name.Length == 0 || name.Contains("..") || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(file))
			{
				status = 404;
				Write("GET " + path + " -> 404");
				return new byte[0];
			}
			status = 200;
			var bytes = File.ReadAllBytes(file);
			Write("GET " + path + " -> " + bytes.Length + " bytes");
			return bytes;
		}

		#endregion

		#region API

		/// <summary>
		/// Parses `data=&lt;JSON&gt;&amp;crc=..&amp;pid=..&amp;index=n` (the JSON is sent as is, or URL-encoded) and
		/// answers by ctr/act.
		/// </summary>
		public string HandlePost(string body)
		{
			Dictionary<string, string> request = ParseForm(body);
			if (request == null)
			{
				Write("POST (unreadable body) -> error");
				return Reply(1, new JObject());
			}
			lock (Received)
				Received.Add(request);
			string ctr = Get(request, "ctr");
			string act = Get(request, "act");
			string reply;
			lock (_lock)
			{
				reply = Answer(ctr, act, request);
			}
			Write("POST " + ctr + "/" + act + (request.ContainsKey("uID") ? " uID=" + request["uID"] : string.Empty) + " -> " + reply.Length + " bytes");
			return reply;
		}

		private static Dictionary<string, string> ParseForm(string body)
		{
			string data = null;
			if (body.StartsWith("data="))
			{
				int end = body.LastIndexOf("&crc=", StringComparison.Ordinal);
				data = body.Substring(5, (end < 0 ? body.Length : end) - 5);
			}
			else
			{
				foreach (var pair in body.Split('&'))
				{
					if (pair.StartsWith("data="))
						data = pair.Substring(5);
				}
			}
			if (data == null)
				return null;
			foreach (var candidate in new[] { data, SafeUnescape(data) })
			{
				try
				{
					var token = JToken.Parse(candidate);
					if (token is JObject)
						return ((JObject)token).Properties().ToDictionary(p => p.Name, p => p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None));
				}
				catch (JsonException)
				{
				}
			}
			return null;
		}

		private static string SafeUnescape(string value)
		{
			try
			{
				return WebUtility.UrlDecode(value);
			}
			catch
			{
				return value;
			}
		}

		private static string Get(Dictionary<string, string> request, string key)
		{
			string value;
			return request.TryGetValue(key, out value) && value != null ? value : string.Empty;
		}

		private static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		private static string Reply(int error, JToken data)
		{
			var obj = data as JObject;
			if (obj != null && obj["__time"] == null)
				obj["__time"] = Now();
			var reply = new JObject { ["error"] = error, ["data"] = data };
			return reply.ToString(Formatting.None);
		}

		/// <summary>The key a player is known by to friends: the friend key when there is one, else the uID.</summary>
		private static string PlayerKey(Dictionary<string, string> request)
		{
			var fk = Get(request, "fk");
			return fk.Length > 0 ? fk : Get(request, "uID");
		}

		private string Answer(string ctr, string act, Dictionary<string, string> request)
		{
			string uid = Get(request, "uID");
			switch (ctr + "/" + act)
			{
				case "user/time":
					return Reply(0, new JObject
					{
						["__time"] = Now(),
						["ban"] = 0,
						["version"] = new JObject { ["android"] = AndroidVersion, ["critical"] = "0" }
					});
				case "user/unban":
					return Reply(0, new JObject { ["ban"] = 0 });
				case "user/link":
					return Reply(0, new JObject { ["users"] = Link(uid, Get(request, "fk")) });
				case "user/getfriends":
					return Reply(0, new JObject { ["result"] = FriendLevels(Get(request, "fIDs")) });
				case "user/actions":
					return Reply(0, new JObject { ["data"] = Actions() });
				case "user/online":
					_online[uid] = Now();
					return Reply(0, new JObject());
				case "user/report":
				case "errorlog/send":
				case "orders/set":
				case "sync/quest":
					return Reply(0, new JObject());
				case "sync/push":
					return Reply(0, Push(uid, Get(request, "data")));
				case "sync/pop":
					return Reply(0, new JObject { ["json"] = Pop(uid, Get(request, "fk"), Get(request, "field")) });
				case "orders/checkorder":
					return Reply(0, CheckOrder(uid, Get(request, "data")));
				case "orders/getorders":
					return Reply(0, new JObject { ["result"] = VerifiedOrders(uid) });
				case "orders/localserverconsume":
					return Reply(0, Consume(uid, Get(request, "data")));
				case "help/request":
					return Reply(0, HelpRequest(PlayerKey(request), Get(request, "friend"), Get(request, "actID")));
				case "help/send":
					return Reply(0, HelpSend(PlayerKey(request), Get(request, "friend"), Get(request, "actID")));
				case "help/requestlist":
					return Reply(0, RequestList(PlayerKey(request)));
				case "help/get":
					return Reply(0, Gifts(PlayerKey(request)));
				case "help/check":
					return Reply(0, new JArray(HasGifts(PlayerKey(request))));
				case "help/confirm":
					return Reply(0, new JArray(ConfirmGifts(PlayerKey(request))));
			}
			if (ctr == "statistics")
				return Reply(0, new JObject());
			return Reply(1, new JObject { ["message"] = "unknown ctr/act " + ctr + "/" + act });
		}

		private JObject Push(string uid, string data)
		{
			JObject pushed;
			try
			{
				pushed = JObject.Parse(data);
			}
			catch (JsonException)
			{
				return new JObject { ["saved"] = false };
			}
			JObject save;
			if (!_saves.TryGetValue(uid, out save))
				_saves[uid] = save = new JObject();
			foreach (var property in pushed.Properties())
			{
				// Worlds are pushed one territory at a time, so they are merged by world name.
				if (property.Name == "worlds" && save["worlds"] is JObject && property.Value is JObject)
				{
					foreach (var world in ((JObject)property.Value).Properties())
						save["worlds"][world.Name] = world.Value.DeepClone();
				}
				else
					save[property.Name] = property.Value.DeepClone();
			}
			_lastPush[uid] = Now();
			var fk = save["user"] is JObject ? (string)save["user"]["fk"] : null;
			if (!string.IsNullOrEmpty(fk))
				AddLink(fk, uid);
			return new JObject { ["saved"] = true };
		}

		private JObject Pop(string uid, string fk, string field)
		{
			JObject save;
			if (!_saves.TryGetValue(uid, out save) && fk.Length > 0)
				save = LatestLinkedSave(fk);
			if (save == null)
				return new JObject();
			if (field.Length == 0)
				return (JObject)save.DeepClone();
			var only = new JObject();
			var value = save[field] ?? (save["user"] is JObject ? save["user"][field] : null);
			if (value != null)
				only[field] = value.DeepClone();
			return only;
		}

		/// <summary>The most recently pushed save among the uIDs linked to a friend key.</summary>
		private JObject LatestLinkedSave(string fk)
		{
			List<string> linked;
			if (!_links.TryGetValue(fk, out linked))
				return null;
			var uid = linked.Where(u => _saves.ContainsKey(u)).OrderBy(u => _lastPush.ContainsKey(u) ? _lastPush[u] : 0).LastOrDefault();
			return uid == null ? null : _saves[uid];
		}

		private void AddLink(string fk, string uid)
		{
			List<string> linked;
			if (!_links.TryGetValue(fk, out linked))
				_links[fk] = linked = new List<string>();
			if (!linked.Contains(uid))
				linked.Add(uid);
		}

		/// <summary>Links uID to the friend key and lists the other saves already linked to it.</summary>
		private JObject Link(string uid, string fk)
		{
			var users = new JObject();
			if (fk.Length == 0)
				return users;
			List<string> linked;
			if (_links.TryGetValue(fk, out linked))
			{
				foreach (var other in linked)
				{
					JObject save;
					if (other == uid || !_saves.TryGetValue(other, out save))
						continue;
					var user = save["user"] as JObject ?? new JObject();
					var stock = save["stock"] as JObject ?? new JObject();
					var info = new JObject
					{
						["level"] = user["level"] ?? 0,
						["3"] = stock["3"] ?? 0,
						["2"] = stock["2"] ?? 0,
						["aka"] = user["aka"] ?? string.Empty,
						["lastvisit"] = _lastPush.ContainsKey(other) ? _lastPush[other] : 0
					};
					var appVersion = user["deviceInfo"] is JObject ? user["deviceInfo"]["appversion"] : null;
					if (appVersion != null)
						info["appVersion"] = appVersion;
					users[other] = info;
				}
			}
			AddLink(fk, uid);
			return users;
		}

		private JObject FriendLevels(string fIDs)
		{
			var result = new JObject();
			JArray ids;
			try
			{
				ids = JArray.Parse(fIDs);
			}
			catch (JsonException)
			{
				return result;
			}
			foreach (var id in ids.Select(i => (string)i))
			{
				if (string.IsNullOrEmpty(id))
					continue;
				JObject save = LatestLinkedSave(id);
				if (save == null)
					_saves.TryGetValue(id, out save);
				if (save == null)
					continue;
				var user = save["user"] as JObject;
				result[id] = new JObject { ["level"] = user != null && user["level"] != null ? user["level"] : 0 };
			}
			return result;
		}

		private static JObject DecodeBase64Json(string data)
		{
			try
			{
				return JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(data)));
			}
			catch (Exception)
			{
				return null;
			}
		}

		private Dictionary<string, ServerOrder> OrdersOf(string uid)
		{
			Dictionary<string, ServerOrder> orders;
			if (!_orders.TryGetValue(uid, out orders))
				_orders[uid] = orders = new Dictionary<string, ServerOrder>();
			return orders;
		}

		/// <summary>The server's own sales (the actions_json bundle's tables), which the client merges into its own.</summary>
		private JObject Actions()
		{
			var bundle = JObject.Parse(File.ReadAllText(Path.Combine(AssetBundlesPath, "actions_json")));
			return JObject.Parse((string)bundle["actions_json"]["text"]);
		}

		/// <summary>
		/// Records the purchase the client reports. It is verified only when the billing stand-in issued
		/// that order id, paid, for that product, and it was not consumed before; only verified orders
		/// are handed out by getorders for a reward.
		/// </summary>
		private JObject CheckOrder(string uid, string data)
		{
			var request = DecodeBase64Json(data);
			var purchase = request == null ? null : request["PurchaseData"] as JObject;
			var orderId = purchase == null ? null : (string)purchase["OrderId"];
			if (string.IsNullOrEmpty(orderId))
				return new JObject { ["status"] = "rejected" };
			var verified = !_consumedOrders.Contains(orderId) && NativeBilling.BillingService.IsPaidOrder(orderId, (string)purchase["ProductId"]);
			OrdersOf(uid)[orderId] = new ServerOrder { PurchaseData = purchase, Verified = verified };
			return new JObject { ["status"] = verified ? "verified" : "unverified", ["OrderId"] = orderId };
		}

		private JObject VerifiedOrders(string uid)
		{
			var result = new JObject();
			foreach (var pair in OrdersOf(uid))
			{
				if (pair.Value.Verified)
					result[pair.Key] = pair.Value.PurchaseData.DeepClone();
			}
			return result;
		}

		private JObject Consume(string uid, string data)
		{
			var request = DecodeBase64Json(data);
			var consumed = new JArray();
			var list = request == null ? null : request["ConsumeData"] as JArray;
			if (list != null)
			{
				var orders = OrdersOf(uid);
				foreach (var item in list.OfType<JObject>())
				{
					var orderId = (string)item["OrderId"];
					if (orderId != null && orders.ContainsKey(orderId) && orders[orderId].Verified)
					{
						orders.Remove(orderId);
						_consumedOrders.Add(orderId);
						consumed.Add(orderId);
					}
				}
			}
			return new JObject { ["consumed"] = consumed };
		}

		private JObject HelpRequest(string asker, string friend, string actID)
		{
			if (friend.Length == 0 || actID.Length == 0)
				return new JObject { ["result"] = false };
			Dictionary<string, List<string>> byAction;
			if (!_helpRequests.TryGetValue(friend, out byAction))
				_helpRequests[friend] = byAction = new Dictionary<string, List<string>>();
			List<string> askers;
			if (!byAction.TryGetValue(actID, out askers))
				byAction[actID] = askers = new List<string>();
			if (!askers.Contains(asker))
				askers.Add(asker);
			return new JObject { ["result"] = true };
		}

		/// <summary>
		/// The helper answers the friend's request: the request is used up and the friend receives the
		/// action's gift (objectSid x objectCount of the FriendsViralDataModel table this server serves).
		/// </summary>
		private JObject HelpSend(string helper, string friend, string actID)
		{
			Dictionary<string, List<string>> byAction;
			List<string> askers;
			if (!_helpRequests.TryGetValue(helper, out byAction) || !byAction.TryGetValue(actID, out askers) || !askers.Remove(friend))
				return new JObject { ["result"] = false };
			var gift = ActionGift(actID);
			if (gift != null)
			{
				Dictionary<string, Dictionary<string, int>> bySender;
				if (!_gifts.TryGetValue(friend, out bySender))
					_gifts[friend] = bySender = new Dictionary<string, Dictionary<string, int>>();
				Dictionary<string, int> resources;
				if (!bySender.TryGetValue(helper, out resources))
					bySender[helper] = resources = new Dictionary<string, int>();
				int count;
				resources.TryGetValue(gift.Item1, out count);
				resources[gift.Item1] = count + gift.Item2;
			}
			return new JObject { ["result"] = true };
		}

		private Tuple<string, int> ActionGift(string actID)
		{
			try
			{
				var file = Path.Combine(AssetBundlesPath, "friendsviraldatamodel");
				if (!File.Exists(file))
					return null;
				var bundle = JObject.Parse(File.ReadAllText(file));
				foreach (var asset in bundle.Properties())
				{
					var data = asset.Value["data"];
					var table = data == null ? null : data["data"];
					var action = table == null ? null : table[actID];
					if (action != null)
						return Tuple.Create((string)action["objectSid"], (int)action["objectCount"]);
				}
			}
			catch (Exception e)
			{
				Write("friendsviraldatamodel unreadable: " + e.Message);
			}
			return null;
		}

		private JObject RequestList(string key)
		{
			var result = new JObject();
			Dictionary<string, List<string>> byAction;
			if (_helpRequests.TryGetValue(key, out byAction))
			{
				foreach (var pair in byAction)
				{
					if (pair.Value.Count == 0)
						continue;
					var askers = new JObject();
					for (int i = 0; i < pair.Value.Count; i++)
						askers[i.ToString()] = pair.Value[i];
					result[pair.Key] = askers;
				}
			}
			return result;
		}

		private JObject Gifts(string key)
		{
			var result = new JObject();
			Dictionary<string, Dictionary<string, int>> bySender;
			if (_gifts.TryGetValue(key, out bySender))
			{
				foreach (var pair in bySender)
					result[pair.Key] = new JArray(JObject.FromObject(pair.Value));
			}
			return result;
		}

		private bool HasGifts(string key)
		{
			Dictionary<string, Dictionary<string, int>> bySender;
			return _gifts.TryGetValue(key, out bySender) && bySender.Count > 0;
		}

		private bool ConfirmGifts(string key)
		{
			return _gifts.Remove(key);
		}

		#endregion
	}
}
