using System;
using ElviMex.MagicCard.Entity;
using System.Collections.Generic;
using ElviMex.MagicCard.Utility;
using ElviMex.MagicCard.Lib;

namespace ElviMex.MagicCard.Client
{
    /// <summary>
    /// Each call has a typed form returning SResult and an R form returning the raw response text.
    /// </summary>
    public interface IMcClient
    {
        /// <summary>
        /// Action paths are appended to this value, so it is the base address without a trailing
        /// slash.
        /// </summary>
        void SetEndpoint(string endpoint);
        void SetLanguage(Language lan);
        /// <summary>
        /// Signs and posts data to the given action and parses the reply; data is modified in
        /// place.
        /// </summary>
        SResult<T> Request<T>(string action, MCData data);
        /// <summary>
        /// Same signing and post as the typed form, returning the body text unparsed.
        /// </summary>
        string Request(string action, MCData data);

        /// <summary>
        /// FUNC : PHONELOGIN
        /// 类型化返回
        /// {String} phone
        /// {String} password (md5)
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        SResult<UserInfo> Login(string phone, string password);

        /// <summary>
        /// FUNC : PHONELOGIN
        /// 返回串
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        string LoginR(string phone, string password);

        /// <summary>
        /// FUNC : SENDVERIFYSMS
        /// 类型化返回
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="stype"></param>
        /// <returns></returns>
        SResult<string> SendVerifySms(string phone, SmsType stype);

        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="stype"></param>
        /// <returns></returns>
        string SendVerifySmsR(string phone, SmsType stype);

        /// <summary>
        /// FUNC : UERREGISTER
        /// 类型化返回
        /// </summary>
        /// <param name="name"></param>
        /// <param name="password"></param>
        /// <param name="smscode"></param>
        /// <param name="nickname"></param>
        /// <returns></returns>
        SResult<User> UserRegister(string name, string password, string smscode, string nickname = "");
        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="name"></param>
        /// <param name="password"></param>
        /// <param name="smscode"></param>
        /// <param name="nickname"></param>
        /// <returns></returns>
        string UserRegisterR(string name, string password, string smscode, string nickname = "");

        /// <summary>
        /// FUNC : FORGETPASSWORD
        /// 类型化返回
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="new_password"></param>
        /// <param name="smscode"></param>
        /// <returns></returns>
        SResult<User> ForgetPassword(string phone, string new_password, string smscode);

        /// <summary>
        /// FUNC : FORGETPASSWORD
        /// 返回串
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="new_password"></param>
        /// <param name="smscode"></param>
        /// <returns></returns>
        string ForgetPasswordR(string phone, string new_password, string smscode);

        /// <summary>
        /// 类型化返回
        /// </summary>
        /// <param name="bundleid"></param>
        /// <param name="platform"></param>
        /// <returns></returns>
        SResult<AppVersion> GetAppVersion(string bundleid, AppPlatForm platform);

        /// <summary>
        /// 返回串
        /// </summary>
        /// <param name="bundleid"></param>
        /// <param name="platform"></param>
        /// <returns></returns>
        string GetAppVersionR(string bundleid, AppPlatForm platform);


        /// <summary>
        /// FUNC : GETVERSIONINFO
        /// 返回类型化结果
        /// {String} platform IOS / ANDROID
        /// {String} version 1.0.0
        /// {int} build 1000
        /// </summary>
        /// <param name="bundleid"></param>
        /// <param name="appPlatfom"></param>
        /// <param name="version"></param>
        /// <param name="build"></param>
        /// <returns></returns>
        SResult<AppVersion> GetAppVersionInfo(string bundleid, AppPlatForm appPlatfom, string version,int build);

        /// <summary>
        /// FUNC : GETVERSIONINFO
        /// 返回串
        /// </summary>
        /// <param name="bundleid"></param>
        /// <param name="appPlatfom"></param>
        /// <param name="version"></param>
        /// <param name="build"></param>
        /// <returns></returns>
        string GetAppVersionInfoR(string bundleid, AppPlatForm appPlatfom, string version, int build);

        /// <summary>
        /// FUNC : MKCODEINQUIRE
        /// 类型化返回
        /// </summary>
        /// <param name="mkcode"></param>
        /// <returns></returns>
        SResult<CardCodeDetail> VerifyCodeInquire(string mkcode);

        /// <summary>
        /// FUNC : MKCODEINQUIRE
        /// 返回串
        /// </summary>
        /// <param name="mkcode"></param>
        /// <returns></returns>
        string VerifyCodeInquireR(string mkcode);

        /// <summary>
        /// FUNC : MYPROFILE
        /// 类型化返回
        /// </summary>
        /// <returns></returns>
        SResult<User> MyProfile();

        /// <summary>
        /// FUNC : MYPROFILE
        /// 返回串
        /// </summary>
        /// <returns></returns>
        string MyProfileR();

        /// <summary>
        /// FUNC : CARDACTIVATE
        /// 类型化返回
        /// </summary>
        /// <param name="mkcode"></param>
        /// <param name="cardid"></param>
        /// <returns></returns>
        SResult<UserCardRelation> CardActivate(string mkcode, int cardid);

        /// <summary>
        /// FUNC : CARDACTIVATE
        /// 返回串
        /// </summary>
        /// <param name="mkcode"></param>
        /// <param name="cardid"></param>
        /// <returns></returns>
        string CardActivateR(string mkcode, int cardid);

        /// <summary>
        /// FUNC : CARDAUTHCHECK
        /// 类型化返回
        /// </summary>
        /// <param name="cardid"></param>
        /// <returns></returns>
        SResult<UserCardRelation> CardAuthCheck(int cardid);


        /// <summary>
        /// FUNC : CARDAUTHCHECK
        /// 返回串
        /// </summary>
        /// <param name="cardid"></param>
        /// <returns></returns>
        string CardAuthCheckR(int cardid);

        /// <summary>
        /// 类型化返回
        /// FUNC : MYCARDS
        /// </summary>
        /// <returns></returns>
        SResult<List<UserCardRelation>> MyCards();

        /// <summary>
        /// 返回串
        /// FUNC : MYCARDS
        /// </summary>
        /// <returns></returns>
        string MyCardsR();

        /// <summary>
        /// FUNC : CARDINFO
        /// 类型化返回
        /// </summary>
        /// <param name="cardid"></param>
        /// <returns></returns>
        SResult<MagicCard> CardInfo(int cardid);

        /// <summary>
        /// FUNC : CARDINFO
        /// 返回串
        /// </summary>
        /// <param name="cardid"></param>
        /// <returns></returns>
        string CardInfoR(int cardid);

        /// <summary>
        /// A uid of zero or less stops uid and user_token from being sent.
        /// </summary>
        void SetUserAuth(int uid, string usertoken);

        /// <summary>
        /// Sent as app_ver on every later request.
        /// </summary>
        void SetAppVersion(string appversion);

        /// <summary>
        /// FUNC : MAGICCARDADS
        /// 广告卡广告列表
        /// 类型化返回
        /// </summary>
        /// <param name="cardid"></param>
        /// <returns></returns>
        SResult<List<MagicCardAd>> MagicCardAds(int cardid);

        /// <summary>
        /// FUNC : MAGICCARDADS
        /// 广告卡广告列表
        /// 返回串
        /// </summary>
        /// <param name="cardid"></param>
        /// <returns></returns>
        string MagicCardAdsR(int cardid);

        /// <summary>
        /// FUNC : MAGICCARDADCLICK
        /// 广告卡广告点击
        /// 类型化返回
        /// </summary>
        /// <param name="adid"></param>
        /// <returns></returns>
        SResult<string> MagicCardAdClick(int adid);

        /// <summary>
        /// FUNC : MAGICCARDADCLICK
        /// 广告卡广告点击
        /// 返回串
        /// </summary>
        /// <param name="adid"></param>
        /// <returns></returns>
        string MagicCardAdClickR(int adid);
    }
}
