// Stand-in for UnityEngine.WWW (Unity engine), written from the app's calls: a real GET, yieldable until done.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        volatile bool m_Done;
        byte[] m_Bytes;
        string m_Error;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (HttpClient client = StandInHttp.CreateClient())
                    using (HttpResponseMessage resp = await client.GetAsync(url))
                    {
                        m_Bytes = await resp.Content.ReadAsByteArrayAsync();
                        if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e) { m_Error = e.Message; }
                m_Done = true;
            });
        }

        public bool isDone { get { return m_Done; } }
        public override bool keepWaiting { get { return !m_Done; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes ?? new byte[0] : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        // A new texture from the downloaded image (a blank 8x8 one when it doesn't decode).
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(8, 8);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        /// <summary>
        /// Dispose has an empty body in this stub, so a download still running goes on to the end;
        /// in Unity, Dispose aborts an unfinished download and frees it.
        /// </summary>
        public void Dispose() { }
    }
}
