// Stand-in for the game engine's web requests (UnityEngine.Networking): a real HTTP GET.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    /// <summary>
    /// A failed request, a timeout included, leaves responseCode at 0.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        private readonly string uri;

        public int timeout;
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        private UnityWebRequest(string uri)
        {
            this.uri = uri;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    // A timeout of 0 or less gives a 100-second limit here, while in Unity a
                    // timeout of 0 means the request never times out.
                    using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(timeout > 0 ? timeout : 100) })
                    using (var response = await client.GetAsync(uri))
                    {
                        downloadHandler.text = await response.Content.ReadAsStringAsync();
                        responseCode = (long)response.StatusCode;
                    }
                }
                catch (Exception)
                {
                    responseCode = 0;
                }
                operation.isDone = true;
            });
            return operation;
        }

        public void Dispose() { }
    }
}
