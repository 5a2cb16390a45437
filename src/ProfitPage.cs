/*
 * Shows commission balances for one merchant and opens related forms. OnOpen takes a merchant code
 * and a type from a SplitIncome passed as user data, then requests either the balance or the
 * singleBalance figures. The reply handler, matched by tag, converts each integer amount with
 * Money into a display string for the model. The three navigation methods pass the same merchant
 * code to the form they open.
 */
using GameFramework;
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// 佣金
    /// </summary>
    public class ProfitPage : UGuiFormPage<ProfitPage, ProfitPageModel>
    {
        /// <summary>
        /// 商户编号
        /// </summary>
        private string merchant_code;

        /// <summary>
        /// 初始化时触发。
        /// </summary>
        /// <param name="userData">用户自定义数据。</param>
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }

        /// <summary>
        /// 打开时触发。
        /// </summary>
        /// <param name="userData">用户自定义数据。</param>
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            // Without user data, merchant_code and Model.Type keep whatever values they already
            // held.
            if (userData != null)
            {
                SplitIncome splitIncome = (SplitIncome)userData;

                merchant_code = splitIncome.merchant_code;
                Model.Type = splitIncome.type;
            }

            // Type 1 asks for balance and type 2 for singleBalance. Any other value sends no
            // request and leaves the amounts unchanged.
            if (Model.Type == 1)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();

                dict.Add("merchant_code", merchant_code);

                WebUtility.Post(dict, "balance", false);
            }
            if (Model.Type == 2)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();

                dict.Add("merchant_code", merchant_code);

                WebUtility.Post(dict, "singleBalance", false);
            }

            // This pairs with the Unsubscribe in OnClose, so replies are handled only while the
            // page is open.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        /// <summary>
        /// 关闭时触发。
        /// </summary>
        /// <param name="isShutdown">是否是关闭界面管理器时触发。</param>
        /// <param name="userData">用户自定义数据。</param>
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);

            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        /// <summary>
        /// Web请求成功事件。
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">事件参数。</param>
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            if (ne.UserData.ToString() == "balance")
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));

                if ((int)jsonData["code"] == Constant.request_success)
                {
                    // All five amounts are set from the balance reply, and a reply with a failing
                    // code changes nothing.
                    Model.un_available_amount = Money(jsonData["data"]["un_available_amount"].ToString());
                    Model.task_amount = Money(jsonData["data"]["task_amount"].ToString());
                    Model.in_transit_amount =  Money(jsonData["data"]["in_transit_amount"].ToString());
                    Model.available_amount = Money(jsonData["data"]["available_amount"].ToString());
                    Model.current_bal = Money(jsonData["data"]["current_bal"].ToString());
                }
            }

            if (ne.UserData.ToString() == "singleBalance")
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));

                if ((int)jsonData["code"] == Constant.request_success)
                {
                    // The singleBalance reply sets four amounts; task_amount is not part of it and
                    // keeps its previous text.
                    Model.un_available_amount = Money(jsonData["data"]["un_available_amount"].ToString());
                    Model.in_transit_amount = Money(jsonData["data"]["in_transit_amount"].ToString());
                    Model.available_amount = Money(jsonData["data"]["available_amount"].ToString());
                    Model.current_bal = Money(jsonData["data"]["current_bal"].ToString());
                }
            }
        }

        /// <summary>
        /// 金额转换
        /// </summary>
        /// <param name="old">旧值</param>
        /// <returns>新值</returns>
        public string Money(string old)
        {
            // The amount arrives as an integer count of hundredths. Zero becomes "0" with no
            // decimals, and any other value is divided by 100 as a decimal and shown with two
            // places. For example, "12345" gives "123.45", "5" gives "0.05" and "-150" gives
            // "-1.50".
            int x = int.Parse(old);
            if (x == 0)
            {
                return x.ToString();
            }
            else
            {
                return (x / 100m).ToString("f2");
            }
        }

        /// <summary>
        /// 拆账提现
        /// </summary>
        public void CashOut()
        {
            // Each navigation method passes merchant_code as the opened form's user data.
            GameEntry.UI.OpenUIForm(UIFormId.SplitIncomePage, merchant_code);
        }

        /// <summary>
        /// 查看任务
        /// </summary>
        public void Task()
        {
            GameEntry.UI.OpenUIForm(UIFormId.CommissionActivitiesPage, merchant_code);
        }

        /// <summary>
        /// 提现订单
        /// </summary>
        public void CashOutOrder()
        {
            GameEntry.UI.OpenUIForm(UIFormId.CashOutOrderPage, merchant_code);
        }
    }
}
