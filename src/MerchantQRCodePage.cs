/*
 * Shows a merchant's payment QR codes, rendered into textures from the strings in the
 * getMerchantPayCode reply. OnOpen reads the merchant code from a MerchantData argument, resets
 * the tab to 1 and posts the request. On a successful reply the codeT+1 texture is built and
 * shown, while codeT+0 is built only when present, and Model.Tactive records whether it was. Type1
 * and Type3, reached through the model, swap which texture the image shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityGameFramework.Runtime;
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace StarForce
{
    public class MerchantQRCodePage : UGuiFormPage<MerchantQRCodePage, MerchantQRCodePageModel>
    {
        [SerializeField]
        private RawImage m_Image1;
        [SerializeField]
        private RawImage m_SaveTexture;
        private Texture2D m_ShareTexture2DT1;
        private Texture2D m_ShareTexture2DT0;
        /// <summary>
        /// Kept between openings, so when userData is null the previous merchant's code is
        /// requested again.
        /// </summary>
        private string merchant_code;
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // Textures are destroyed and cleared on every open so a reused form never shows the
            // previous merchant's codes.
            Destroy(m_ShareTexture2DT1);
            Destroy(m_ShareTexture2DT0);
            m_ShareTexture2DT1 = null;
            m_ShareTexture2DT0 = null;
            if (userData != null)
            {
                merchant_code = ((MerchantData)userData).MerchantCode;
            }
            Model.Type = 1;
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            ReqCode();
        }

        private void ReqCode()
        {
            var dict = new Dictionary<string, object>();
            dict.Add("merchant_code", merchant_code);
            WebUtility.Post(dict, "getMerchantPayCode", false);
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            var args = e as WebRequestSuccessEventArgs;
            var json = WebUtility.GetResponseJson(args.GetWebResponseBytes());
            if (args.UserData.ToString() == "getMerchantPayCode")
            {
                if ((int)json["code"] == Constant.request_success)
                {
                    if (json["data"] is JObject jo)
                    {
                        // codeT+0 may be absent. Tactive then becomes false and m_ShareTexture2DT0
                        // stays null, so Type3 would show no texture.
                        if (jo.TryGetValue("codeT+0", out var token))
                        {
                            // The old texture is destroyed before a new one replaces it, because a
                            // Texture2D is not freed just by dropping the reference.
                            Destroy(m_ShareTexture2DT0);
                            m_ShareTexture2DT0 =QRCodeUtility.GenerateQRImageConstantSize(json["data"]["codeT+0"].ToString());
                            Model.Tactive = true;
                        }
                        else
                        {
                            Model.Tactive = false;
                        }
                    }
                    Destroy(m_ShareTexture2DT1);
                    // codeT+1 is read on every successful reply and becomes the shown image.
                    m_ShareTexture2DT1 = QRCodeUtility.GenerateQRImageConstantSize(json["data"]["codeT+1"].ToString());
                    m_Image1.texture = m_ShareTexture2DT1;
                }
            }
        }

        /// <summary>
        /// Called from the model's Type1 and Type3. Before the reply arrives, both textures are
        /// null.
        /// </summary>
        public void Type1()
        {
            m_Image1.texture = m_ShareTexture2DT1;
        }
        public void Type3()
        {
            m_Image1.texture = m_ShareTexture2DT0;
        }
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }
    }
}
