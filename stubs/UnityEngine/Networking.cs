// Stand-in for the Unity engine: web requests. An http(s) URL is sent for real, a file:// URL is
// read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        readonly string _url;
        readonly string _method;

        public UnityWebRequest(string url) : this(url, "GET")
        {
        }

        public UnityWebRequest(string url, string method)
        {
            _url = url;
            _method = method;
        }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        /// <summary>
        /// Seconds; 0 waits as long as it takes.
        /// </summary>
        public int timeout { get; set; }

        public long responseCode { get; private set; }

        public string error { get; private set; }

        public bool isHttpError { get; private set; }

        public bool isNetworkError { get; private set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };
        }

        /// <summary>
        /// Releases the handlers; read what they hold before this.
        /// </summary>
        public void Dispose()
        {
            downloadHandler = null;
            uploadHandler = null;
        }

        public void SetRequestHeader(string name, string value)
        {
            _headers[name] = value;
        }

        /// <summary>
        /// Runs the whole request at once and returns an operation that is already done, where
        /// Unity sends it in the background and isDone becomes true later; a file URL is read
        /// straight from disk.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            byte[] data = null;
            try
            {
                var uri = new Uri(_url);
                if (uri.IsFile)
                {
                    data = File.ReadAllBytes(uri.LocalPath);
                }
                else
                {
                    data = Send(uri);
                }
            }
            catch (Exception e) when (e is IOException || e is HttpRequestException || e is OperationCanceledException)
            {
                isNetworkError = true;
                error = e.Message;
            }
            downloadHandler?.Receive(data, _url);
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        byte[] Send(Uri uri)
        {
            var message = new HttpRequestMessage(new HttpMethod(_method), uri);
            if (uploadHandler?.data != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
            }
            foreach (var header in _headers)
            {
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            using (var cancel = new CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : Timeout.InfiniteTimeSpan))
            using (var response = Client.Send(message, cancel.Token))
            {
                responseCode = (long)response.StatusCode;
                if (responseCode >= 400)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
                return response.Content.ReadAsByteArrayAsync().Result;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        byte[] _data;

        public string text
        {
            get { return _data == null ? string.Empty : Encoding.UTF8.GetString(_data); }
        }

        internal virtual void Receive(byte[] data, string url)
        {
            _data = data;
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        public AssetBundle assetBundle { get; private set; }

        internal override void Receive(byte[] data, string url)
        {
            base.Receive(data, url);
            // Any bytes give an empty bundle named after the file, where Unity parses the data and
            // gives null for bytes that are not an asset bundle.
            assetBundle = data == null ? null : new AssetBundle { name = Path.GetFileName(new Uri(url).LocalPath) };
        }
    }

    public class UploadHandler
    {
        internal byte[] data;

        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAssetBundle() };
        }
    }
}
