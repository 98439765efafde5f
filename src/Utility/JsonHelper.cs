using Newtonsoft.Json;

namespace ElviMex.MagicCard.Utility
{
    /// <summary>
    /// JSON parsing through Newtonsoft.Json.
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// Strict makes a JSON member that T lacks an error; otherwise such members are skipped.
        /// </summary>
        public static T JsonDeserialize<T>(string json, bool strict)
        {
            var settings = new JsonSerializerSettings { MissingMemberHandling = strict ? MissingMemberHandling.Error : MissingMemberHandling.Ignore };
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
