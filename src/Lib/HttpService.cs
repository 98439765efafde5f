using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace ElviMex.MagicCard.Lib
{
    /// <summary>
    /// Blocking HTTP calls over one shared HttpClient.
    /// </summary>
    public static class HttpService
    {
        private static readonly HttpClient _client = new HttpClient();

        /// <summary>
        /// Posts the fields as a UTF-8 form body, every value URL-encoded, and returns the reply
        /// body text.
        /// </summary>
        public static string CreatePostHttpResponse(string url, IDictionary<string, object> parameters)
        {
            var form = new FormUrlEncodedContent(parameters.Select(p => new KeyValuePair<string, string>(p.Key, p.Value.ToString())));
            var response = _client.PostAsync(url, form).GetAwaiter().GetResult();
            return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }
    }
}
