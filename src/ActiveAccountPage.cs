/*
 * Lets the user submit an amount for an entry identified by out_trade_no, posting it as an
 * "entAuth" request. OnOpen takes either a plain name string or an ActiveAccountMessage carrying
 * the name and trade number. Send then reads Model.Amount and the stored trade number. A
 * successful reply closes the page and shows a success tip; otherwise the server message is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Scripting;
using UnityGameFramework.Runtime;
using GameFramework.Event;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GameFramework;

namespace StarForce
{
    public class ActiveAccountPage : UGuiFormPage<ActiveAccountPage, ActiveAccountPageModel>
    {
        private string out_trade_no;
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            if (userData != null)
            {
                // With a bare string, out_trade_no keeps whatever value it held before this
                // opening.
                if (userData is string name)
                {
                    Model.Name = name;
                }
                else
                {
                    // Any other non-null userData is cast directly, so a value of another type
                    // throws here.
                    ActiveAccountMessage message = (ActiveAccountMessage)userData;
                    Model.Name = message.Name;
                    out_trade_no = message.out_trade_no;
                }

                // Type is set only when userData is non-null; otherwise it keeps its previous
                // value.
                Model.Type = 2;
            }
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);


        }
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            if (ne.UserData.ToString() == "entAuth")
            {
                JObject json = (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)json["code"] == Constant.request_success)
                {
                    Close();
                    GameEntry.UI.OpenTipPage("成功", TipType.Success);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(json["message"].ToString(), TipType.Failure);
                }
            }
        }
        public void Send()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // Sends the amount in whole cents, rounded, so "12.5" is sent as 1250 and "0.57" as 57
            // (not 56.99999999999999). double.Parse throws on empty or non-numeric input.
            dic.Add("amount", (long)Math.Round(double.Parse(Model.Amount)*100));
            dic.Add("out_trade_no", out_trade_no);
            WebUtility.Post(dic, "entAuth");
        }
    }
}
