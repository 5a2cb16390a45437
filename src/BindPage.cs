/*
 * Binds a scanned device code to an order. OnOpen takes a BindItemData, copies its merchant code
 * and order id into the model, and empties the code. A SweepQrCodeEvent then fills the code from
 * the first 15 characters of a scan result. ConfirmBind posts merchant_code, order_id and
 * client_id tagged "insertClientId". The web-success handler matches that tag, closes the page,
 * then either fires RefreshEventArgs with a success tip or shows the server's message. The model's
 * ConfirmBind and SweepQRCode forward to the page.
 */
using UnityGameFramework.Runtime;
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using GameFramework;

namespace StarForce
{
    public class BindPageModel : UGuiFormModel<BindPage, BindPageModel>
    {
        private readonly Property<string> _privateIEMECodeProperty = new Property<string>();
        private string order_id;  //订单号
        private string merchant_code;//商户

        public Property<string> IEMECodeProperty
        {
            get
            {
                return _privateIEMECodeProperty;
            }
        }
        public string IEMECode
        {
            get
            {
                return _privateIEMECodeProperty.GetValue();
            }
            set
            {
                _privateIEMECodeProperty.SetValue(value);
            }
        }

        public string OrderId
        {
            get
            {
                return order_id;
            }
            set
            {
                order_id = value;
            }
        }

        public string MerchantCode
        {
            get
            {
                return merchant_code;
            }
            set
            {
                merchant_code = value;
            }
        }

        public void ConfirmBind()
        {
            Page.ConfirmBind();
        }
        public void SweepQRCode()
        {
            Page.SweepQRCode();
        }
    }

    public class BindPage : UGuiFormPage<BindPage, BindPageModel>
    {
        private BindItemData bindData;
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // Emptied on each open so ConfirmBind posts nothing until a scan passes the checks.
            Model.IEMECode = string.Empty;
            // userData must be a BindItemData; any other object makes the cast throw, and null
            // fails on the next line.
            bindData = (BindItemData)userData;
            Model.MerchantCode = bindData.merchant_code;
            Model.OrderId = bindData.order_id;
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Subscribe(SweepQrCodeEvent.EventId, SweepQrCodeListener);
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            JObject response = WebUtility.GetResponseJson(ne.GetWebResponseBytes());
            // The tag is the second argument given to WebUtility.Post in insertClientId; responses
            // to other requests are ignored here.
            if (ne.UserData.ToString() == "insertClientId")
            {
                // Closes the page whether the server reported success or not; the tip that follows
                // tells which.
                Model.OnTapClose();
                if ((int)response["code"] == Constant.request_success)
                {
                    // Listeners of RefreshEventArgs learn that a binding was stored; the args come
                    // from ReferencePool rather than being constructed.
                    GameEntry.Event.Fire(this, ReferencePool.Acquire<RefreshEventArgs>());
                    GameEntry.UI.OpenTipPage("绑定成功", TipType.Success);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(response["message"].ToString(), TipType.Failure);
                }
            }
        }

        /// <summary>
        /// 绑定设备
        /// </summary>
        private void insertClientId()
        {
            Dictionary<string, object> bindDic = new Dictionary<string, object>();
            bindDic.Add("merchant_code", Model.MerchantCode);
            bindDic.Add("order_id", Model.OrderId);
            bindDic.Add("client_id", Model.IEMECode);
            WebUtility.Post(bindDic, "insertClientId", false);
        }

        private void SweepQrCodeListener(object sender,GameEventArgs e)
        {
            SweepQrCodeEvent ne = (SweepQrCodeEvent)e;
            GameEntry.SweepQrCodeComponent.m_Result = string.Empty;
            // Example: "123456789012345|X" is 17 long with '|' at index 15, so IEMECode becomes
            // "123456789012345". A 12-character result fails here. Both failures leave IEMECode
            // unchanged.
            if (ne.Result.Length < 16)
            {
                GameEntry.UI.OpenTipPage("请选择正确的二维码", TipType.Warning);
                return;
            }
            // The length test above guarantees that index 15 exists for this Substring.
            if (ne.Result.Substring(15, 1) != "|")
            {
                GameEntry.UI.OpenTipPage("请选择正确的二维码", TipType.Warning);
                return;
            }
            Model.IEMECode = ne.Result.Substring(0, 15);
        }

        public void ConfirmBind()
        {
            // A null or empty code makes the button do nothing, with no tip.
            if (!string.IsNullOrEmpty(Model.IEMECode))
            {
                insertClientId();
            }
        }

        /// <summary>
        /// The scanner opens only when CheckQRPermission returns true.
        /// </summary>
        public void SweepQRCode()
        {
            if (GameEntry.SweepQrCodeComponent.CheckQRPermission())
            {
                GameEntry.UI.OpenQRCode();
            }
        }
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Unsubscribe(SweepQrCodeEvent.EventId, SweepQrCodeListener);
        }
    }

}
