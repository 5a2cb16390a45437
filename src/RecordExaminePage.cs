/*
 * Shows one merchant application record and lets the user go back and edit it; for Type 0 it also
 * shows why the application failed. The page opens either with a RecordExamineMessage, whose
 * fields fill the model at once, or with a license number string. In the string case the reason is
 * requested with selectOpenCompany and filled in when OnWebRequestSuccess sees the reply. The
 * fields set in OnOpen then decide which form Modify opens before the page closes itself.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;
using GameFramework.Localization;
using GameFramework.ObjectPool;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;
using UnityEngine;
using UnityGameFramework.Runtime;
using System;
namespace StarForce
{
    /// <summary>
    /// Holds the bindable values the page shows: the record type, the formatted creation time and
    /// the formatted reason. Modify passes the button press on to the page.
    /// </summary>
    public class RecordExaminePageModel : UGuiFormModel<RecordExaminePage, RecordExaminePageModel>
    {
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public Property<int> TypeProperty
        {
            get
            {
                return _privateTypeProperty;
            }
        }

        public int Type
        {
            get
            {
                return _privateTypeProperty.GetValue();
            }
            set
            {
                _privateTypeProperty.SetValue(value);
            }
        }
        private readonly Property<string> _privateDateTimeProperty = new Property<string>();
        public Property<string> DateTimeProperty
        {
            get
            {
                return _privateDateTimeProperty;
            }
        }

        public string DateTime
        {
            get
            {
                return _privateDateTimeProperty.GetValue();
            }
            set
            {
                _privateDateTimeProperty.SetValue(value);
            }
        }
        private readonly Property<string> _privateMsgProperty = new Property<string>();
        public Property<string> MsgProperty
        {
            get
            {
                return _privateMsgProperty;
            }
        }

        public string Msg
        {
            get
            {
                return _privateMsgProperty.GetValue();
            }
            set
            {
                _privateMsgProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Forwards to the page, which holds the identifiers needed to choose the next form.
        /// </summary>
        public void Modify()
        {
            Page.Modify();
        }
    }
    public class RecordExaminePage : UGuiFormPage<RecordExaminePage, RecordExaminePageModel>
    {
        /// <summary>
        /// The order number and merchant type come from a RecordExamineMessage, and License_No
        /// comes from a string argument. A non-empty License_No makes Modify ignore the other two
        /// fields.
        /// </summary>
        private string out_trade_no;
        private string merchant_types;
        private string License_No;
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            if (userData != null)
            {
                // Cleared on every opening that has data, so that a license number left from an
                // earlier opening does not send Modify to the settlement-account form.
                License_No = string.Empty;
                if (userData is RecordExamineMessage)
                {
                    var Data = (RecordExamineMessage)userData;
                    Model.Type = Data.Type;
                    // Date and time are formatted separately, with no leading zeros on month and
                    // day, and then joined with a space inside the label.
                    Model.DateTime = Utility.Text.Format("创建时间：{0} {1}", Data.DateTime.ToString("yyyy-M-d"), Data.DateTime.ToString("HH:mm:ss"));
                    // Only Type 0 sets the reason and the two identifiers that Modify uses.
                    if (Model.Type == 0)
                    {
                        Model.Msg = Utility.Text.Format("错误原因：{0}", Data.Msg);
                        out_trade_no = Data.out_trade_no;
                        merchant_types= Data.merchant_types;
                    }
                }
                // A string argument means the reason must be fetched from the server by license
                // number. It is always a rejection (Type 0), with no reason until the reply,
                // whatever an earlier opening of the reused page showed.
                if (userData is string)
                {
                    License_No = userData as string;
                    Model.Type = 0;
                    Model.Msg = "";
                    Model.DateTime = "";
                    Dictionary<string, object> _formData = new Dictionary<string, object>();
                    _formData.Add("license_no", License_No);
                    WebUtility.Post(_formData, "selectOpenCompany");
                }
            }
            // Subscribed after the request is posted. The handler receives every successful web
            // request and filters by request name.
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
            // UserData holds the name the request was posted under, so replies to other requests
            // are ignored here.
            if (ne.UserData.ToString() == "selectOpenCompany")
            {
                byte[] _Json = ne.GetWebResponseBytes();

                var ResultJson = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(_Json));
                // The loading indicator is closed for every selectOpenCompany reply, whether or
                // not it succeeded.
                GameEntry.UI.CloseLoading();
                // On success the reason is read from data.msg. Otherwise the server's message is
                // shown as a failure tip and Msg stays empty.
                if ((int)ResultJson["code"] == Constant.request_success)
                {
                    Model.Msg = Utility.Text.Format("错误原因：{0}", ResultJson["data"]["msg"].ToString());
                    
                }
                else
                {
                    GameEntry.UI.OpenTipPage(ResultJson["message"].ToString(), TipType.Failure);

                }
            }
        }

        public void Modify()
        {
            // With no license number, merchant_types chooses the edit form. "1" and "2" pass the
            // order number inside a MerchantMsg, and "5" passes it as a bare string. Any other
            // value opens nothing.
            if (string.IsNullOrEmpty(License_No))
            {
                switch(merchant_types)
                {
                    case "1":
                        GameEntry.UI.OpenUIForm(UIFormId.PersonMerchantAccountPage, new MerchantMsg() { out_trade_no = out_trade_no });
                        break;
                    case "2":
                        GameEntry.UI.OpenUIForm(UIFormId.EnterpriseMerchantAccountPage, new MerchantMsg() { out_trade_no = out_trade_no });
                        break;
                    case "5":
                        GameEntry.UI.OpenUIForm(UIFormId.SmallAccountPage, out_trade_no);
                        break;
                }
            }
            else
            {
                // A license number opens the settlement-account form with that number as its
                // argument.
                GameEntry.UI.OpenUIForm(UIFormId.AddSettlementAccountPage, License_No);

            }
            // The page closes whichever branch ran, even when no form was opened.
            Close();
        }
    }
}
