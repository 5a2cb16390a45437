/*
 * Shows a merchant's current quota and daily quota and lets the merchant ask for a quota increase.
 * Opening the form posts selectPromoteQuota. The reply fills quota, day_quota and can_promote_uota
 * as display text and a flag. OnSend posts promoteQuota with the shown values and turns the flag
 * off at once.
 */
using GameFramework;
using GameFramework.Event;
using static GameFramework.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class UpgradeLimitPageModel : UGuiFormModel<UpgradeLimitPage, UpgradeLimitPageModel>
    {
        public Property<string> quotaProperty { get; } = new Property<string>();

        public string quota
        {
            get { return quotaProperty.GetValue(); }
            set { quotaProperty.SetValue(value); }
        }
        public Property<string> day_quotaProperty { get; } = new Property<string>();

        public string day_quota
        {
            get { return day_quotaProperty.GetValue(); }
            set { day_quotaProperty.SetValue(value); }
        }
        public Property<bool> can_promote_uotaProperty { get; } = new Property<bool>();

        public bool can_promote_uota
        {
            get { return can_promote_uotaProperty.GetValue(); }
            set { can_promote_uotaProperty.SetValue(value); }
        }

        public void OnSend()
        {
            Page.OnSend();
        }
    }

    public class UpgradeLimitPage : UGuiFormPage<UpgradeLimitPage, UpgradeLimitPageModel>
    {
        /// <summary>
        /// Read from the open call's user data and sent with both requests.
        /// </summary>
        private string merchant_code;

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // The as-cast gives null for non-string user data, so a request can go out with a null
            // merchant code.
            if (userData != null)
                merchant_code = userData as string;
            var ds = new Dictionary<string, object>();
            ds.Add("merchant_code", merchant_code);
            // The request is posted before the handler is subscribed, and the reply is matched by
            // the selectPromoteQuota tag.
            WebUtility.Post(ds, "selectPromoteQuota");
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
            if (ne.UserData.ToString() == "selectPromoteQuota")
            {
                var recData =
                    (JObject)JsonConvert.DeserializeObject(Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)recData["code"] == Constant.request_success)
                {
                    // Both quotas arrive as integer cents and are converted by Money for display.
                    Model.quota = Money(recData["data"]["quota"].ToString());
                    Model.day_quota = Money(recData["data"]["day_quota"].ToString());
                    Model.can_promote_uota = (bool)recData["data"]["can_promote_uota"];
                }
            }
            if (ne.UserData.ToString() == "promoteQuota")
            {
                var recData =
                    (JObject)JsonConvert.DeserializeObject(Converter.GetString(ne.GetWebResponseBytes()));
                int state = (int)recData["code"];
            }
        }

        /// <summary>
        /// Turns an integer cent string into display text. Zero stays "0" with no decimals; for
        /// example, "150000" becomes "1500.00". A non-integer string makes int.Parse throw.
        /// </summary>
        private string Money(string old)
        {
            int Amount = int.Parse(old);
            if (Amount == 0)
                return Amount.ToString();
            else
                return (Amount / 100f).ToString("f2");

        }
        public void OnSend()
        {
            var ds = new Dictionary<string, object>();
            ds.Add("merchant_code", merchant_code);
            // The values sent are the formatted display strings, such as "1500.00", not the cent
            // values that were received.
            ds.Add("expect_quota", Model.quota);
            ds.Add("expect_day_quota", Model.day_quota);
            WebUtility.Post(ds, "promoteQuota");
            // Clears the flag as soon as the request is sent, without waiting for the reply.
            Model.can_promote_uota = false;
        }
    }
}
