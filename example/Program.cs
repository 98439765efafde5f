using System;
using ElviMex.MagicCard.Client;
using ElviMex.MagicCard.Entity;
using ElviMex.MagicCard.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ElviMex.MagicCard.Example
{
    /// <summary>
    /// Registers a phone, logs in and activates a card code through one McClient.
    /// Arguments: endpoint, app key, app secret, phone, password, card code.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            var client = new McClient(args[0], args[1], args[2]);
            var phone = args[3];
            var password = Utils.MD5(args[4]);
            var mkcode = args[5];
            Print("SendVerifySms", client.SendVerifySms(phone, SmsType.REGISTER));
            Console.Write("SMS code: ");
            Print("UserRegister", client.UserRegister(phone, password, Console.ReadLine()));
            Print("Login", client.Login(phone, password));
            Print("MyProfile", client.MyProfile());
            var inquiry = client.VerifyCodeInquire(mkcode);
            Print("VerifyCodeInquire", inquiry);
            Print("CardActivate", client.CardActivate(mkcode, inquiry.Result?.Cardid ?? 0));
            Print("MyCards", client.MyCards());
        }

        /// <summary>
        /// Prints the reply's code, message and result.
        /// </summary>
        private static void Print<T>(string call, SResult<T> ret)
        {
            Console.WriteLine("{0}: {1} {2} {3}", call, ret.Code, ret.Message, JsonConvert.SerializeObject(ret.Result, new StringEnumConverter()));
        }
    }
}
