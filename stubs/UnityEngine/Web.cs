// Plain stand-in for the Unity engine (WWW and WWWForm: real HTTP requests in the background through HttpClient,
// which honours the http_proxy settings), written from Unity's documented behaviour; Unity does not run here.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0)
                fields.Append('&');
            fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    // GET without data, POST with it; isDone turns true when the answer (or the failure) is in.
    public partial class WWW : IDisposable
    {
        /// <summary>
        /// Every request gives up after 10 seconds, whereas Unity's WWW sets no timeout of its own.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        string failure;
        byte[] body;

        public WWW(string url) : this(url, null, new Dictionary<string, string>())
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post,
                url.Contains("://") ? url : "http://" + url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
            {
                if (request.Content != null && header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    request.Content.Headers.Remove(header.Key);
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                else
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            Task.Run(() => Send(request));
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
                {
                    body = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
        }

        public bool isDone { get { return done; } }
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done && body != null ? body : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
