/*
 * Runs the sign-up form. The model holds the entered fields and a verification-code cooldown, and
 * its button methods call into the page. Register checks the fields in order, stops at the first
 * failure with a tip, then posts them together with device details under the request name
 * "register" and shows a loading indicator. OnWebRequestSuccess handles that reply: on success it
 * closes the page and fires a RegisterEvent with the phone number and password. GetCode opens the
 * image code form and starts a 180-second countdown, which OnUpdate counts down and then resets.
 */
using System;
using GameFramework.Event;
using GameFramework;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using GameFramework.Localization;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
namespace StarForce
{
    /// <summary>
    /// Each value is stored in a Property object. The object is exposed through the XxxProperty
    /// accessor and the value through a plain getter and setter that call GetValue and SetValue.
    /// </summary>
    public class RegisterPageModel : UGuiFormModel<RegisterPage, RegisterPageModel>
    {
        private readonly Property<string> _privateUserNameProperty = new Property<string>();
        public Property<string> UserNameProperty
        {
            get
            {
                return _privateUserNameProperty;
            }
        }

        public string UserName
        {
            get
            {
                return _privateUserNameProperty.GetValue();
            }
            set
            {
                _privateUserNameProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateTelProperty = new Property<string>();
        public Property<string> TelProperty
        {
            get
            {
                return _privateTelProperty;
            }
        }

        public string Tel
        {
            get
            {
                return _privateTelProperty.GetValue();
            }
            set
            {
                _privateTelProperty.SetValue(value);
            }
        }
        private readonly Property<string> _privatePasswordProperty = new Property<string>();
        public Property<string> PasswordProperty
        {
            get
            {
                return _privatePasswordProperty;
            }
        }

        public string Password
        {
            get
            {
                return _privatePasswordProperty.GetValue();
            }
            set
            {
                _privatePasswordProperty.SetValue(value);
            }
        }
        private readonly Property<string> _privateConfirmPasswordProperty = new Property<string>();
        public Property<string> ConfirmPasswordProperty
        {
            get
            {
                return _privateConfirmPasswordProperty;
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return _privateConfirmPasswordProperty.GetValue();
            }
            set
            {
                _privateConfirmPasswordProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateCodeNumProperty = new Property<string>();
        public Property<string> CodeNumProperty
        {
            get
            {
                return _privateCodeNumProperty;
            }
        }

        public string CodeNum
        {
            get
            {
                return _privateCodeNumProperty.GetValue();
            }
            set
            {
                _privateCodeNumProperty.SetValue(value);
            }
        }
        private readonly Property<string> _privateRefereeIdProperty = new Property<string>();
        public Property<string> RefereeIdProperty
        {
            get
            {
                return _privateRefereeIdProperty;
            }
        }

        public string RefereeId
        {
            get
            {
                return _privateRefereeIdProperty.GetValue();
            }
            set
            {
                _privateRefereeIdProperty.SetValue(value);
            }
        }


        private readonly Property<bool> _privateAgreeProperty = new Property<bool>();
        public Property<bool> AgreeProperty
        {
            get
            {
                return _privateAgreeProperty;
            }
        }

        public bool Agree
        {
            get
            {
                return _privateAgreeProperty.GetValue();
            }
            set
            {
                _privateAgreeProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Label text for the countdown. It is rebuilt every frame while the countdown runs.
        /// </summary>
        private readonly Property<string> _privateTimeOutTxtProperty = new Property<string>();
        public Property<string> TimeOutTxtProperty
        {
            get
            {
                return _privateTimeOutTxtProperty;
            }
        }

        public string TimeOutTxt
        {
            get
            {
                return _privateTimeOutTxtProperty.GetValue();
            }
            set
            {
                _privateTimeOutTxtProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Seconds left before another code can be requested. It starts at 180 and goes back to 180
        /// once it drops below zero.
        /// </summary>
        private readonly Property<float> _privateTimeOutProperty = new Property<float>();
        public Property<float> TimeOutProperty
        {
            get
            {
                return _privateTimeOutProperty;
            }
        }

        public float TimeOut
        {
            get
            {
                return _privateTimeOutProperty.GetValue();
            }
            set
            {
                _privateTimeOutProperty.SetValue(value);
            }
        }
        /// <summary>
        /// True while the cooldown runs. GetCode opens the code form only while this is false.
        /// </summary>
        private readonly Property<bool> _privateTimeOutActiveProperty = new Property<bool>();
        public Property<bool> TimeOutActiveProperty
        {
            get
            {
                return _privateTimeOutActiveProperty;
            }
        }

        public bool TimeOutActive
        {
            get
            {
                return _privateTimeOutActiveProperty.GetValue();
            }
            set
            {
                _privateTimeOutActiveProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Flips the agreement flag; Register refuses to submit while the flag is false.
        /// </summary>
        public void AgreeBtn()
        {
            Agree = !Agree;
        }
        public void OpenAgree()
        {
            GameEntry.UI.OpenUIForm(UIFormId.AgreementPage); //打开协议页面
        }
        public void OpenDownLoad()
        {

        }
        /// <summary>
        /// Going back to login only closes this page.
        /// </summary>
        public void OpenLogin()
        {
            Page.Close();
        }
        /// <summary>
        /// Both button methods forward to the page, which holds the validation and request logic.
        /// </summary>
        public void Register()
        {
            Page.Register();
        }
        public void GetCode()
        {
            Page.GetCode();
        }
    }
    public class RegisterPage : UGuiFormPage<RegisterPage, RegisterPageModel>
    {
        /// <summary>
        /// These start values are set here and not in OnOpen, so Agree, TimeOut and TimeOutActive
        /// keep whatever they held when the page last closed.
        /// </summary>
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            Model.Agree = false;
            Model.TimeOutActive = false;
            Model.TimeOut = 180;
        }
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // Removed again in OnClose. The handler receives every successful web request and
            // filters by name.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            
        }
        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            if (Model.TimeOutActive)
            {
                // Counts down with real elapsed time. For example, at 180 with a 0.25 s frame the
                // value becomes 179.75, and Math.Floor makes the label show 179.
                Model.TimeOut -= realElapseSeconds;
                Model.TimeOutTxt = Utility.Text.Format("{0}s后重试",Math.Floor(Model.TimeOut));
                // Reset only after passing zero, so the next GetCode call can start a full
                // 180-second wait again.
                if (Model.TimeOut < 0)
                {
                    Model.TimeOut = 180;
                    Model.TimeOutActive = false;
                }
            }
        }


        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }


        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            if (ne.UserData.ToString() == "register")
            {

                // Closes the loading indicator that Register opened, before the reply is parsed.
                GameEntry.UI.CloseLoading(this);
                JObject ResultJson = WebUtility.GetResponseJson(ne.GetWebResponseBytes());
                if ((int)ResultJson["code"] == Constant.request_success)
                {
                    GameEntry.UI.OpenTipPage("注册成功", TipType.Success);
                    // The page closes first. The event is then taken from the reference pool and
                    // filled with the phone number and password that are still in the model.
                    Close();
                    GameEntry.Event.Fire(this,ReferencePool.Acquire<RegisterEvent>().Fill(Model.Tel, Model.Password));
                }
                else
                {
                    GameEntry.UI.OpenTipPage(ResultJson["message"].ToString(), TipType.Failure);
                }

            }
        }

        public void Register()
        {

            if (string.IsNullOrEmpty(Model.UserName))
            {
                GameEntry.UI.OpenTipPage("用户名不能为空", TipType.Warning);
                return;
            }

            // A user name containing a bad word is cleared, so the user must type a new one.
            if (GameEntry.BadWord.HasBad(Model.UserName))
            {
                GameEntry.UI.OpenTipPage("用户名不合法", TipType.Failure);
                Model.UserName =string.Empty;
                return;
            }

            // The phone number is only checked for emptiness; its format is not checked here.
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
            // Password is known to be non-empty at this point, so the confirmation must match it
            // exactly, character for character.
            if (Model.Password != Model.ConfirmPassword)
            {
                GameEntry.UI.OpenTipPage("两次密码不相同", TipType.Warning);
                return;
            }
            if (string.IsNullOrEmpty(Model.CodeNum))
            {
                GameEntry.UI.OpenTipPage("请输入验证码", TipType.Warning);
                return;
            }

            if (!Model.Agree)
            {
                GameEntry.UI.OpenTipPage("请同意用户协议与隐私政策", TipType.Warning);
                return; 
            }

            // An empty referee id sends 0; a non-numeric one is refused here.
            if (!string.IsNullOrEmpty(Model.RefereeId) && !int.TryParse(Model.RefereeId, out _))
            {
                GameEntry.UI.OpenTipPage("推荐人ID有误", TipType.Warning);
                return;
            }
            // The check above has already shown that a non-empty RefereeId parses, so int.Parse
            // here does not throw. For example, "" sends 0 and "42" sends 42. The device id,
            // operating system and model come from Unity's SystemInfo.
            Dictionary<string, object> _formData = new Dictionary<string, object> { { "account", Model.UserName }, { "password", Model.Password }, { "telephone", Model.Tel }, { "yzm", Model.CodeNum }, { "referee_id", string.IsNullOrEmpty(Model.RefereeId) ? 0 : int.Parse(Model.RefereeId)}
                , {"deviceUniqueIdentifier",SystemInfo.deviceUniqueIdentifier },
                { "operatingSystem",SystemInfo.operatingSystem },
                { "deviceModel",SystemInfo.deviceModel },
            };
            // "register" is the name OnWebRequestSuccess matches. The loading indicator opened
            // next is closed when that success reply arrives.
            WebUtility.Post(_formData, "register", true);
            GameEntry.UI.OpenLoading();
        }

        public void GetCode()
        {
            // Without a phone number a warning is shown. While the cooldown runs, a press does
            // nothing and shows no tip.
            if (!string.IsNullOrEmpty(Model.Tel))
            {
                if (!Model.TimeOutActive)
                {
                    TelCodeData codeData = new TelCodeData();
                    codeData.Tel = Model.Tel;
                    codeData.Type = 0;
                    GameEntry.UI.OpenUIForm(UIFormId.ImageCodePage, codeData);
                    // The cooldown starts as soon as the image code form opens.
                    Model.TimeOutActive = true;
                }
            }
            else
            {
                GameEntry.UI.OpenTipPage("手机号不能为空", TipType.Warning);
            }
        }
    }
}
