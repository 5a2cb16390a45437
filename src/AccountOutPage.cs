/*
 * Runs a two-step account deletion flow. ApplyBtn opens the second step, sets all three
 * eligibility flags to true and sends "canDeleteAccount"; the reply overwrites the flags.
 * ApplyBtnSecond then shows a blocking notice while any flag is true, or else a confirm dialog
 * whose Sure callback posts "deleteAccount". A successful deletion closes this page and opens the
 * login page.
 */
using System;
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
    public class AccountOutPage : UGuiFormPage<AccountOutPage, AccountOutPageModel>
    {
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            Model.SecondActive = false;
            // Replies are matched by the request name in UserData; this page reacts only to
            // "canDeleteAccount" and "deleteAccount".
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
            if (ne.UserData.ToString() == "canDeleteAccount")
            {
                JObject json = WebUtility.GetResponseJson(ne.GetWebResponseBytes());
                if ((int)json["code"] == Constant.request_success)
                {
                    // The three flags come straight from the reply. On a failure code they keep
                    // the true values ApplyBtn set, so deletion stays blocked.
                    Model.isXftAccount = (bool)json["data"]["isXftAccount"];
                    Model.isMerchant = (bool)json["data"]["isMerchant"];
                    Model.isService = (bool)json["data"]["isService"];
                }
                else
                {
                    GameEntry.UI.OpenTipPage(json["message"].ToString(), TipType.Failure);
                }
            }
            if (ne.UserData.ToString() == "deleteAccount")
            {
                JObject json = WebUtility.GetResponseJson(ne.GetWebResponseBytes());
                if ((int)json["code"] == Constant.request_success)
                {
                    GameEntry.UI.OpenTipPage("账号注销成功", TipType.Success);
                    Close();
                    GameEntry.UI.OpenUIForm(UIFormId.LoginPage);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(json["message"].ToString(), TipType.Failure);
                }
            }
        }
        /// <summary>
        /// Shows the second step and asks the server about eligibility at the same time. The flags
        /// block deletion until a reply clears them.
        /// </summary>
        public void ApplyBtn()
        {
            Model.SecondActive = true;
            Model.isXftAccount = Model.isMerchant = Model.isService = true;
            WebUtility.Post(null, "canDeleteAccount");
        }
        public void ApplyBtnSecond()
        {
            // One true flag is enough to show the notice instead of the confirm dialog; that
            // notice's two callbacks do nothing.
            if (Model.isXftAccount || Model.isMerchant || Model.isService)
            {
                GameEntry.UI.OpenDialog(ReferencePool.Acquire<DialogParams>().Fill("提示", "尚有账户信息未处理请联系客服0000-12345678",
                            CancelNo, SureNo));
            }
            else
            {
                GameEntry.UI.OpenDialog(ReferencePool.Acquire<DialogParams>().Fill("注销账号", "是否注销账号",
                            Cancel, Sure));
            }
        }
        private void SureNo()
        {

        }
        private void CancelNo()
        {

        }
        /// <summary>
        /// Only the confirm path posts the deletion; its reply is handled in OnWebRequestSuccess.
        /// </summary>
        private void Sure()
        {
            WebUtility.Post(null, "deleteAccount");
        }
        private void Cancel()
        {

        }
    }
}
