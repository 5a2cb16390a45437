/*
 * Fetches a withdrawable balance and submits a withdrawal for the date passed in as userData.
 * OnOpen clears the input, keeps the date in m_Date, subscribes to web-request successes and posts
 * a "userBalance" request. A single handler tells replies apart by the request tag in UserData. A
 * balance reply updates the displayed amount. A withdrawal reply fires a refresh event, shows the
 * outcome and closes the page. The subscription lasts from OnOpen to OnClose.
 */
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using GameFramework;

namespace StarForce
{
   public class ExtensionCashOutPage : UGuiFormPage<ExtensionCashOutPage, ExtensionCashOutPageModel>
    {
        /// <summary>
        /// Date stamp from userData. The withdrawal request sends it as-is, and the balance request
        /// appends "000".
        /// </summary>
        string m_Date;

        /// <summary>
        /// Layout root that is rebuilt after the balance text changes, so its size fitter matches
        /// the new text length.
        /// </summary>
        [SerializeField]
        private RectTransform m_SizeFilter = default;
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            Model.InputAmount = string.Empty;
            m_Date = userData.ToString();
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GetAccountInfo(userData.ToString());
            Model.availableAmount = "0";
        }

        private void GetAccountInfo(string date)
        {
            var param = new Dictionary<string, object>();
            // Appending "000" turns a ten-digit seconds stamp into a thirteen-digit string, the
            // same suffix ExtensionPage adds for its "promote" request.
            param.Add("date", date+"000");
            WebUtility.Post(param, "userBalance");
        }

        public void GetWithdraw()
        {
            var param = new Dictionary<string, object>();
            // The request carries only the stored date, without the "000" suffix the balance
            // request adds.
            param.Add("date", m_Date);
            WebUtility.Post(param, "userWithdraw");
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            var ne = (WebRequestSuccessEventArgs)e;
            // The cast to JObject throws if the reply's top level is not a JSON object.
            JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
            if (ne.UserData.ToString() == "userBalance")
            {
                if ((int)jsonData["code"] == Constant.request_success)
                {
                    // The server amount is divided by 100, so 12345 becomes "123.45".
                    Model.availableAmount = Utility.Text.Format("{0}", (float)jsonData["data"]["available_amount"] / 100f);  
                    // The rebuild runs in the same frame, so the fitter resizes before the next
                    // draw rather than lagging one layout pass.
                    LayoutRebuilder.ForceRebuildLayoutImmediate(m_SizeFilter);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonData["message"].ToString(), TipType.Failure);
                }
            }
            if (ne.UserData.ToString() == "userWithdraw")
            {
                if ((int)jsonData["code"] == Constant.request_success)
                {
                    // The refresh fires for every success code, before the state is checked, so
                    // listeners refresh even when the withdrawal itself failed.
                    GameEntry.Event.Fire(this, ReferencePool.Acquire<RefreshEventArgs>());
                    if ((int)jsonData["data"]["state"] == 1)
                    {
                        GameEntry.UI.OpenTipPage("提现成功", TipType.Success);
                    }
                    else
                    {
                        GameEntry.UI.OpenTipPage("提现失败", TipType.Failure);
                    }
                    // The page closes only when the code is a success; on an error code it stays
                    // open behind the tip.
                    Close();
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonData["message"].ToString(), TipType.Failure);
                }
            }
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            // Removing the handler here matches the subscribe in OnOpen, so a closed page no
            // longer reacts to "userBalance" or "userWithdraw" replies.
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }
    }
}
