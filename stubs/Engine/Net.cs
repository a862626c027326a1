// Stand-in for Unity's WWW and WWWForm (UnityEngine): real HTTP, sent only to the stand-in server
// named by the STANDIN_SERVER_URL setting, the original host kept in the Host header.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(20) };
        volatile bool done;
        byte[] body;
        string err;
        Texture2D tex;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Interlocked.Increment(ref Engine.requestsInFlight);
            Task.Run(() => Send(form));
        }

        async Task Send(WWWForm form)
        {
            try
            {
                if (Engine.ServerUrl == null) throw new Exception("Cannot resolve destination host");
                var original = new Uri(url);
                var req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post,
                    Engine.ServerUrl.TrimEnd('/') + original.PathAndQuery);
                req.Headers.Host = original.Authority;
                if (form != null) req.Content = new FormUrlEncodedContent(form.fields);
                HttpResponseMessage resp = await client.SendAsync(req);
                body = await resp.Content.ReadAsByteArrayAsync();
                if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e) { err = e.Message; body = new byte[0]; }
            finally { Interlocked.Decrement(ref Engine.requestsInFlight); done = true; }
        }

        public string url { get; }
        public bool isDone { get { return done; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done ? body : new byte[0]; } }
        public string text { get { return done && body != null ? System.Text.Encoding.UTF8.GetString(body) : ""; } }
        public Texture2D texture
        {
            get
            {
                if (tex == null && done) { tex = new Texture2D(8, 8) { name = System.IO.Path.GetFileName(new Uri(url).AbsolutePath) }; tex.LoadImage(body); }
                return tex;
            }
        }
        /// <summary>
        /// Dispose does nothing in this stub, so the request runs to its end, unlike Unity, where
        /// disposing a WWW aborts a download in progress.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    // The project names this namespace (HttpClient.cs) and calls nothing in it.
    internal static class NetworkingNamespace { }
}
