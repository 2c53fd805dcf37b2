// Stands in for UnityEngine.Networking (UnityWebRequest, UnityWebRequestTexture/Multimedia, download and upload
// handlers) and WWW: real requests through HttpClient (http, https, file) on a background task; the frame loop
// notices completion, so results appear on the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }
        public const string kHttpVerbGET = "GET";
        static readonly HttpClient client = new HttpClient();

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityWebRequestAsyncOperation op;
        Task<(long code, byte[] body, string error, Dictionary<string, string> hdrs)> task;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public int timeout { get; set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest() { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns the first operation and sends nothing new. Unity throws
            // InvalidOperationException when a request is sent twice.
            if (op != null) return op;
            op = new UnityWebRequestAsyncOperation { webRequest = this };
            byte[] body = uploadHandler?.data;
            string ctype = uploadHandler?.contentType;
            string u = url, m = method;
            int to = timeout;
            var hs = new Dictionary<string, string>(headers);
            // A local file is read at once (its request ends on the next frame, however fast the machine is).
            task = u.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? Send(u, m, body, ctype, hs, to) : Task.Run(() => Send(u, m, body, ctype, hs, to));
            UnityEngine.Player.pollers.Add(Poll);
            return op;
        }

        static async Task<(long, byte[], string, Dictionary<string, string>)> Send(string url, string method, byte[] body, string ctype, Dictionary<string, string> hs, int timeout)
        {
            var hdrs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    if (!File.Exists(uri.LocalPath)) return (0, null, "Cannot connect to destination host", hdrs);
                    return (200, File.ReadAllBytes(uri.LocalPath), null, hdrs);
                }
                using var req = new HttpRequestMessage(new HttpMethod(method), uri);
                if (body != null)
                {
                    req.Content = new ByteArrayContent(body);
                    string ct = hs.TryGetValue("Content-Type", out var c) ? c : ctype;
                    if (!string.IsNullOrEmpty(ct)) req.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                }
                foreach (var kv in hs)
                    if (!kv.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && !req.Headers.TryAddWithoutValidation(kv.Key, kv.Value))
                        req.Content?.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                using var cts = timeout > 0 ? new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new System.Threading.CancellationTokenSource();
                using var resp = await client.SendAsync(req, cts.Token).ConfigureAwait(false);
                var data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                foreach (var h in resp.Headers) hdrs[h.Key] = string.Join(",", h.Value);
                foreach (var h in resp.Content.Headers) hdrs[h.Key] = string.Join(",", h.Value);
                long code = (long)resp.StatusCode;
                return (code, data, code >= 400 ? "HTTP/1.1 " + code + " " + resp.ReasonPhrase : null, hdrs);
            }
            catch (TaskCanceledException) { return (0, null, "Request timeout", hdrs); }
            catch (Exception e) { return (0, null, "Cannot connect to destination host (" + e.Message + ")", hdrs); }
        }

        // Called by the frame loop: true once the request is finished and its results are set.
        bool Poll()
        {
            if (task == null || !task.IsCompleted) return false;
            var (code, body, err, hdrs) = task.Result;
            responseCode = code;
            responseHeaders = hdrs;
            error = err;
            result = err == null ? Result.Success : code >= 400 ? Result.ProtocolError : Result.ConnectionError;
            if (downloadHandler != null) downloadHandler.Receive(body ?? new byte[0], result == Result.Success || code >= 400);
            if (result == Result.Success && downloadHandler != null && downloadHandler.failed) { result = Result.DataProcessingError; error = downloadHandler.error; }
            isDone = true;
            op.MarkDone();
            return true;
        }

        /// <summary>
        /// This frees nothing and leaves a running request alone. Unity's Dispose releases the
        /// request's resources.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public abstract class DownloadHandler : IDisposable
    {
        byte[] bytes;
        internal bool failed;
        public bool isDone { get; private set; }
        public string error { get; protected set; }
        public byte[] data => bytes;
        public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);
        internal void Receive(byte[] b, bool ok) { bytes = b; isDone = true; if (ok) OnReceived(b); }
        protected virtual void OnReceived(byte[] b) { }
        public void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }
        public DownloadHandlerTexture() { }
        protected override void OnReceived(byte[] b)
        {
            var t = new Texture2D(2, 2);
            if (!t.LoadImage(b)) { failed = true; error = "Failed to decode the texture"; }
            texture = t;
        }
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }
    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        public AudioClip audioClip { get; private set; }
        /// <summary>
        /// Both arguments are ignored here. GetAudioClip sets url afterwards through the
        /// initializer, and audioType is dropped.
        /// </summary>
        public DownloadHandlerAudioClip(string url, AudioType audioType) { }
        /// <summary>
        /// The received bytes are never decoded: the clip only takes its name from the URL's file
        /// name and is given a fixed length of 1. Unity decodes the audio data into the clip.
        /// </summary>
        protected override void OnReceived(byte[] b) { audioClip = new AudioClip(System.IO.Path.GetFileNameWithoutExtension(url ?? "clip"), 1f); }
        internal string url;
        public static AudioClip GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
    }

    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
    }
    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
            => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType) { url = uri }, null);
    }
}

namespace UnityEngine
{
    // WWW: the older API, kept on top of UnityWebRequest. Yielding it waits for completion.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Networking.UnityWebRequest req;
        public WWW(string url)
        {
            req = new Networking.UnityWebRequest(url, "GET", new Networking.DownloadHandlerBuffer(), null);
            req.SendWebRequest();
        }
        public override bool keepWaiting => !req.isDone;
        public string error => !req.isDone ? null : req.error;
        public byte[] bytes => req.isDone ? req.downloadHandler.data ?? new byte[0] : new byte[0];
        public Texture2D texture { get { var t = new Texture2D(2, 2); if (req.isDone) t.LoadImage(bytes); return t; } }
        public void Dispose() { }
    }
}
