// Stand-in for the platform's request signing SDKs: MAC Authorization lines of the form
// MAC id="<access token>",nonce="<time>:<random>",mac="<Base64 HMAC-SHA256>".
using System;
using System.Security.Cryptography;
using System.Text;
using NetCore.Http;
using NetCore.Http.Network;

namespace NetCore.Http
{
    public enum HttpMethod
    {
        Get,
        Post,
    }
}

namespace NetCore.Http.Network
{
    public static class NdToken
    {
        static string _accessToken;
        static string _macKey;
        static long _timestamp;

        /// <summary>
        /// timestamp: Unix seconds, already corrected to the server's clock.
        /// </summary>
        public static void SetToken(string accessToken, long timestamp, string macKey)
        {
            _accessToken = accessToken;
            _timestamp = timestamp;
            _macKey = macKey;
        }

        public static string GetAuth(Uri uri, HttpMethod method)
        {
            return Sign(_accessToken, _macKey, _timestamp * 1000, method.ToString().ToUpperInvariant(), uri.AbsolutePath, uri.Host);
        }

        /// <summary>
        /// The MAC is taken over the nonce, method, request uri and host, one a line.
        /// </summary>
        internal static string Sign(string accessToken, string macKey, long millis, string method, string requestUri, string host)
        {
            var nonce = millis + ":" + Random.Shared.Next().ToString("x8");
            var text = nonce + "\n" + method + "\n" + requestUri + "\n" + host + "\n";
            var mac = Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(macKey), Encoding.UTF8.GetBytes(text)));
            return $"MAC id=\"{accessToken}\",nonce=\"{nonce}\",mac=\"{mac}\"";
        }
    }
}

namespace NetCore.Tools
{
    public static class PackTools
    {
        public static long ConvertDateTimeToInt(DateTime time)
        {
            return (long)(time.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds;
        }
    }
}

namespace VLAuthorization
{
    public class Authorization
    {
        string _accessToken;
        string _macKey;
        TimeSpan _offset;

        public static Authorization Instance { get; } = new Authorization();

        public void Init(string accessToken, string macKey, DateTime serverTime, DateTime localTime)
        {
            _accessToken = accessToken;
            _macKey = macKey;
            _offset = serverTime - localTime;
        }

        /// <summary>
        /// Empty before Init; the time in the nonce is corrected by the server's offset.
        /// </summary>
        public string GetAuthorization(string method, string requestUri, string host)
        {
            if (string.IsNullOrEmpty(_accessToken))
            {
                return string.Empty;
            }
            var millis = new DateTimeOffset(DateTime.Now + _offset).ToUnixTimeMilliseconds();
            return NdToken.Sign(_accessToken, _macKey, millis, method, requestUri, host);
        }
    }
}
