/*
 * Runs the user center screen. On open it copies the account and a formatted ID into the model,
 * then listens for successful web requests until the page closes. Logging out asks for
 * confirmation, then posts a request tagged "loginOut". The handler reacts only to responses with
 * that tag, and on success it closes the main page and opens the login page.
 */
using GameFramework;
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class UserCenterPage : UGuiFormPage<UserCenterPage, UserCenterPageModel>
    {
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            Model.Account = GameEntry.UserInfoData.Account;
            Model.UserId = GameFramework.Utility.Text.Format("ID：{0}", GameEntry.UserInfoData.UserId);
            // This is subscribed on each open and removed in OnClose, so the handler runs only
            // while the page is open.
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
            // Successful requests from anywhere in the app raise this event, so the user-data tag
            // set in Sure filters out responses meant for other pages.
            if (ne.UserData.ToString() == "loginOut")
            {
                JObject jsonResult = WebUtility.GetResponseJson(ne.GetWebResponseBytes());
                if ((int)jsonResult["code"] == Constant.request_success)
                {
                    // Clears the stored sign before returning the user to the login page.
                    WebUtility.Sign = "";
                    GameEntry.Event.Fire(this, ReferencePool.Acquire<CloseUIEvent>().Fill(typeof(MainPage)));
                    GameEntry.UI.OpenUIForm(UIFormId.LoginPage);
                    GameEntry.UI.OpenTipPage("登出成功", TipType.Success);
                }
                else
                {
                    // Any other result code shows the server's message field as a failure tip.
                    GameEntry.UI.OpenTipPage(jsonResult["message"].ToString(), TipType.Failure);
                }
            }
        }

        public void OpenSettingPage()
        {
            GameEntry.UI.OpenUIForm(UIFormId.SettingPage);
        }

        public void OpenPaymentCodePage()
        {
            GameEntry.UI.OpenUIForm(UIFormId.PaymentCodePage);
        }

        public void OpenExtensionPage()
        {
            GameEntry.UI.OpenUIForm(UIFormId.ExtensionPage);
        }

        public void OpenCloudBroadcastPage()
        {
            GameEntry.UI.OpenUIForm(UIFormId.CloudBroadcastPage);
        }

        public void LoginOut()
        {
            GameEntry.UI.OpenDialog(ReferencePool.Acquire<DialogParams>().Fill("退出登录", "是否退出登录", Cancel, Sure, null));
        }

        private void Sure()
        {
            // The tag passed here is the one matched in OnWebRequestSuccess, so changing it means
            // changing that comparison too.
            WebUtility.Post(null, "loginOut", false);
        }
        private void Cancel()
        {

        }
    }
}
