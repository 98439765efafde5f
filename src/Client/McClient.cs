/*
 * Wraps a set of HTTP POST actions against one configured endpoint, with a typed method and a
 * raw-string method for each action. Each public action builds an MCData of its own fields and
 * hands it to Request, which calls EncryptUrl to stamp the shared client state onto that same
 * object before posting to the endpoint plus the action path. That state is the app key, version,
 * language, OS, package, timestamp, a signed api_token and, when a uid is set, the user
 * credentials. The typed Request<T> reuses the string path and only adds JSON parsing into
 * SResult<T>. Login is the one action that writes back into the shared state, so later calls carry
 * the uid and token it returned.
 */
using System;
using System.Text;
using ElviMex.MagicCard.Entity;
using Newtonsoft.Json;
using System.Collections.Generic;
using ElviMex.MagicCard.Utility;
using ElviMex.MagicCard.Lib;

namespace ElviMex.MagicCard.Client
{
    /// <summary>
    /// All configuration lives in the fields below. EncryptUrl reads them at call time, not at
    /// construction, so each setter takes effect from the very next request.
    /// </summary>
    public class McClient:IMcClient
    {
        /// <summary>
        /// Sent lowercased as req_lang, so CHINESE goes out as "chinese" and ENGLISH as "english".
        /// </summary>
        private Language _language = Language.CHINESE;
        /// <summary>
        /// Zero means no user. EncryptUrl adds uid and user_token only while this is above zero.
        /// </summary>
        private volatile int _uid = 0;
        /// <summary>
        /// Joined to each action path by plain concatenation. Since every action path starts with
        /// "/", an endpoint that ends in "/" gives "//" in the URL.
        /// </summary>
        private volatile string _endpoint = "";
        private volatile string _appkey = "";
        /// <summary>
        /// Never posted itself; it is only mixed into the MD5 that becomes api_token.
        /// </summary>
        private volatile string _appsecret = "";
        private volatile string _appversion = "";
        private volatile string _clientos = "";
        private volatile string _pkgname = "";
        /// <summary>
        /// Paired with _uid. It is set by SetUserAuth, or by a Login that returns code 10000.
        /// </summary>
        private volatile string _usertoken = "";
		/// <summary>
		/// Leaves every field empty. Unless SetEndpoint is called first, posts go to the bare
		/// action path such as "/app/cardinfo".
		/// </summary>
		public McClient()
		{
		}
        public McClient(string endpoint, string appkey, string appsecret, string appversion, string client_os, string pkgname)
        {
            // Values are stored as given with no checks, so an empty endpoint or key only shows
            // its effect when a request is posted.
            _endpoint = endpoint;
            _appkey = appkey;
            _appsecret = appsecret;
            _appversion = appversion;
            _clientos = client_os;
            _pkgname = pkgname;
        }

        /// <summary>
        /// Leaves app version, client OS and package name empty, and they are still posted as empty
        /// strings. SetAppVersion can fill the version later, but no setter here changes the OS or
        /// package name.
        /// </summary>
        public McClient(string endpoint, string appkey, string appsecret)
        {
            _endpoint = endpoint;
            _appkey = appkey;
            _appsecret = appsecret;
        }

        public void SetLanguage(Language lan)
        {
            this._language = lan;
        }

        /// <summary>
        /// Read into app_ver by EncryptUrl on every call, so the new value applies from the next
        /// request on.
        /// </summary>
        public void SetAppVersion(string appversion)
        {
            this._appversion = appversion;
        }

        public void SetEndpoint(string endpoint)
        {
            this._endpoint = endpoint;
        }

        /// <summary>
        /// A uid of 0 or less stops uid and user_token from being sent at all, whatever token is
        /// given.
        /// </summary>
        public void SetUserAuth(int uid,string usertoken)
        {
            this._uid = uid;
            this._usertoken = usertoken;
        }

        /// <summary>
        /// 数据加密
        /// </summary>
        /// <param name="action"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private MCData EncryptUrl(string action, MCData data)
        {
            // The timestamp is taken once and used both inside api_token and as the timestamp
            // field, so the two match within one request.
            var timestamp = Utils.ConvertToUnixTimestamp(Utils.GetBeiJingTime());
            // The common fields are written into the caller's MCData itself rather than a copy, so
            // they travel in the same map as the action's own fields.
            data.SetValue("app_key", this._appkey);
            data.SetValue("app_ver", this._appversion);
            // The signature ties action, timestamp and secret together. For action "/app/mycards"
            // at timestamp 1500000000 it is the MD5 of "/app/mycards1500000000" followed by the
            // secret. Request passes the same action string it appends to the endpoint, so the
            // signed path and the posted path always agree.
            data.SetValue("api_token", Utils.MD5(action + timestamp + _appsecret));
            data.SetValue("req_lang", this._language.ToString().ToLowerInvariant());
            data.SetValue("client_os", this._clientos);
            data.SetValue("pkg_name", this._pkgname);
            // Concatenating with "" turns the number into the same text that went into api_token.
            data.SetValue("timestamp", timestamp + "");
            // Anonymous calls such as sendverifysms or phonelogin go out without uid and
            // user_token while _uid is still 0.
            if (this._uid > 0)
            {
                data.SetValue("uid", this._uid);
                data.SetValue("user_token", this._usertoken);
            }

            return data;
        }

        /// <summary>
        /// 类型化结果返回
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public SResult<T> Request<T>(string action, MCData data)
        {
            // Goes through the string overload, so signing and posting are identical for typed and
            // raw calls; only the JSON parse differs.
            var ret=Request(action, data);
            // The whole reply is parsed as SResult<T>, with the action's payload landing in
            // Result.
            return JsonHelper.JsonDeserialize<SResult<T>>(ret, false);
        }

        /// <summary>
        /// 串返回
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string Request(string action, MCData data)
        {
            // Stamping must come before the post, because GetValues is read afterwards to form the
            // posted values.
            data = EncryptUrl(action, data);
            // The URL is endpoint and action joined directly. For example, endpoint "X" and
            // "/user/mycards" give "X/user/mycards".
            return HttpService.CreatePostHttpResponse(_endpoint + action, data.GetValues());
        }

        /// <summary>
        /// Builds a key=value string in the order GetValues enumerates its keys. Keys a and b with
        /// values 1 and 2 give "a=1&amp;b=2", and an empty map gives "". Each value is written with
        /// its ToString.
        /// </summary>
        private string ParseRequestUrlParams(MCData data)
        {
            var s = new StringBuilder();
            var index = 0;
            foreach(var pkey in data.GetValues().Keys)
            {
                // index counts the pairs already written, so only the first pair goes in without a
                // leading "&".
                if (index > 0)
                {
                    s.AppendFormat("&{0}={1}", pkey, data.GetValues()[pkey].ToString());
                }
                else 
                {
                    s.AppendFormat("{0}={1}", pkey, data.GetValues()[pkey].ToString());
                }
                index++;
            }
            return s.ToString() ; 
        }

        /// <summary>
        /// {String} phone
        /// {String} password (md5)
        /// </summary>
        /// <returns>The login.</returns>
        /// <param name="phone">Phone.</param>
        /// <param name="password">Password.</param>
        public SResult<UserInfo> Login(string phone, string password)
        {
            var data = new MCData();
            data.SetValue("phone", phone);
            data.SetValue("password", password);
            // The typed request is needed here because the token and uid are read from the parsed
            // Result.
            var ret=this.Request<UserInfo>("/app/phonelogin",data);
            // The uid and token are kept only on code 10000. Any other code leaves the earlier
            // session state as it was, so a failed login does not clear a previous user.
            if (ret.Code == 10000)
            {
                this._usertoken = ret.Result.Token.User_Token;
                this._uid = ret.Result.Token.Uid;
            }
            return ret;
        }

        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public string LoginR(string phone, string password)
        {
            var data = new MCData();
            data.SetValue("phone", phone);
            data.SetValue("password", password);
            // Unlike Login, this raw variant parses nothing and stores no uid or token. A caller
            // using it must call SetUserAuth itself before later /user/ calls will carry
            // credentials.
            return Request("/app/phonelogin", data);
        }

        /// <summary>
        /// 类型化
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="stype"></param>
        /// <returns></returns>
        public SResult<string> SendVerifySms(string phone, SmsType stype)
        {
            var data = new MCData();
            data.SetValue("phone", phone);
            // The enum name is sent as text, either FORGETPASSWORD or REGISTER.
            data.SetValue("type", stype.ToString());
            return Request<string>("/app/sendverifysms", data);
        }

        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="stype"></param>
        /// <returns></returns>
        public string SendVerifySmsR(string phone, SmsType stype)
        {
            var data = new MCData();
            data.SetValue("phone", phone);
            data.SetValue("type", stype.ToString());
            return Request("/app/sendverifysms", data);
        }
        /// <summary>
        /// 类型化返回
        /// </summary>
        /// <param name="name"></param>
        /// <param name="password"></param>
        /// <param name="smscode"></param>
        /// <param name="nickname"></param>
        /// <returns></returns>
        public SResult<User> UserRegister(string name, string password, string smscode, string nickname = "")
        {
            var data = new MCData();
            // The name parameter is posted under the key phone.
            data.SetValue("phone", name);
            // Always sent, so the default leaves an empty nickname field in the request.
            data.SetValue("nickname", nickname);
            data.SetValue("password", password);
            data.SetValue("smscode", smscode);
            return Request<User>("/app/userregister", data);
        }

        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="name"></param>
        /// <param name="password"></param>
        /// <param name="smscode"></param>
        /// <param name="nickname"></param>
        /// <returns></returns>
        public string UserRegisterR(string name, string password, string smscode, string nickname = "")
        {
            var data = new MCData();
            data.SetValue("phone", name);
            data.SetValue("nickname", nickname);
            data.SetValue("password", password);
            data.SetValue("smscode", smscode);
            return Request("/app/userregister", data);
        }

        /// <summary>
        /// 类型化返回
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="new_password"></param>
        /// <param name="smscode"></param>
        /// <returns></returns>
        public SResult<User> ForgetPassword(string phone, string new_password, string smscode)
        {
            var data = new MCData();
            data.SetValue("phone", phone);
            // The new password goes out under the same key, password, that login and registration
            // use.
            data.SetValue("password", new_password);
            data.SetValue("smscode", smscode);
            return Request<User>("/app/forgetpassword", data);
        }

        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="new_password"></param>
        /// <param name="smscode"></param>
        /// <returns></returns>
        public string ForgetPasswordR(string phone, string new_password, string smscode)
        {
            var data = new MCData();
            data.SetValue("phone", phone);
            data.SetValue("password", new_password);
            data.SetValue("smscode", smscode);
            return Request("/app/forgetpassword", data);
        }

        /// <summary>
        /// 类型化返回
        /// </summary>
        /// <param name="bundleid"></param>
        /// <param name="platform"></param>
        /// <returns></returns>
        public SResult<AppVersion> GetAppVersion(string bundleid, AppPlatForm platform)
        {
            var data = new MCData();
            data.SetValue("bundleid", bundleid);
            // Sent as the enum name, IOS or ANDROID.
            data.SetValue("platform", platform.ToString());
            return Request<AppVersion>("/app/getversion", data);
        }

        /// <summary>
        /// 类型化返回
        /// </summary>
        /// <param name="mkcode"></param>
        /// <returns></returns>
        public SResult<CardCodeDetail> VerifyCodeInquire(string mkcode)
        {
            var data = new MCData();
            data.SetValue("mkcode", mkcode);
            return Request<CardCodeDetail>("/app/mkcodeinquire", data);
        }

        /// <summary>
        /// 类型化返回
        /// </summary>
        /// <param name="mkcode"></param>
        /// <param name="cardid"></param>
        /// <returns></returns>
        public SResult<UserCardRelation> CardActivate(string mkcode, int cardid)
        {
            var data = new MCData();
            data.SetValue("mkcode", mkcode);
            data.SetValue("cardid", cardid);
            // Device info is a fixed empty JSON object here, not data gathered from the device.
            data.SetValue("deviceinfo", "{}");
            return Request<UserCardRelation>("/user/cardactivate", data);
        }

        /// <summary>
        /// 类型化返回
        /// </summary>
        /// <param name="cardid"></param>
        /// <returns></returns>
        public SResult<MagicCard> CardInfo(int cardid)
        {
            var data = new MCData();
            data.SetValue("cardid", cardid);
            return Request<MagicCard>("/app/cardinfo", data);
        }

        /// <summary>
        /// 类型化返回
        /// </summary>
        /// <returns></returns>
        public SResult<User> MyProfile()
        {
            // No action fields are added. Identity comes only from the uid and user_token that
            // EncryptUrl adds, and those are absent while _uid is 0.
            var data = new MCData();
            return Request<User>("/user/myprofile", data);
        }

        /// <summary>
        /// 类型化返回
        /// </summary>
        /// <param name="cardid"></param>
        /// <returns></returns>
        public SResult<UserCardRelation> CardAuthCheck(int cardid)
        {
            var data = new MCData();
            data.SetValue("cardid", cardid);
            return Request<UserCardRelation>("/user/cardauthcheck", data);
        }

        /// <summary>
        /// 类型化返回
        /// </summary>
        /// <returns></returns>
        public SResult<List<UserCardRelation>> MyCards()
        {
            var data = new MCData();
            return Request<List<UserCardRelation>>("/user/mycards", data);
        }

        /// <summary>
        /// 类型化返回
        /// </summary>
        /// <param name="bundleid"></param>
        /// <param name="appPlatfom"></param>
        /// <param name="version"></param>
        /// <param name="build"></param>
        /// <returns></returns>
        public SResult<AppVersion> GetAppVersionInfo(string bundleid,AppPlatForm appPlatfom, string version, int build)
        {
            var data = new MCData();
            data.SetValue("bundleid", bundleid);
            data.SetValue("platform", appPlatfom.ToString());
            data.SetValue("version", version);
            // build is turned into text before it is stored, so 1000 is sent as "1000".
            data.SetValue("build", build.ToString());
            return Request<AppVersion>("/app/getversioninfo", data);
        }

        /// <summary>
        /// 类型化返回
        /// </summary>
        /// <param name="cardid"></param>
        /// <returns></returns>
        public SResult<List<MagicCardAd>> MagicCardAds(int cardid)
        {
            var data = new MCData();
            data.SetValue("cardid", cardid);
            return Request<List<MagicCardAd>>("/app/magiccardads", data);
        }

        /// <summary>
        /// 类型化返回
        /// </summary>
        /// <param name="adid"></param>
        /// <returns></returns>
        public SResult<string> MagicCardAdClick(int adid)
        {
            var data = new MCData();
            // The key is ad_id, with an underscore, unlike the cardid and mkcode keys used
            // elsewhere.
            data.SetValue("ad_id", adid);
            return Request<string>("/app/magiccardadclick", data);
        }

        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="bundleid"></param>
        /// <param name="platform"></param>
        /// <returns></returns>
        public string GetAppVersionR(string bundleid, AppPlatForm platform)
        {
            // Posts the same fields to the same path as GetAppVersion. Each raw variant mirrors
            // its typed twin, and the two must be changed together to stay equivalent.
            var data = new MCData();
            data.SetValue("bundleid", bundleid);
            data.SetValue("platform", platform.ToString());
            return Request("/app/getversion", data);
        }

        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="mkcode"></param>
        /// <returns></returns>
        public string VerifyCodeInquireR(string mkcode)
        {
            var data = new MCData();
            data.SetValue("mkcode", mkcode);
            return Request("/app/mkcodeinquire", data);
        }

        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="mkcode"></param>
        /// <param name="cardid"></param>
        /// <returns></returns>
        public string CardActivateR(string mkcode, int cardid)
        {
            var data = new MCData();
            data.SetValue("mkcode", mkcode);
            data.SetValue("cardid", cardid);
            // Same fixed device info as CardActivate.
            data.SetValue("deviceinfo", "{}");
            return Request("/user/cardactivate", data);
        }

        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="cardid"></param>
        /// <returns></returns>
        public string CardInfoR(int cardid)
        {
            var data = new MCData();
            data.SetValue("cardid", cardid);
            return Request("/app/cardinfo", data);
        }

        /// <summary>
        /// 返回串
        /// </summary>
        /// <returns></returns>
        public string MyProfileR()
        {
            var data = new MCData();
            return Request("/user/myprofile", data);
        }

        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="cardid"></param>
        /// <returns></returns>
        public string CardAuthCheckR(int cardid)
        {
            var data = new MCData();
            data.SetValue("cardid", cardid);
            return Request("/user/cardauthcheck", data);
        }

        /// <summary>
        /// 返回串
        /// </summary>
        /// <returns></returns>
        public string MyCardsR()
        {
            var data = new MCData();
            // Only the common fields from EncryptUrl are posted; the reply string comes back
            // unparsed.
            return Request("/user/mycards", data);
        }

        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="bundleid"></param>
        /// <param name="appPlatfom"></param>
        /// <param name="version"></param>
        /// <param name="build"></param>
        /// <returns></returns>
        public string GetAppVersionInfoR(string bundleid, AppPlatForm appPlatfom, string version,int build)
        {
            var data = new MCData();
            data.SetValue("bundleid", bundleid);
            data.SetValue("platform", appPlatfom.ToString());
            data.SetValue("version", version);
            data.SetValue("build", build.ToString());
            return Request("/app/getversioninfo", data);
        }

        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="cardid"></param>
        /// <returns></returns>
        public string MagicCardAdsR(int cardid)
        {
            var data = new MCData();
            data.SetValue("cardid", cardid);
            return Request("/app/magiccardads", data);
        }

        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="adid"></param>
        /// <returns></returns>
        public string MagicCardAdClickR(int adid)
        {
            var data = new MCData();
            data.SetValue("ad_id", adid);
            // Same ad_id key as MagicCardAdClick; the reply is returned as the raw string.
            return Request("/app/magiccardadclick", data);
        }
    }
}
