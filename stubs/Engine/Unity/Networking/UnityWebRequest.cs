// Stand-in for UnityEngine.Networking.UnityWebRequest and DownloadHandler (Unity engine), written from the app's calls: real HTTP off the main thread.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        readonly string m_Url;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        UnityWebRequest(string url) { m_Url = url; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

        // GET on a worker thread; the result fields are set before the operation reports isDone.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    // Unlike Unity, where a request has no timeout unless one is set, this client
                    // gives up after 30 s and reports a network error.
                    using (HttpClient client = StandInHttp.CreateClient())
                    using (HttpResponseMessage resp = await client.GetAsync(m_Url))
                    {
                        downloadHandler.data = await resp.Content.ReadAsByteArrayAsync();
                        isHttpError = !resp.IsSuccessStatusCode;
                        if (isHttpError) error = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host: " + e.Message;
                }
                op.isDone = true;
            });
            return op;
        }

        public void Dispose() { }
    }
}
