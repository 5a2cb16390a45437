/*
 * Runs a pay panel where the user picks a quantity and a scan-code payment channel, asks the
 * server for a payment code and shows it as a QR image. The model holds the bound state (channel
 * flags, quantity, amount label, code box visibility) and forwards Pay to the page, which posts a
 * request tagged "merchantBuySound". The page subscribes to web request success events in OnOpen
 * and unsubscribes in OnClose, and it picks out its own reply by that tag.
 */
using GameFramework;
using GameFramework.Event;
using GameFramework.Localization;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using Utility = GameFramework.Utility;


namespace StarForce
{
    /// <summary>
    /// 打赏页面
    /// </summary>
    public class CloudPayPageModel : UGuiFormModel<CloudPayPage, CloudPayPageModel>
    {
        /// <summary>
        /// One of two channel flags; ChooseAli and ChooseWeChat set them as an exclusive pair, and
        /// Pay reads only this one.
        /// </summary>
        private readonly Property<bool> _privateAliPayActiveProperty = new Property<bool>();
        public Property<bool> AliPayActiveProperty => _privateAliPayActiveProperty;

        public bool AliPayActive
        {
            get { return _privateAliPayActiveProperty.GetValue(); }
            set { _privateAliPayActiveProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateWeChatActiveProperty = new Property<bool>();
        public Property<bool> WeChatActiveProperty => _privateWeChatActiveProperty;

        public bool WeChatActive
        {
            get { return _privateWeChatActiveProperty.GetValue(); }
            set { _privateWeChatActiveProperty.SetValue(value); }
        }

        /// <summary>
        /// Units to pay for; OnOpen starts it at 1 and ReduceNum never takes it below 1.
        /// </summary>
        private readonly Property<int> _privatePayNumProperty = new Property<int>();
        public Property<int> PayNumProperty => _privatePayNumProperty;

        public int PayNum
        {
            get { return _privatePayNumProperty.GetValue(); }
            set { _privatePayNumProperty.SetValue(value); }
        }

        /// <summary>
        /// Label text derived from PayNum, so every change to PayNum must rebuild it, as AddNum,
        /// ReduceNum and OnOpen do.
        /// </summary>
        private readonly Property<string> _privateShowPayAmountProperty = new Property<string>();
        public Property<string> ShowPayAmountProperty => _privateShowPayAmountProperty;

        public string ShowPayAmount
        {
            get { return _privateShowPayAmountProperty.GetValue(); }
            set { _privateShowPayAmountProperty.SetValue(value); }
        }

        public void AddNum()
        {
            PayNum++;
            // The format appends "00" after the count, so PayNum 3 shows as 去支付300元.
            ShowPayAmount = Utility.Text.Format("去支付{0}00元", PayNum);
        }

        public void ReduceNum()
        {
            // At 1 the press is ignored and the label is left as it was.
            if (PayNum > 1)
            {
                PayNum--;
                ShowPayAmount = Utility.Text.Format("去支付{0}00元", PayNum);
            }
        }

        /// <summary>
        /// Shows the QR code box; a successful merchantBuySound reply sets it and ClosePayBox
        /// clears it.
        /// </summary>
        private readonly Property<bool> _privatePayBoxActiveProperty = new Property<bool>();
        public Property<bool> PayBoxActiveProperty => _privatePayBoxActiveProperty;

        public bool PayBoxActive
        {
            get { return _privatePayBoxActiveProperty.GetValue(); }
            set { _privatePayBoxActiveProperty.SetValue(value); }
        }

        public void ChooseAli()
        {
            AliPayActive = true;
            WeChatActive = false;
        }

        public void ChooseWeChat()
        {
            AliPayActive = false;
            WeChatActive = true;
        }

        public void Pay()
        {
            // Any state with AliPayActive false, including both flags false, falls back to the
            // WeChat product.
            string payType = AliPayActive ? "ALIPAY_DYNAMIC_SCAN_CODE" : "WECHAT_DYNAMIC_SCAN_CODE";
            Page.Pay(payType);
        }

        public void ClosePayBox()
        {
            PayBoxActive = false;
        }

        public void ConfirmPay()
        {
            PayBoxActive = true;

            GameEntry.Event.Fire(this, ReferencePool.Acquire<RefreshEventArgs>());
        }
    }

    public class CloudPayPage : UGuiFormPage<CloudPayPage, CloudPayPageModel>
    {

        string merchant_code;

        [SerializeField]
        private RawImage m_CodeImage;


        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            // userData's text becomes the merchant code for every Pay request from this page; opened
            // with none (the list's own buy button), Pay names no merchant.
            merchant_code = userData?.ToString();

            // Resetting here means each open starts at one unit with Alipay chosen, whatever the
            // previous open left behind.
            Model.PayNum = 1;
            Model.PayBoxActive = false;
            Model.ChooseAli();

            Model.ShowPayAmount = Utility.Text.Format("去支付{0}00元", Model.PayNum);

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

            // Every successful web request raises this event, so the tag passed to WebUtility.Post
            // in Pay is what marks this page's reply.
            if (ne.UserData.ToString() == "merchantBuySound")
            {
                JObject value = WebUtility.GetResponseJson(ne.GetWebResponseBytes());

                // On success the data field is the text encoded into the QR image; on any other
                // code the server message is shown as a failure tip and the box stays hidden.
                if ((int)value["code"] == Constant.request_success)
                {
                    Model.PayBoxActive = true;
                    m_CodeImage.texture = QRCodeUtility.GenerateQRImageConstantSize(value["data"].ToString());
                }
                else
                {
                    GameEntry.UI.OpenTipPage(value["message"].ToString(), TipType.Failure);
                }

            }
        }

        public void Pay(string payType)
        {
            Dictionary<string, object> _params = new Dictionary<string, object>();

            _params.Add("merchant_code", merchant_code);
            // The request carries the raw count, so PayNum 3 sends 3, not the 300 shown in the
            // label.
            _params.Add("num", Model.PayNum);
            _params.Add("product", payType);

            WebUtility.Post(_params, "merchantBuySound");
        }

    }
}
