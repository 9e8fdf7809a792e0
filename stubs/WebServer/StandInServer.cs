// Stand-in for the game's web servers on 127.0.0.1: account server (account/v2/...), game API (game/<path>),
// asset download list (vulcan) and asset host (assets/<file> from a folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace WebServer
{
    public class StandInServer : IDisposable
    {
        readonly HttpListener listener_ = new HttpListener();
        readonly string assetFolder_;
        readonly object lock_ = new object();
        public readonly Dictionary<string, Account> accounts_ = new Dictionary<string, Account>();
        readonly Dictionary<string, string> emailAccounts_ = new Dictionary<string, string>();
        ulong nextUniqueId_ = 100000001;
        int nextTransactionId_ = 1;
        readonly Random random_ = new Random();
        readonly GameApi gameApi_;
        /// <summary>The product ids the shop sells (shop/get-product-list).</summary>
        public readonly List<string> Products = new List<string>();
        /// <summary>The quest master ids players may choose (quest/get-viewable).</summary>
        public readonly List<int> Quests = new List<int>();
        /// <summary>The lowest app version version-check lets in (none: any), from the setting GAME_MIN_APP_VERSION.</summary>
        public string MinimumAppVersion = Environment.GetEnvironmentVariable("GAME_MIN_APP_VERSION");

        /// <summary>The shipped master data's folder (002_Web/Data/master-data), read for rewards.</summary>
        public string MasterDataFolder = Path.Combine("002_Web", "Data", "master-data");

        /// <summary>The rows of a master data table, by its path under the folder.</summary>
        public List<JsonNode> MasterData(string path)
        {
            var asset = JsonNode.Parse(File.ReadAllText(Path.Combine(MasterDataFolder, path + ".asset.json")));
            return asset["fields"]["values_"].AsArray().ToList();
        }

        public StandInServer(int port, string assetFolder)
        {
            Port = port;
            assetFolder_ = assetFolder;
            listener_.Prefixes.Add(BaseUrl);
            gameApi_ = new GameApi(this);
        }

        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }
        public string GameUrl { get { return BaseUrl + "game/"; } }
        public string AccountUrl { get { return BaseUrl + "account/"; } }
        public string VulcanUrl { get { return BaseUrl + "vulcan"; } }

        /// <summary>A port that is free on 127.0.0.1 now (for tests).</summary>
        public static int FreePort()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Start()
        {
            listener_.Start();
            Task.Run(Loop);
        }

        public void Dispose()
        {
            try { listener_.Close(); } catch (ObjectDisposedException) { }
        }

        async Task Loop()
        {
            while (listener_.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener_.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            int status = 200;
            byte[] answer;
            string contentType = "application/json";
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) { body = reader.ReadToEnd(); }
                string path = context.Request.Url.AbsolutePath.TrimStart('/');
                JsonNode result;
                lock (lock_)
                {
                    if (path.StartsWith("game/"))
                    {
                        result = gameApi_.Answer(path.Substring(5), context.Request.Headers["GuestID"], body, context.Request.Headers["AppVersion"]);
                    }
                    else if (path.StartsWith("account/"))
                    {
                        result = AnswerAccount(path.Substring(8), ParseForm(body));
                    }
                    else if (path == "vulcan")
                    {
                        result = DownloadList(context.Request.QueryString["asset_id"]);
                    }
                    else if (path.StartsWith("assets/"))
                    {
                        result = null;
                    }
                    else
                    {
                        throw new ServerError(404, new JsonObject { ["error"] = "not found", ["rescode"] = 404 });
                    }
                }
                if (result == null)
                {
                    var file = Path.Combine(assetFolder_, Path.GetFileName(path.Substring(7)));
                    if (!File.Exists(file)) { throw new ServerError(404, new JsonObject { ["error"] = "not found", ["rescode"] = 404 }); }
                    answer = File.ReadAllBytes(file);
                    contentType = "application/octet-stream";
                }
                else
                {
                    answer = Encoding.UTF8.GetBytes(result.ToJsonString());
                }
            }
            catch (ServerError error)
            {
                status = error.Status;
                answer = Encoding.UTF8.GetBytes(error.Body.ToJsonString());
            }
            catch (Exception exception)
            {
                status = 500;
                answer = Encoding.UTF8.GetBytes(new JsonObject { ["error"] = exception.Message, ["rescode"] = 500 }.ToJsonString());
            }
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = answer.Length;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int i = pair.IndexOf('=');
                string key = i < 0 ? pair : pair.Substring(0, i);
                form[key] = i < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(i + 1).Replace('+', ' '));
            }
            return form;
        }

        public string RandomText(int length)
        {
            const string letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            var builder = new StringBuilder();
            for (int i = 0; i < length; i++) { builder.Append(letters[random_.Next(letters.Length)]); }
            return builder.ToString();
        }

        /// <summary>The account of a guest id; a guest id the account server never issued gets none.</summary>
        public Account FindAccount(string guestId)
        {
            Account account;
            return guestId != null && accounts_.TryGetValue(guestId, out account) ? account : null;
        }

        public Account FindAccount(ulong uniqueId)
        {
            return accounts_.Values.FirstOrDefault(x => x.UniqueId == uniqueId);
        }

        public ulong NewUniqueId()
        {
            return nextUniqueId_++;
        }

        static ServerError AccountError(int rescode, string error)
        {
            return new ServerError(400, new JsonObject { ["error"] = error, ["rescode"] = rescode });
        }

        Account Guest(Dictionary<string, string> form)
        {
            string guestId;
            form.TryGetValue("guest_id", out guestId);
            var account = FindAccount(guestId);
            if (account == null) { throw AccountError(1002, "unknown guest_id"); }
            return account;
        }

        Account TokenHolder(Dictionary<string, string> form)
        {
            string token;
            form.TryGetValue("guest_token", out token);
            var account = accounts_.Values.FirstOrDefault(x => x.Token != null && x.Token == token);
            if (account == null) { throw AccountError(1003, "unknown guest_token"); }
            return account;
        }

        JsonNode AnswerAccount(string path, Dictionary<string, string> form)
        {
            switch (path)
            {
            case "v2/guestuser/create_id":
                {
                    var account = new Account { GuestId = RandomText(32) };
                    form.TryGetValue("device_id", out account.DeviceId);
                    accounts_[account.GuestId] = account;
                    return new JsonObject { ["guest_id"] = account.GuestId };
                }
            case "v2/guestuser/get_token":
                {
                    var account = Guest(form);
                    account.Token = RandomText(32);
                    return new JsonObject { ["guest_token"] = account.Token };
                }
            case "v2/transaction/request_id":
                {
                    var account = TokenHolder(form);
                    string id = (nextTransactionId_++).ToString();
                    account.Transactions.Add(id);
                    return new JsonObject { ["transaction_id"] = id };
                }
            case "v2/transaction/receipt":
                // No store's receipt can be verified here: every receipt is refused.
                throw AccountError(1101, "receipt not verified");
            case "v2/transaction/actlog":
                return new JsonObject { ["status"] = "OK", ["description"] = string.Empty };
            case "v2/signup":
                {
                    var account = Guest(form);
                    account.Email = form["email"];
                    account.Password = form["password"];
                    emailAccounts_[account.Email] = account.GuestId;
                    return new JsonObject();
                }
            case "v2/account/check_id":
                EmailAccount(form);
                return new JsonObject();
            case "v2/guestuser/link":
                {
                    var account = Guest(form);
                    account.Email = form["lorrevio_id"];
                    account.Password = form["lorrevio_pw"];
                    emailAccounts_[account.Email] = account.GuestId;
                    return new JsonObject();
                }
            case "v2/account/replace_guest_id":
                {
                    var old = EmailAccount(form);
                    var account = Guest(form);
                    string oldDevice = old.DeviceId, oldGuest = old.GuestId, sign = RandomText(16), device, endpoint;
                    form.TryGetValue("device_id", out device);
                    form.TryGetValue("endpoint_url", out endpoint);
                    // The game server at the client's endpoint moves the save data to the new guest id; the old id ends.
                    var transfer = new JsonObject { ["server_sign"] = sign, ["device_id"] = device, ["old_guest_id"] = oldGuest, ["old_device_id"] = oldDevice, ["platform"] = "Android" };
                    gameApi_.Answer(new Uri(endpoint).AbsolutePath.TrimStart('/').Substring("game/".Length), account.GuestId, transfer.ToJsonString());
                    emailAccounts_[old.Email] = old.GuestId;
                    return new JsonObject { ["status"] = "OK", ["old_device_id"] = oldDevice, ["old_guest_id"] = oldGuest, ["server_sign"] = sign };
                }
            default:
                throw AccountError(404, "unknown path " + path);
            }
        }

        Account EmailAccount(Dictionary<string, string> form)
        {
            string email, password, guestId;
            form.TryGetValue("lorrevio_id", out email);
            form.TryGetValue("lorrevio_pw", out password);
            var account = email != null && emailAccounts_.TryGetValue(email, out guestId) ? FindAccount(guestId) : null;
            if (account == null || account.Password != password) { throw AccountError(1201, "unknown account or password"); }
            return account;
        }

        /// <summary>The folder's downloadlist.json (written by the bundle build, URLs relative to the folder) with absolute
        /// URLs, or else a list of the folder's files.</summary>
        JsonNode DownloadList(string assetId)
        {
            var listFile = Path.Combine(assetFolder_, "downloadlist.json");
            if (File.Exists(listFile))
            {
                var list = JsonNode.Parse(File.ReadAllText(listFile));
                foreach (var entry in list["File"].AsArray())
                {
                    entry["URL"] = BaseUrl + "assets/" + Uri.EscapeDataString((string)entry["URL"]);
                }
                return list;
            }
            var files = new JsonArray();
            int id = 1;
            if (Directory.Exists(assetFolder_))
            {
                foreach (var file in Directory.GetFiles(assetFolder_).OrderBy(x => x, StringComparer.Ordinal))
                {
                    var bytes = File.ReadAllBytes(file);
                    var name = Path.GetFileName(file);
                    files.Add(new JsonObject
                    {
                        ["URL"] = BaseUrl + "assets/" + Uri.EscapeDataString(name),
                        ["FileName"] = name,
                        ["FileSize"] = bytes.LongLength,
                        ["Memo"] = "{}",
                        ["FileHash"] = Convert.ToHexString(SHA256.HashData(bytes)).ToLowerInvariant(),
                        ["Id"] = id++,
                    });
                }
            }
            return new JsonObject
            {
                ["Format"] = new JsonObject { ["Name"] = "array", ["Version"] = 1 },
                ["Asset"] = new JsonObject { ["Name"] = "assets", ["Memo"] = string.Empty, ["Id"] = int.TryParse(assetId, out id) ? id : 0 },
                ["File"] = files,
            };
        }
    }

    /// <summary>An error answer: the status and the JSON body the client reads its rescode from.</summary>
    public class ServerError : Exception
    {
        public ServerError(int status, JsonObject body) : base(body.ToJsonString())
        {
            Status = status;
            Body = body;
        }

        public int Status { get; private set; }
        public JsonObject Body { get; private set; }
    }
}
