using System;
using System.Globalization;
using System.Linq;
using CardService;
using ElviMex.MagicCard.Client;
using ElviMex.MagicCard.Entity;
using ElviMex.MagicCard.Lib;
using Xunit;

namespace ElviMex.MagicCard.Tests
{
    /// <summary>
    /// Each test starts its own stand-in on a free loopback port and calls it only through McClient.
    /// </summary>
    public class McClientTests : IDisposable
    {
        private const string Phone = "13800000001";
        private const string Password = "e14fcd72fc01736928c70c08a0328de5";
        /// <summary>
        /// Port 0 lets the system pick a free port; Server.Url reports the port actually bound,
        /// which the constructor hands to McClient.
        /// </summary>
        private readonly Server _server = Server.Start("http://127.0.0.1:0");
        private readonly McClient _client;

        public McClientTests()
        {
            _client = new McClient(_server.Url, "demo", "demo-secret", "1.0.0", "IOS", "com.elvimex.card");
        }

        public void Dispose()
        {
            _server.Stop();
        }

        /// <summary>
        /// Registers Phone with the code the stand-in sent, then logs in.
        /// </summary>
        private SResult<UserInfo> SignUp()
        {
            _client.SendVerifySms(Phone, SmsType.REGISTER);
            // Outbox keeps the last code for each phone and type, so this is the code
            // SendVerifySms just produced; on a fresh server the new account gets Uid 1.
            _client.UserRegister(Phone, Password, _server.Outbox[(Phone, "REGISTER")], "Ann");
            return _client.Login(Phone, Password);
        }

        [Fact]
        public void SendVerifySms_SendsCode()
        {
            Assert.Equal(10000, _client.SendVerifySms(Phone, SmsType.REGISTER).Code);
            Assert.Matches("^[0-9]{6}$", _server.Outbox[(Phone, "REGISTER")]);
        }

        [Fact]
        public void UserRegister_CreatesUser()
        {
            _client.SendVerifySms(Phone, SmsType.REGISTER);
            var ret = _client.UserRegister(Phone, Password, _server.Outbox[(Phone, "REGISTER")], "Ann");
            Assert.Equal(10000, ret.Code);
            Assert.Equal("Ann", ret.Result.Nickname);
        }

        [Fact]
        public void Login_SignsLaterCalls()
        {
            var ret = SignUp();
            Assert.Equal(Phone, ret.Result.User.Phone);
            Assert.Equal(10000, _client.MyCards().Code);
        }

        [Fact]
        public void ForgetPassword_SetsNewPassword()
        {
            SignUp();
            _client.SendVerifySms(Phone, SmsType.FORGETPASSWORD);
            Assert.Equal(10000, _client.ForgetPassword(Phone, "new", _server.Outbox[(Phone, "FORGETPASSWORD")]).Code);
            Assert.Equal(10000, _client.Login(Phone, "new").Code);
        }

        [Fact]
        public void GetAppVersion_GivesHighestBuild()
        {
            var ret = _client.GetAppVersion("com.elvimex.card", AppPlatForm.IOS);
            Assert.Equal(1100, ret.Result.Build);
        }

        [Fact]
        public void GetAppVersionInfo_GivesThatBuild()
        {
            var ret = _client.GetAppVersionInfo("com.elvimex.card", AppPlatForm.ANDROID, "1.0.0", 1000);
            Assert.Equal(AppPlatForm.ANDROID, ret.Result.Platform);
            Assert.Equal("http://apps.invalid/android/1000", ret.Result.Url);
        }

        [Fact]
        public void VerifyCodeInquire_GivesCardAndStatus()
        {
            var ret = _client.VerifyCodeInquire("MC2001");
            Assert.Equal(2, ret.Result.Cardid);
            // RIGHT means the code is in the seed and no relation uses it yet, which holds on a
            // fresh server.
            Assert.Equal(CardCodeStatus.RIGHT, ret.Result.Status);
        }

        [Fact]
        public void MyProfile_GivesLoggedInUser()
        {
            SignUp();
            Assert.Equal(Phone, _client.MyProfile().Result.Phone);
        }

        [Fact]
        public void CardActivate_UsesCode()
        {
            SignUp();
            Assert.Equal("MC1001", _client.CardActivate("MC1001", 1).Result.Mkcode);
            // Activation adds a relation for this code, so a second inquiry reports USED.
            Assert.Equal(CardCodeStatus.USED, _client.VerifyCodeInquire("MC1001").Result.Status);
        }

        [Fact]
        public void CardAuthCheck_GivesRelation()
        {
            var uid = SignUp().Result.Token.Uid;
            _client.CardActivate("MC2001", 2);
            Assert.Equal(uid, _client.CardAuthCheck(2).Result.Uid);
        }

        [Fact]
        public void MyCards_ListsActivatedCards()
        {
            SignUp();
            _client.CardActivate("MC1001", 1);
            _client.CardActivate("MC2001", 2);
            Assert.Equal(new[] { 1, 2 }, _client.MyCards().Result.Select(r => r.Cardid));
        }

        [Fact]
        public void CardInfo_GivesCard()
        {
            Assert.Equal("Gold card", _client.CardInfo(1).Result.Name);
        }

        [Fact]
        public void MagicCardAds_ListsAdsOfCard()
        {
            Assert.Equal(2, Assert.Single(_client.MagicCardAds(2).Result).Ad_Id);
        }

        [Fact]
        public void MagicCardAdClick_GivesUrlAndCounts()
        {
            Assert.Equal("http://shop.invalid/coffee", _client.MagicCardAdClick(1).Result);
            // A click raises the seed ad's counter inside this server only, so one click on a
            // fresh server reads back as 1.
            Assert.Equal(1, _client.MagicCardAds(1).Result[0].Clicks);
        }

        [Fact]
        public void RawForm_GivesReplyText()
        {
            Assert.Contains("\"name\":\"Gold card\"", _client.CardInfoR(1));
        }

        [Fact]
        public void WrongSecret_IsRefused()
        {
            var client = new McClient(_server.Url, "demo", "wrong");
            Assert.Equal(10001, client.CardInfo(1).Code);
        }

        [Fact]
        public void FailedLogin_LeavesClientUnsigned()
        {
            SignUp();
            var client = new McClient(_server.Url, "demo", "demo-secret");
            Assert.Equal(10004, client.Login(Phone, "wrong").Code);
            // The failed login leaves this client without a token, so the /user/ call is refused
            // with 10002.
            Assert.Equal(10002, client.MyProfile().Code);
        }

        [Fact]
        public void SetUserAuth_SignsAndZeroLogsOut()
        {
            var token = SignUp().Result.Token;
            var client = new McClient(_server.Url, "demo", "demo-secret");
            client.SetUserAuth(token.Uid, token.User_Token);
            Assert.Equal(10000, client.MyProfile().Code);
            // Uids start at 1 (list count plus one), so uid 0 matches no account and the client
            // counts as logged out.
            client.SetUserAuth(0, token.User_Token);
            Assert.Equal(10002, client.MyProfile().Code);
        }

        [Fact]
        public void SetLanguage_ChangesReplyLanguage()
        {
            Assert.NotEqual("Done", _client.CardInfo(1).Message);
            _client.SetLanguage(Language.ENGLISH);
            Assert.Equal("Done", _client.CardInfo(1).Message);
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
            try
            {
                Assert.Equal("Done", _client.CardInfo(1).Message);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SetEndpointAndAppVersion_ReachNextRequest()
        {
            var client = new McClient("", "demo", "demo-secret");
            client.SetEndpoint(_server.Url);
            client.SetAppVersion("2.0.0");
            var data = new MCData();
            data.SetValue("cardid", 1);
            // The client was built with an empty endpoint, so success here shows that SetEndpoint
            // took effect.
            Assert.Equal(10000, client.Request<MagicCard>("/app/cardinfo", data).Code);
            // GetValues returns the MCData's own dictionary, so this passes only if Request wrote
            // app_ver into the very data it was given.
            Assert.Equal("2.0.0", data.GetValues()["app_ver"]);
        }
    }
}
