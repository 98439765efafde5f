// Stand-in for the card service server: answers McClient's calls as ../shared/api.md says,
// with its seed data read from data.json and users, tokens, SMS codes and clicks kept in memory.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace CardService
{
    /// <summary>
    /// Stand-in for the card service server, bound only to the address it is started with.
    /// </summary>
    public class Server
    {
        private static readonly JsonSerializerOptions _json = new JsonSerializerOptions { PropertyNamingPolicy = new LowerCase(), PropertyNameCaseInsensitive = true };
        private static readonly Dictionary<int, (string Chinese, string English)> _messages = new Dictionary<int, (string, string)>
        {
            [10000] = ("成功", "Done"),
            [10001] = ("应用密钥或签名无效", "Invalid app key or signature"),
            [10002] = ("请先登录", "Please log in"),
            [10003] = ("参数缺失或对象不存在", "Missing field or unknown item"),
            [10004] = ("操作被拒绝", "Refused"),
        };
        private readonly object _lock = new object();
        private readonly Seed _seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), _json);
        private readonly List<Account> _accounts = new List<Account>();
        private readonly List<Relation> _relations = new List<Relation>();
        private WebApplication _app;

        /// <summary>
        /// The last SMS code sent to each phone for each type, as the phone would show it.
        /// </summary>
        public Dictionary<(string Phone, string Type), string> Outbox { get; } = new Dictionary<(string, string), string>();

        /// <summary>
        /// The address bound, with the real port when started on port 0.
        /// </summary>
        public string Url => _app.Urls.First();

        public static void Main(string[] args)
        {
            Start(args[0])._app.WaitForShutdown();
        }

        public static Server Start(string url)
        {
            var server = new Server();
            var builder = WebApplication.CreateBuilder();
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            server._app = builder.Build();
            server._app.Urls.Add(url);
            ((IApplicationBuilder)server._app).Run(server.Serve);
            server._app.Start();
            return server;
        }

        public void Stop()
        {
            _app.StopAsync().GetAwaiter().GetResult();
        }

        private async Task Serve(HttpContext context)
        {
            var form = await context.Request.ReadFormAsync();
            (int Code, object Result) reply;
            lock (_lock)
            {
                reply = Handle(context.Request.Path, key => form[key].ToString());
            }
            var message = form["req_lang"] == "english" ? _messages[reply.Code].English : _messages[reply.Code].Chinese;
            await context.Response.WriteAsJsonAsync(new { reply.Code, message, reply.Result }, _json);
        }

        private (int, object) Handle(string action, Func<string, string> field)
        {
            var app = _seed.Apps.FirstOrDefault(a => a.App_Key == field("app_key"));
            if (app == null || Md5(action + field("timestamp") + app.App_Secret) != field("api_token"))
            {
                return (10001, null);
            }
            var user = _accounts.FirstOrDefault(a => a.Uid.ToString() == field("uid") && a.User_Token == field("user_token"));
            if (action.StartsWith("/user/") && user == null)
            {
                return (10002, null);
            }
            var phone = field("phone");
            var password = field("password");
            var account = _accounts.FirstOrDefault(a => a.Phone == phone);
            var card = _seed.Cards.FirstOrDefault(c => c.Cardid.ToString() == field("cardid"));
            var code = _seed.Codes.FirstOrDefault(c => c.Mkcode == field("mkcode"));
            var versions = _seed.Versions.Where(v => v.Bundleid == field("bundleid") && v.Platform == field("platform"));
            switch (action)
            {
                case "/app/sendverifysms":
                    var type = field("type");
                    if (phone == "" || type != "REGISTER" && type != "FORGETPASSWORD")
                    {
                        return (10003, null);
                    }
                    if ((type == "REGISTER") == (account != null))
                    {
                        return (10004, null);
                    }
                    Outbox[(phone, type)] = Random.Shared.Next(100000, 1000000).ToString();
                    Console.WriteLine($"SMS {phone} {type} {Outbox[(phone, type)]}");
                    return (10000, null);
                case "/app/userregister":
                    if (phone == "" || password == "")
                    {
                        return (10003, null);
                    }
                    if (account != null || !SmsSent(phone, "REGISTER", field("smscode")))
                    {
                        return (10004, null);
                    }
                    account = new Account { Uid = _accounts.Count + 1, Phone = phone, Nickname = field("nickname"), Password = password };
                    _accounts.Add(account);
                    return (10000, Profile(account));
                case "/app/phonelogin":
                    if (phone == "" || password == "")
                    {
                        return (10003, null);
                    }
                    if (account == null || account.Password != password)
                    {
                        return (10004, null);
                    }
                    account.User_Token = Guid.NewGuid().ToString("N");
                    return (10000, new { User = Profile(account), Token = new { account.Uid, account.User_Token } });
                case "/app/forgetpassword":
                    if (phone == "" || password == "")
                    {
                        return (10003, null);
                    }
                    if (account == null || !SmsSent(phone, "FORGETPASSWORD", field("smscode")))
                    {
                        return (10004, null);
                    }
                    account.Password = password;
                    return (10000, Profile(account));
                case "/app/getversion":
                    return Found(versions.OrderByDescending(v => v.Build).FirstOrDefault());
                case "/app/getversioninfo":
                    return Found(versions.FirstOrDefault(v => v.Version == field("version") && v.Build.ToString() == field("build")));
                case "/app/mkcodeinquire":
                    if (field("mkcode") == "")
                    {
                        return (10003, null);
                    }
                    var status = code == null ? "WRONG" : _relations.Any(r => r.Mkcode == code.Mkcode) ? "USED" : "RIGHT";
                    return (10000, new { Mkcode = field("mkcode"), Cardid = code?.Cardid ?? 0, Status = status });
                case "/app/cardinfo":
                    return Found(card);
                case "/app/magiccardads":
                    return Found(card == null ? null : _seed.Ads.Where(a => a.Cardid == card.Cardid).ToList());
                case "/app/magiccardadclick":
                    var ad = _seed.Ads.FirstOrDefault(a => a.Ad_Id.ToString() == field("ad_id"));
                    if (ad == null)
                    {
                        return (10003, null);
                    }
                    ad.Clicks++;
                    return (10000, ad.Url);
                case "/user/myprofile":
                    return (10000, Profile(user));
                case "/user/cardactivate":
                    if (card == null || code == null)
                    {
                        return (10003, null);
                    }
                    if (code.Cardid != card.Cardid || _relations.Any(r => r.Mkcode == code.Mkcode))
                    {
                        return (10004, null);
                    }
                    var relation = new Relation(user.Uid, card.Cardid, code.Mkcode);
                    _relations.Add(relation);
                    return (10000, relation);
                case "/user/cardauthcheck":
                    if (card == null)
                    {
                        return (10003, null);
                    }
                    var owned = _relations.FirstOrDefault(r => r.Uid == user.Uid && r.Cardid == card.Cardid);
                    return owned == null ? (10004, null) : (10000, owned);
                case "/user/mycards":
                    return (10000, _relations.Where(r => r.Uid == user.Uid).ToList());
                default:
                    return (10003, null);
            }
        }

        private static (int, object) Found(object result)
        {
            return result == null ? (10003, null) : (10000, result);
        }

        private bool SmsSent(string phone, string type, string smscode)
        {
            return Outbox.TryGetValue((phone, type), out var sent) && sent == smscode;
        }

        private static object Profile(Account account)
        {
            return new { account.Uid, account.Phone, account.Nickname };
        }

        private static string Md5(string text)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>
        /// Wire fields are the member names in lowercase, e.g. User_Token as user_token.
        /// </summary>
        private class LowerCase : JsonNamingPolicy
        {
            public override string ConvertName(string name)
            {
                return name.ToLowerInvariant();
            }
        }

        private class Seed
        {
            public List<App> Apps { get; set; }
            public List<Card> Cards { get; set; }
            public List<Code> Codes { get; set; }
            public List<Ad> Ads { get; set; }
            public List<AppVersion> Versions { get; set; }
        }

        private record App(string App_Key, string App_Secret);
        private record Card(int Cardid, string Name);
        private record Code(string Mkcode, int Cardid);
        private record AppVersion(string Bundleid, string Platform, string Version, int Build, string Url);
        private record Relation(int Uid, int Cardid, string Mkcode);

        private class Ad
        {
            public int Ad_Id { get; set; }
            public int Cardid { get; set; }
            public string Title { get; set; }
            public string Url { get; set; }
            public int Clicks { get; set; }
        }

        private class Account
        {
            public int Uid { get; set; }
            public string Phone { get; set; }
            public string Nickname { get; set; }
            public string Password { get; set; }
            public string User_Token { get; set; }
        }
    }
}
