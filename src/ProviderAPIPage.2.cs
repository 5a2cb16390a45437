using System.Collections.Generic;
using GameFramework.Event;
using GameFramework.Localization;
using GameFramework.ObjectPool;
using System;
using Newtonsoft.Json.Linq;
using GameFramework;
using Newtonsoft.Json;
using UnityEngine;
using UnityGameFramework.Runtime;
namespace StarForce
{
    /// <summary>
    /// Page showing the merchant's API settings (app id, callback address, public key) and letting
    /// the user change the callback address after a confirmation dialog.
    /// </summary>
    public class ProviderAPIPage : UGuiFormPage<ProviderAPIPage, ProviderAPIPageModel>
    {
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // Every page shares the one web-success event, so each reply is routed by the request
            // name carried in UserData.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            findServiceOpener();
        }

        private void findServiceOpener()
        {
            Dictionary<string, object> data = new Dictionary<string, object> { { "sign", WebUtility.Sign }  };
            // The built "data" dictionary is not sent; the request goes out with a null payload.
            WebUtility.Post(null, "findServiceOpener");

        }
        private void updateServiceOpenerUrl(string url)
        {
            Dictionary<string, object> data = new Dictionary<string, object> {
                { "sign", WebUtility.Sign } ,
                { "callback_url", url } ,
            };
            WebUtility.Post(data, "updateServiceOpenerUrl");
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            // The two request names are tested independently, so a reply matching neither leaves
            // the model untouched.
            if (ne.UserData.ToString() == "findServiceOpener")
            {
                byte[] _Json = ne.GetWebResponseBytes();

                var ResultJson = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(_Json));
                if ((int)ResultJson["code"] == 200)
                {
                    // Assumes data holds app_id, callback_url and public_key; a missing key throws
                    // on ToString.
                    Model.app_id = ResultJson["data"]["app_id"].ToString();
                    Model.callback_url = ResultJson["data"]["callback_url"].ToString();
                    Model.public_key = ResultJson["data"]["public_key"].ToString();
                }
            }



            if (ne.UserData.ToString() == "updateServiceOpenerUrl")
            {
                byte[] _Json = ne.GetWebResponseBytes();

                var ResultJson = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(_Json));
                if ((int)ResultJson["code"] == 200)
                {
                    // The server answers 200 with a boolean data; only true closes the panel and
                    // commits the new address.
                    if ((bool)ResultJson["data"])
                    {
                        UIExtension.OpenTipPage(GameEntry.UI, "修改成功", TipType.Success);
                        Model.CallBackPanelActive = false;
                        // The model's address is updated from the input only after the server
                        // confirms, so a failed request keeps showing the old value.
                        Model.callback_url = Model.InputCallBackUrl;
                    }
                }

            }
        }


        public void Sure()
        {
            Model.CallBackPanelActive = true;
        }

        public void EnterCallBack()
        {
            // Validation runs before the dialog so an invalid address never reaches the
            // confirmation step.
            if (!IsUrl(Model.InputCallBackUrl))
            {
                UIExtension.OpenTipPage(GameEntry.UI, "请填写正确的URl", TipType.Success);
                return;
            }
            UIExtension.OpenDialog(GameEntry.UI, ReferencePool.Acquire<DialogParams>().Fill("提示", "确认修改回调地址吗?", () =>
            {
                // Cancelling does nothing; the edit panel stays open with the typed text.
                LeftCanel();
            }, () =>
            {
                RightSure();
            }));
        }

        private void LeftCanel()
        {

        }

        private void RightSure()
        {
            updateServiceOpenerUrl(Model.InputCallBackUrl);
        }






        private bool IsUrl(string str)
        {
            try
            {
                string Rex = @"^http(s)?://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?$";
                return System.Text.RegularExpressions.Regex.IsMatch(str, Rex);
            }
            catch (Exception)
            {
                return false;
            }
        }




        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            // Unsubscribing here keeps a closed page from reacting to later replies.
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }
    }
}
