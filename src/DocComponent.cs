/*
 * Fills a document template, first fetching a signature image when no seal image is given. ReadDoc
 * stores its arguments. With a seal it hands them straight to DocUtility.ReadDocCompany; otherwise
 * it subscribes OnWebRequest to both web request events and posts "GetOssHand". The code in that
 * reply names a PNG, which is requested next under the tag "OssHandImg", and its bytes go to
 * DocUtility.ReadDoc together with the stored placeholders and signature.
 */
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class DocComponent : GameFrameworkComponent
    {
        private Dictionary<string, string> m_Placeholders;
        private byte[] m_SignPng;
        private byte[] m_SealPng;
        private Vector3 m_Pos;
        /// <summary>
        /// Holds the main camera position captured once in Awake, so later camera moves are not
        /// reflected here.
        /// </summary>
        public Vector3 Pos { get { return m_Pos; } }

        protected override void Awake()
        {
            base.Awake();
            m_Pos = Camera.main.transform.position;
        }

        private void OnWebRequest(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = e as WebRequestSuccessEventArgs;
            if (ne == null)
            {
                // A failed request of either step ends the download as well.
                WebRequestFailureEventArgs nf = e as WebRequestFailureEventArgs;
                if (nf != null && (nf.UserData.ToString() == "GetOssHand" || nf.UserData.ToString() == "OssHandImg"))
                {
                    StopListening();
                }
                return;
            }

            if (ne.UserData.ToString() == "OssHandImg")
            {
                DocUtility.ReadDoc(m_Placeholders, m_SignPng, ne.GetWebResponseBytes());
                // Unsubscribes after the image arrives, so each ReadDoc call without sealPng
                // handles exactly one signature download.
                StopListening();
            }

            if (ne.UserData.ToString() == "GetOssHand")
            {
                JObject json = WebUtility.GetResponseJson(ne.GetWebResponseBytes());
                if ((int)json["code"] == Constant.request_success)
                {

                    // The image address is built from the reply's data code with .png appended.
                    // The "OssHandImg" tag routes the next success event into the branch above.
                    GameEntry.WebRequest.AddWebRequest("http://hand-images.example/image/img/img/" + json["data"]["code"].ToString() + ".png", "OssHandImg");
                }
                else
                {
                    StopListening();
                }
            }

        }

        private void StopListening()
        {
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequest);
            GameEntry.Event.Unsubscribe(WebRequestFailureEventArgs.EventId, OnWebRequest);
        }


        /// <summary>
        /// The seal path finishes synchronously with no request. The signature path returns at
        /// once, and the document is produced only when the image reply arrives.
        /// </summary>
        public void ReadDoc(Dictionary<string, string> placeholders, byte[] signPng,byte[] sealPng = null)
        {
            m_Placeholders = placeholders;
            m_SignPng = signPng;
            m_SealPng = sealPng;
            if (sealPng == null)
            {
                GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequest);
                GameEntry.Event.Subscribe(WebRequestFailureEventArgs.EventId, OnWebRequest);
                WebUtility.Post(null, "GetOssHand", false);
            }
            else
            {
                DocUtility.ReadDocCompany(m_Placeholders, m_SignPng, sealPng);
            }
        }


        /// <summary>
        /// Returns the text between strStart and strEnd, which go into the pattern unescaped as
        /// regex syntax. The greedy leading .* backtracks, so the last strStart that is followed by
        /// at least one character and then strEnd wins, and the content stops at the first strEnd
        /// after it. For example, with "&lt;" and "&gt;", the text "&lt;x&gt;&lt;y&gt;" gives "y".
        /// No match, or null or empty text, gives "".
        /// </summary>
        public string GetValueAnd(string strStart, string strEnd, string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";
            return new Regex("^.*" + strStart + "(?<content>.+?)" + strEnd + ".*$", RegexOptions.Singleline).Match(text).Groups["content"].Value;
        }


    }
}
