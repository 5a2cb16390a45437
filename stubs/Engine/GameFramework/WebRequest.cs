// Stand-in for UnityGameFramework.Runtime.WebRequestComponent (UGF), written from the app's calls.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GameFramework.Event;
using UnityEngine;
using UnityEngine.Networking;

namespace UnityGameFramework.Runtime
{
    // Real HTTP off the main thread; the result comes back as a success or failure event on the next frame.
    public sealed class WebRequestComponent : GameFrameworkComponent
    {
        private int m_SerialId;

        public int AddWebRequest(string webRequestUri, object userData)
        {
            return AddWebRequest(webRequestUri, null, userData);
        }

        // postData null = GET, else POST with a content type guessed from the body.
        public int AddWebRequest(string webRequestUri, byte[] postData, object userData)
        {
            // A null or empty URI is not checked up front, whereas UGF throws for an invalid URI.
            int serialId = Interlocked.Increment(ref m_SerialId);
            EventComponent events = Find<EventComponent>();
            // No start event is fired; UGF fires one when an agent begins the request.
            Task.Run(async () =>
            {
                GameEventArgs result;
                try
                {
                    using (HttpClient client = StandInHttp.CreateClient())
                    using (HttpResponseMessage response = postData == null ? await client.GetAsync(webRequestUri) : await client.PostAsync(webRequestUri, CreateContent(postData)))
                    {
                        byte[] bytes = await response.Content.ReadAsByteArrayAsync();
                        result = response.IsSuccessStatusCode
                            ? WebRequestSuccessEventArgs.Create(serialId, webRequestUri, bytes, userData)
                            : Failure(serialId, webRequestUri, (int)response.StatusCode + " " + response.ReasonPhrase, userData);
                    }
                }
                catch (Exception exception)
                {
                    result = Failure(serialId, webRequestUri, exception.GetBaseException().Message, userData);
                }

                if (events != null)
                {
                    events.Fire(this, result);
                }
            });
            return serialId;
        }

        private static GameEventArgs Failure(int serialId, string webRequestUri, string errorMessage, object userData)
        {
            PlayerLoop.Post(() => Debug.LogWarning("Web request failed: " + webRequestUri + " (" + errorMessage + ")"));
            return WebRequestFailureEventArgs.Create(serialId, webRequestUri, errorMessage, userData);
        }

        private static HttpContent CreateContent(byte[] postData)
        {
            ByteArrayContent content = new ByteArrayContent(postData);
            string contentType = "application/x-www-form-urlencoded";
            int start = 0;
            while (start < postData.Length && char.IsWhiteSpace((char)postData[start]))
            {
                start++;
            }

            if (start < postData.Length && (postData[start] == '{' || postData[start] == '['))
            {
                contentType = "application/json";
            }
            else if (postData.Length > 2 && postData[0] == '-' && postData[1] == '-')
            {
                // The boundary is the first line without its leading "--".
                int end = 2;
                while (end < postData.Length && postData[end] != '\r' && postData[end] != '\n')
                {
                    end++;
                }

                contentType = "multipart/form-data; boundary=" + Encoding.ASCII.GetString(postData, 2, end - 2);
            }

            content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            return content;
        }
    }
}
