/*
 * Shows the merchant's payment codes and binds a scanned QR code to one of them. Opening the page
 * posts findMerchantPayCodeList, and OnWebRequestSuccess turns the reply into CodeItem rows.
 * Clicking a row stores its merchant_code and opens the QR scanner. The scan result arrives as a
 * SweepQrCodeEvent and is followed by a confirmation dialog; Sure then posts bindMerchantPayCode,
 * and on success the list is requested again. m_merchant_code and m_Code carry the choice across
 * these steps, and both event subscriptions last only from OnOpen to OnClose.
 */
using GameFramework;
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class PaymentCodePage : UGuiFormPage<PaymentCodePage, PaymentCodePageModel>
    {
        /// <summary>
        /// GetMoneyUrl sets this from the clicked row and Sure sends it; it is cleared on open and
        /// on Cancel.
        /// </summary>
        string m_merchant_code;
        string m_Code;
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            GetPaymentCodeMsg();
            m_merchant_code = string.Empty;
            m_Code = string.Empty;
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Subscribe(SweepQrCodeEvent.EventId, SweepQrCodeListener);

        }

        private void SweepQrCodeListener(object sender, GameEventArgs e)
        {
            SweepQrCodeEvent args = (SweepQrCodeEvent)e;
            GameEntry.SweepQrCodeComponent.m_Result = string.Empty;
            GameEntry.UI.OpenDialog(ReferencePool.Acquire<DialogParams>().Fill("提示", "确认绑定该收款码?", "取消", Cancel, "确认", Sure, null));
            m_Code = args.Result;
        }

        private void Sure()
        {
            // Keeps the text after the first '=': a scan of "a?x=123" yields "123". With no '=',
            // IndexOf returns -1, so Substring(0) sends the whole result.
            string code = m_Code.Substring(m_Code.IndexOf("=") + 1);
            bindMerchantPayCode(m_merchant_code, code);
        }

        private void Cancel()
        {
            m_Code = string.Empty;
            m_merchant_code = string.Empty;
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            // Empties the rows so a reopened page does not start with entries from the previous
            // list.
            Model.CodeItemList.Clear();
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Unsubscribe(SweepQrCodeEvent.EventId, SweepQrCodeListener);
        }
        private void GetPaymentCodeMsg()
        {
            WebUtility.Post(null, "findMerchantPayCodeList", false);
        }
        void OnWebRequestSuccess(object sender, GameEventArgs e)
        {

            var ne = (WebRequestSuccessEventArgs)e;
            // Every web success event reaches this handler, so the request name passed as UserData
            // to WebUtility.Post decides which reply is parsed; replies with other names fall
            // through untouched.
            if (ne.UserData.ToString() == "findMerchantPayCodeList")
            {
                JObject jo = WebUtility.GetResponseJson(ne.GetWebResponseBytes());
                if ((int)jo["code"] == Constant.request_success)
                {
                    // An empty data array only sets NoActive; rows already in CodeItemList are
                    // left as they are.
                    if (jo["data"].Count() == 0)
                    {
                        Model.NoActive = true;
                    }
                    else
                    {

                        Model.NoActive = false;
                        for (int i = 0; i < jo["data"].Count(); i++)
                        {
                            CodeItem item = Model.CodeItemList.GetOrAddItem(i);
                            item.ShopName = GameFramework.Utility.Text.Format("{0}", jo["data"][i]["full_name"]);
                            item.BindActive = (bool)jo["data"][i]["isBind"];
                            item.merchant_code = jo["data"][i]["merchant_code"].ToString();
                            // Removing the handler before adding it keeps exactly one handler per
                            // row when the same item is filled again on a refresh.
                            item.OnItemClick -= GetMoneyUrl;
                            item.OnItemClick += GetMoneyUrl;
                        }
                    }
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jo["message"].ToString(), TipType.Failure);
                }
            }
            if (ne.UserData.ToString() == "bindMerchantPayCode")
            {
                JObject jo = WebUtility.GetResponseJson(ne.GetWebResponseBytes());
                if ((int)jo["code"] == Constant.request_success)
                {
                    GameEntry.UI.OpenTipPage("添加成功", TipType.Success);
                    // Requests the list again so the rows' bound state reflects the new binding.
                    GetPaymentCodeMsg();
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jo["message"].ToString(), TipType.Failure);
                }
            }

        }
        void bindMerchantPayCode(string merchant_code, string code)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("merchant_code", merchant_code);
            args.Add("code", code);
            WebUtility.Post(args, "bindMerchantPayCode", false);
        }
        void GetMoneyUrl(ItemContext obj)
        {
            CodeItem item = (CodeItem)obj;
            m_merchant_code = item.merchant_code;
            // The scanner opens only when the permission check passes; otherwise merchant_code is
            // stored and nothing else happens here.
            if (GameEntry.SweepQrCodeComponent.CheckQRPermission())
            {
                GameEntry.UI.OpenQRCode();
            }
        }
    }
}
