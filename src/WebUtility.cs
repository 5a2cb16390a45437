using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GameFramework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace StarForce
{
    /// <summary>
    /// Posts requests to the platform's API. Each reply arrives as a WebRequestSuccessEventArgs whose
    /// UserData is the request's name and whose SerialId is the one that Post returned.
    /// </summary>
    public static class WebUtility
    {
        public const string ApiBase = "http://api.pay.example/";

        /// <summary>
        /// The logged-in user's sign, sent with every request.
        /// </summary>
        public static string Sign { get; set; } = "";

        public static int Post(Dictionary<string, object> form, string action)
        {
            return Post(form, action, false);
        }

        /// <summary>
        /// json: the fields go as one JSON body, which keeps nested values such as lists;
        /// otherwise as a url-encoded form.
        /// </summary>
        public static int Post(Dictionary<string, object> form, string action, bool json)
        {
            Dictionary<string, object> fields = WithSign(form);
            string body = json ? JsonConvert.SerializeObject(fields) : UrlEncode(fields);
            return GameEntry.WebRequest.AddWebRequest(ApiBase + action, Encoding.UTF8.GetBytes(body), action);
        }

        public static void Post(Dictionary<string, object> form, byte[] jpg, string action)
        {
            Post(form, jpg, action, false);
        }

        /// <summary>
        /// Uploads an image with the fields as one multipart form; the image is the part "file".
        /// </summary>
        public static void Post(Dictionary<string, object> form, byte[] jpg, string action, bool json)
        {
            Upload(WithSign(form), jpg, action, action);
        }

        public static JObject GetResponseJson(byte[] bytes)
        {
            return (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(bytes));
        }

        public static Sprite LoadWebImage(byte[] bytes)
        {
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Puts the photo into cloud storage; SendOssSuccessEvent tells the result.
        /// </summary>
        public static void SendToOss(byte[] jpg, string type)
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "1.png"), jpg);
            GameEntry.AliOssUp.GetKey(jpg, OSSType.Picture);
        }

        /// <summary>
        /// Uploads a photo to the bank for a settlement account; the reply carries data.file_id.
        /// </summary>
        public static void SendToBank(byte[] jpg, string tag)
        {
            Upload(WithSign(null), jpg, "bankUpload", tag);
        }

        /// <summary>
        /// Uploads a photo for a merchant's incoming application; the reply carries data.pic.
        /// </summary>
        public static void SendToIncoming(byte[] jpg, string tag)
        {
            Upload(WithSign(null), jpg, "incomingUpload", tag);
        }

        private static Dictionary<string, object> WithSign(Dictionary<string, object> form)
        {
            Dictionary<string, object> fields = form == null ? new Dictionary<string, object>() : new Dictionary<string, object>(form);
            if (!fields.ContainsKey("sign") && !string.IsNullOrEmpty(Sign))
            {
                fields["sign"] = Sign;
            }
            return fields;
        }

        private static string FieldText(object value)
        {
            return value == null ? string.Empty : value as string ?? JsonConvert.SerializeObject(value);
        }

        private static string UrlEncode(Dictionary<string, object> fields)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, object> field in fields)
            {
                pairs.Add(Uri.EscapeDataString(field.Key) + "=" + Uri.EscapeDataString(FieldText(field.Value)));
            }
            return string.Join("&", pairs);
        }

        private static void Upload(Dictionary<string, object> fields, byte[] jpg, string action, string tag)
        {
            string boundary = "----StarForce" + Guid.NewGuid().ToString("N");
            MemoryStream body = new MemoryStream();
            foreach (KeyValuePair<string, object> field in fields)
            {
                Write(body, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", boundary, field.Key, FieldText(field.Value)));
            }
            Write(body, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"file\"; filename=\"image.jpg\"\r\nContent-Type: image/jpeg\r\n\r\n", boundary));
            body.Write(jpg, 0, jpg.Length);
            Write(body, string.Format("\r\n--{0}--\r\n", boundary));
            GameEntry.WebRequest.AddWebRequest(ApiBase + action, body.ToArray(), tag);
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
