/*
 * Sends the callback URL the user typed to the server when the confirm button is pressed, and
 * stops listening for successful web requests when the page closes.
 */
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
    public partial class ProviderAPIPage : UGuiFormPage<ProviderAPIPage, ProviderAPIPageModel>
    {
        /// <summary>
        /// Posts the shared WebUtility.Sign value and the given URL, under the key callback_url, to
        /// the endpoint named by Constant.callbackInterface; this method does not read the reply.
        /// </summary>
        private void updateServiceOpenerUrl(string url)
        {
            Dictionary<string, object> data = new Dictionary<string, object> {
                { "sign", WebUtility.Sign } ,
                { "callback_url", url } ,
            };
            WebUtility.Post(data, Constant.callbackInterface);
        }

        private void LeftCancel()
        {

        }

        private void RightSure()
        {
            // Sends whatever the input field currently holds in the model, with no check here.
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
            // Removing the handler on close stops it from running while the page is hidden.
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }
    }
}
