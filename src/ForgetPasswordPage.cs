/*
 * Resets a password by phone number and verification code. ChangePassword checks the fields in
 * order, posts "updatePassword" and shows a loading indicator. On success the reply handler closes
 * the page, fires a RegisterEvent with the phone and new password, and opens a success form.
 * OnUpdate runs the resend cooldown that the model's GetImageCode starts.
 */
using GameFramework;
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class ForgetPasswordPage : UGuiFormPage<ForgetPasswordPage, ForgetPasswordPageModel>
    {
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            Model.TimeOutActive = false;
            // The cooldown starts at 180 seconds and is set only in OnInit.
            Model.TimeOut = 180;
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            if (Model.TimeOutActive)
            {
                // Real elapsed time drives the countdown; after 2.5 s the value is 177.5 and the
                // label shows 177.
                Model.TimeOut -= realElapseSeconds;
                Model.TimeOutTxt= Utility.Text.Format("{0}s后重试",System.Math.Floor(Model.TimeOut));
                // Once the value drops below zero it goes back to 180 and the countdown stops,
                // which lets GetImageCode run again.
                if (Model.TimeOut < 0)
                {
                    Model.TimeOut = 180;
                    Model.TimeOutActive = false;
                }
            }
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            var ne = (WebRequestSuccessEventArgs)e;
            // The loading indicator is closed for every success event, whatever its tag.
            GameEntry.UI.CloseLoading(this);
            if (ne.UserData.ToString() == "updatePassword")
            {
                var json = WebUtility.GetResponseJson(ne.GetWebResponseBytes());
                if ((int)json["code"] == Constant.request_success)
                {
                    GameEntry.UI.OpenTipPage("修改密码成功", TipType.Success);
                    Close();
                    // The event hands the phone number and the new password to its subscribers.
                    GameEntry.Event.Fire(this, ReferencePool.Acquire<RegisterEvent>().Fill(Model.Tel, Model.Password));
                    // This page is passed as userData to the success form.
                    GameEntry.UI.OpenUIForm(UIFormId.ChangePasswordSuccessPage, this);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(json["message"].ToString(), TipType.Failure);
                }
            }
        }

        public void ChangePassword()
        {
            // The first failing check shows its own tip and returns, so nothing is posted. The
            // code is checked last.
            if (string.IsNullOrEmpty(Model.Tel))
            {
                GameEntry.UI.OpenTipPage("手机号不能为空", TipType.Warning);
                return;
            }
            if (string.IsNullOrEmpty(Model.Password))
            {
                GameEntry.UI.OpenTipPage("密码不能为空", TipType.Warning);
                return;
            }
            if (Model.Password != Model.ConfirmPassword)
            {
                GameEntry.UI.OpenTipPage("两次密码不相同", TipType.Warning);
                return;
            }
            if (string.IsNullOrEmpty(Model.Code))
            {
                GameEntry.UI.OpenTipPage("请输入验证码", TipType.Warning);
                return;
            }

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("password", Model.Password);
            param.Add("telephone", Model.Tel);
            param.Add("yzm", Model.Code);
            // password1 repeats Password; it equals ConfirmPassword because of the check above.
            param.Add("password1", Model.Password);
            WebUtility.Post(param, "updatePassword");
            GameEntry.UI.OpenLoading();
        }
    }
}
