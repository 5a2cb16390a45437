/*
 * Drives a page that either lists an account's recharge or withdrawal records or lets the user
 * withdraw from an account or merchant balance, depending on which message struct it is opened
 * with. OnOpen reads the message, sets Model.Type and the title, stores account_no or
 * merchant_code and posts the first request. OnWebRequestSuccess then routes each server reply by
 * the request name held in its UserData. GetWithdraw, called through the model, posts to the
 * account or merchant endpoint according to which of the two stored fields OnOpen left non-empty.
 * Amounts travel in cents and are divided by 100 for display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Scripting;
using UnityGameFramework.Runtime;
using GameFramework.Event;
using DG.Tweening;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GameFramework;

namespace StarForce
{
    /// <summary>
    /// Opening data for the withdrawal mode. OnOpen treats an empty MerchantCode as an account
    /// withdrawal that shows Balance directly, and a non-empty one as a merchant withdrawal whose
    /// balance is fetched from the server.
    /// </summary>
    public struct WithdrawalMessage
    {
        private string account_no;
        private string merchant_code;
        private float balance;

        public string AccountNo { get => account_no; set => account_no = value; }
        public string MerchantCode { get => merchant_code; set => merchant_code = value; }
        public float Balance { get => balance; set => balance = value; }

        /// <summary>
        /// Sets MerchantCode to empty, which is what sends OnOpen down the account branch.
        /// </summary>
        public WithdrawalMessage(string accountNo, float balance)
        {
            this.account_no = accountNo;
            this.merchant_code = string.Empty;
            this.balance = balance;
        }

        /// <summary>
        /// Balance stays 0 here; the page fetches the merchant balance from the server instead.
        /// </summary>
        public WithdrawalMessage(string merchant_code)
        {
            this.account_no = string.Empty;
            this.merchant_code = merchant_code;
            this.balance = 0;
        }
    }
    /// <summary>
    /// Opening data for the record-list mode. Type 1 asks for recharge records and Type 2 for
    /// withdrawal records, while any other value posts no request. AccountNo and MerchantTypes are
    /// both sent as request fields.
    /// </summary>
    public struct AccountNoMessage
    {
        private int type;
        private string account_no;
        private int merchant_types;

        public AccountNoMessage(int type, string accountNo, int merchantTypes)
        {
            this.type = type;
            this.account_no = accountNo;
            this.merchant_types = merchantTypes;
        }

        public int Type { get => type; set => type = value; }
        public string AccountNo { get => account_no; set => account_no = value; }
        public int MerchantTypes { get => merchant_types; set => merchant_types = value; }
    }
    public class AccountNoPage : UGuiFormPage<AccountNoPage, AccountNoPageModel>
    {
        /// <summary>
        /// These two fields hold the target of the current withdrawal between OnOpen and
        /// GetWithdraw: a non-empty merchant_code means a merchant withdrawal, otherwise account_no
        /// is used.
        /// </summary>
        private string merchant_code;
        private string account_no;
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            if (userData != null)
            {
                if (userData is AccountNoMessage message)
                {
                    Model.CashOutRecordItem.Clear();
                    Model.CollectionItem.Clear();
                    // Type 1 marks the record-list mode; the withdrawal branch sets 2.
                    Model.Type = 1;
                    Dictionary<string, object> dic = new Dictionary<string, object>();

                    dic.Add("account_no", message.AccountNo);
                    dic.Add("merchant_types", message.MerchantTypes);
                    switch (message.Type)
                    {
                        // Only this case opens the loading overlay, and only the recharge handler
                        // in OnWebRequestSuccess closes it.
                        case 1:
                            {
                                Model.Text = "充值记录";
                                GameEntry.UI.OpenLoading();
                                WebUtility.Post(dic, "selectAccountNoRechargeListInfo");
                                break;
                            }
                        case 2:
                            {
                                Model.Text = "提现记录";
                                WebUtility.Post(dic, "selectAccountNoWithdrawListInfo");
                                break;
                            }
                    }
                }
                if (userData is WithdrawalMessage userMessage)
                {
                    Model.Type = 2;

                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    // The withdrawal mode always starts with an empty amount field.
                    Model.InputAmount = string.Empty;
                    Model.InputAmountProperty.OnValueChange += OnInput;
                    if (string.IsNullOrEmpty(userMessage.MerchantCode))
                    {
                        Model.Text = "账户提现";
                        // The account balance comes from the message, so no request is made; 12.5f
                        // is shown as "12.50".
                        Model.availableAmount = userMessage.Balance.ToString("f2");
                        account_no = userMessage.AccountNo;
                        merchant_code = string.Empty;
                    }
                    else
                    {
                        Model.Text = "商户提现";
                        dic.Add("merchant_code", userMessage.MerchantCode);
                        merchant_code = userMessage.MerchantCode;
                        // availableAmount keeps its previous text until the "balance" reply sets
                        // it.
                        WebUtility.Post(dic, "balance");
                        account_no = string.Empty;
                    }
                }
            }
            Model.CashOutRecordItem.Clear();
            Model.CollectionItem.Clear();
            // The handler reacts only to the request names it checks and ignores every other
            // reply.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);

        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            // Pairs with the handler that each withdrawal open adds.
            Model.InputAmountProperty.OnValueChange -= OnInput;

        }
        private void OnInput()
        {

        }

        /// <summary>
        /// Each block parses the response body as JSON and acts only when "code" equals
        /// Constant.request_success, except where noted. Blocks are checked independently, one per
        /// request name.
        /// </summary>
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            if (ne.UserData.ToString() == "selectAccountNoRechargeListInfo")
            {
                JObject json = (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ne.GetWebResponseBytes()));
                GameEntry.UI.CloseLoading();
                if ((int)json["code"] == Constant.request_success)
                {
                    // IsHasNall is true when "data" is an empty array, and then no rows are
                    // written.
                    Model.IsHasNall = !json["data"].Any();
                    if (!Model.IsHasNall)
                    {
                        for (int i = 0; i < json["data"].Count(); i++)
                        {
                            var item = Model.CashOutRecordItem.GetOrAddItem(i);
                            item.Name = GameFramework.Utility.Text.Format("充值成功");
                            // Amounts arrive in cents: 1250 is shown as "￥12.50".
                            item.Money = GameFramework.Utility.Text.Format("￥{0:f2}", (float)json["data"][i]["amount"] / 100);
                            item.Time = json["data"][i]["createdAt"].ToString();
                            item.OutTradeNo = json["data"][i]["outTradeNo"].ToString();
                        }
                    }
                }
                else if ((int)json["code"] == 400)
                {
                    // Only code 400 shows the server message; any other failure code is ignored
                    // here.
                    GameEntry.UI.OpenTipPage(json["message"].ToString(), TipType.Failure);
                }
            }

            if (ne.UserData.ToString() == "selectAccountNoWithdrawListInfo")
            {
                JObject json = (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)json["code"] == Constant.request_success)
                {
                    Model.IsHasNall = !json["data"].Any();
                    if (!Model.IsHasNall)
                    {
                        // The list is cleared and rebuilt on each reply, walking "data" from last
                        // to first, so the server's last entry is added first.
                        Model.CollectionItem.Clear();
                        for (int i = json["data"].Count() - 1; i >= 0; i--)
                        {
                            var item = new CollectionItem();
                            item.NowState = "提现成功";
                            item.ColorSize = 0;
                            var d = DateUtility.StampToLocalDateTime(json["data"][i]["createdAt"].ToString());
                            item.Time = GameFramework.Utility.Text.Format("{0} {1}", d.ToString("yyyy-M-d"), d.ToString("HH:mm:ss tt"));
                            string payAccount = json["data"][i]["outTradeNo"].ToString();
                            item.accountName = json["data"][i]["accountName"].ToString();
                            // Only the last six characters of the trade number are kept, so one
                            // ending in 123456 shows as ***123456.
                            item.PayAccount = "***" + payAccount.Substring(payAccount.Length - 6);
                            // Parsed from text, then divided by 100 like the recharge amounts.
                            float amount = float.Parse(json["data"][i]["amount"].ToString());
                            item.Money = GameFramework.Utility.Text.Format("￥{0:f2}", amount / 100);
                            Model.CollectionItem.Add(item);
                        }
                    }
                }
            }
            if (ne.UserData.ToString() == "balance")
            {
                JObject json = (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)json["code"] == Constant.request_success)
                {

                    // available_amount is in cents; 98765 becomes "987.65".
                    Model.availableAmount = ((float)json["data"]["available_amount"] / 100).ToString("f2");
                }
            }
            if (ne.UserData.ToString() == "merchantWithdraw")
            {
                JObject json = (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)json["code"] == Constant.request_success)
                {
                    GameEntry.UI.OpenTipPage("提现成功", TipType.Success);
                    // After a merchant withdrawal the balance is requested again, so the shown
                    // amount comes from the server rather than from local arithmetic.
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("merchant_code", merchant_code);
                    WebUtility.Post(dic, "balance");
                }
                else
                {
                    // A failed withdrawal clears the input field.
                    Model.InputAmount = null;
                    GameEntry.UI.OpenTipPage(json["message"].ToString(), TipType.Failure);
                }
            }
            if (ne.UserData.ToString() == "accountNoWithdraw")
            {
                JObject json = (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)json["code"] == Constant.request_success)
                {
                    GameEntry.UI.OpenTipPage("提现成功", TipType.Success);
                    // For an account the shown balance is reduced locally, and this must happen
                    // before InputAmount is cleared: "100.00" minus "30" gives "70.00".
                    Model.availableAmount = (double.Parse(Model.availableAmount) - double.Parse(Model.InputAmount)).ToString("f2");
                    Model.InputAmount = null;
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("account_no", account_no);
                    WebUtility.Post(dic, "zBankAccountInfo");
                }
                else
                {
                    Model.InputAmount = null;

                    GameEntry.UI.OpenTipPage(json["message"].ToString(), TipType.Failure);
                }
            }

        }
        /// <summary>
        /// Validates InputAmount and posts a withdrawal; reached through
        /// AccountNoPageModel.GetWithdraw. Invalid input shows a tip and returns before any request
        /// is made.
        /// </summary>
        public void GetWithdraw()
        {
            if (string.IsNullOrEmpty(Model.InputAmount))
            {
                GameEntry.UI.OpenTipPage("请输入金额", TipType.Failure);
                return;
            }
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // Only whole yuan are accepted, and they are converted to cents: "12" is sent as 1200.
            // Input such as "12.5", zero, a negative amount or one whose cents overflow an int
            // clears the field.
            if (int.TryParse(Model.InputAmount, out int result) && result > 0 && result <= int.MaxValue / 100)
            {
                result *= 100;
                dic.Add("amount", result);
            }
            else
            {
                GameEntry.UI.OpenTipPage("请输入正确金额", TipType.Failure);
                Model.InputAmount = null;
                return;
            }
            // The endpoint follows the target that OnOpen stored: an empty merchant_code means the
            // account endpoint.
            if (string.IsNullOrEmpty(merchant_code))
            {
                dic.Add("account_no", account_no);
                WebUtility.Post(dic, "accountNoWithdraw");
            }
            else
            {
                dic.Add("merchant_code", merchant_code);
                WebUtility.Post(dic, "merchantWithdraw");
            }
        }
    }
}
