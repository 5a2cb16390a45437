/*
 * Shows the user's merchants and settlement accounts as two lists, and sends a tapped entry to the
 * page that matches its state. Opening the page posts findMerchantSigninList, and Management and
 * Settlement switch Model.Type between 0 and 1 and post the matching list request.
 * OnWebRequestSuccess tells replies apart only by the request tag in UserData. It fills the
 * model's collections with items whose click goes to OpenMerchant or OpenSettlement, and after a
 * successful sign-in or openCompanyAgain reply it reloads the merchant list or switches to the
 * settlement list. The serial id of an opened MerchantHomePage is kept so that OnClose can close
 * it together with this page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityGameFramework.Runtime;
using System.Linq;
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StarForce
{
    public class MerchantPage : UGuiFormPage<MerchantPage, MerchantPageModel>
    {
        /// <summary>
        /// Help text for the merchant list, with its sections separated by tab characters.
        /// </summary>
        public const string MerchantTxt = "欢迎使用收单吧！\t收单吧是一款可以快速帮商户开通和管理聚合二维码收款工具！只需操作以下几步即可开通！\t1、开通结算账户（通过二维码收款的资金会结算到该账户）\t2、开通商户入网（根据您的商户类型选择对应的开通方式）\t3、张贴您的收款码（当商户被激活，才可使用收款码）";
        /// <summary>
        /// Help text for settlement accounts, laid out the same way with tab separators.
        /// </summary>
        public const string SettlementTxt = "结算账户说明\t1、平台在商户开通结算账户时，系统会开通众邦银行二类户用于当日结算！\t2、绑定开通众邦银行二类户的账户，默认为次日结算账户！\t3、小微商户不支持当日结算！\t4、一个身份证下只可开通一个结算账户！";

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);

        }

        /// <summary>
        /// Serial id returned when MerchantHomePage was opened from a state-2 merchant. It is null
        /// until then, and only the latest opening is remembered.
        /// </summary>
        private int? m_MerchantHomeId;

        /// <summary>
        /// Handles a tap on a settlement row by its state code. State 3 opens the account
        /// activation page, but only for merchant type 2. State 4 opens the account details with
        /// the account number and merchant type. State 6 opens the review page with the license
        /// number. Any other state, or state 3 with another merchant type, does nothing.
        /// </summary>
        private void OpenSettlement(ItemContext obj)
        {
            var item = obj as SettlementItem;
            switch (item.Type)
            {
                case 3:
                    if (item.MerchantType == 2)
                    {
                        // The untruncated Fullname is passed, because Name may have been shortened
                        // for the list.
                        var activeAccountMessage = new ActiveAccountMessage
                        {
                            Name = item.Fullname,
                            out_trade_no = item.OutTradeNo,

                        };
                        GameEntry.UI.OpenUIForm(UIFormId.ActiveAccountPage, activeAccountMessage);
                    }
                    break;
                case 4:
                    var settleMessage = new SettleMessage
                    {
                        account_no = item.Account,
                        merchant_types = item.MerchantType
                    };
                    GameEntry.UI.OpenUIForm(UIFormId.SettlementAccountMsgPage, settleMessage);
                    break;
                case 6:
                    // Unlike OpenMerchant, this passes the bare license number string rather than
                    // a RecordExamineMessage.
                    GameEntry.UI.OpenUIForm(UIFormId.RecordExaminePage, item.LicenseNo);
                    break;
            }
        }

        /// <summary>
        /// Handles a tap on a merchant row by its state. States 0 and 1 open the review page, state
        /// 2 opens the merchant home page, and any other state is ignored.
        /// </summary>
        private void OpenMerchant(ItemContext obj)
        {
            var item = obj as MerchantItem;

            switch (item.Type)
            {
                case 0:
                    // State 0 also passes the server message, the order number and the merchant
                    // types. State 1 below sends only the state and the converted creation time.
                    GameEntry.UI.OpenUIForm(UIFormId.RecordExaminePage, new RecordExamineMessage
                    {
                        Type = item.Type,
                        DateTime = DateUtility.StampToLocalDateTime(item.CreateTime),
                        out_trade_no = item.OutTradeNo,
                        Msg = item.Msg,
                        merchant_types = item.MerchantTypes,
                    });
                    break;
                case 1:
                    GameEntry.UI.OpenUIForm(UIFormId.RecordExaminePage, new RecordExamineMessage { Type = item.Type, DateTime = DateUtility.StampToLocalDateTime(item.CreateTime) });
                    break;
                case 2:
                    // Keeps the returned serial id so that OnClose can close the home page
                    // together with this one.
                    m_MerchantHomeId = GameEntry.UI.OpenUIForm(UIFormId.MerchantHomePage, new MerchantMessage(item.Name, item.MerchantCode));
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Each opening reloads the merchant list and subscribes to request replies; OnClose
        /// removes the subscription.
        /// </summary>
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            GetMerchantPage();
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }

        /// <summary>
        /// Closes the merchant home page opened from this one and stops listening for replies. The
        /// HasUIForm check skips a home page the user has already closed.
        /// </summary>
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            if (m_MerchantHomeId.HasValue && GameEntry.UI.HasUIForm(m_MerchantHomeId.Value))
            {
                GameEntry.UI.CloseUIForm(m_MerchantHomeId.Value);
            }
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        /// <summary>
        /// Receives every successful web request event while subscribed, so each block first
        /// matches its own request tag and ignores the rest.
        /// </summary>
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            var args = e as WebRequestSuccessEventArgs;
            if (args.UserData.ToString() == "findMerchantSigninList")
            {
                // Loading is closed before the code is checked, so the overlay goes away even when
                // the server reports failure.
                GameEntry.UI.CloseLoading(this);
                var json = GameFramework.Utility.Converter.GetString(args.GetWebResponseBytes());
                var jresult = (JObject)JsonConvert.DeserializeObject(json);
                if ((int)jresult["code"] == Constant.request_success)
                {
                    // An empty data array only sets MerchantEmpty. The item list is cleared and
                    // rebuilt only when data has entries.
                    if (!jresult["data"].Any())
                    {
                        Model.MerchantEmpty = true;
                    }
                    else
                    {
                        Model.MerchantEmpty = false;
                        Model.MerchantItem.Clear();
                        for (int i = 0; i < jresult["data"].Count(); i++)
                        {
                            // Each row's state number becomes Type, which OpenMerchant switches
                            // on. IsCommit is true for any non-zero is_commit value.
                            var item = new MerchantItem
                            {
                                Name = jresult["data"][i]["full_name"].ToString(),
                                MerchantCode = jresult["data"][i]["merchant_code"].ToString(),
                                Type = (int)jresult["data"][i]["state"],
                                CreateTime = jresult["data"][i]["createTime"].ToString(),
                                OutTradeNo = jresult["data"][i]["out_trade_no"].ToString(),
                                Msg = jresult["data"][i]["msg"].ToString(),
                                IsCommit = (int)jresult["data"][i]["is_commit"] != 0,
                                MerchantTypes = jresult["data"][i]["merchant_types"].ToString(),
                            };
                            item.OnItemClick += OpenMerchant;
                            Model.MerchantItem.Add(item);
                        }
                    }
                }
            }
            if (args.UserData.ToString() == "selectMyOpenList")
            {
                GameEntry.UI.CloseLoading(this);
                string json = GameFramework.Utility.Converter.GetString(args.GetWebResponseBytes());
                var jresult = (JObject)JsonConvert.DeserializeObject(json);
                if ((int)jresult["code"] == Constant.request_success)
                {
                    if (!jresult["data"].Any())
                    {
                        Model.SettlementEmpty = true;
                    }
                    else
                    {
                        Model.SettlementEmpty = false;
                        Model.SettlementItem.Clear();
                        for (int i = 0; i < jresult["data"].Count(); i++)
                        {
                            // merchant_types goes through int.Parse on its string form, so it can
                            // arrive either as a JSON number or as a numeric string.
                            var item = new SettlementItem
                            {
                                Name = jresult["data"][i]["name"].ToString(),
                                Account = jresult["data"][i]["account_no"].ToString(),
                                MerchantType = int.Parse(jresult["data"][i]["merchant_types"].ToString()),
                                Type = (int)jresult["data"][i]["state"],
                            };
                            // Fullname keeps the whole name for pages opened later, while Name is
                            // shortened for display. For example, a 10-character name becomes its
                            // first 8 characters plus "...", and a name of 8 characters or fewer
                            // is left as it is.
                            item.Fullname = item.Name;
                            if (item.Name.Length > 8)
                            {
                                item.Name = item.Name.Substring(0, 8) + "...";
                            }
                            // out_trade_no and license_no are optional. When either key is
                            // missing, OutTradeNo or LicenseNo keeps its default.
                            if (jresult["data"][i] is JObject jo)
                            {
                                if (jo.TryGetValue("out_trade_no", out var token))
                                {
                                    item.OutTradeNo = token.ToString();
                                }
                                if (jo.TryGetValue("license_no", out token))
                                {
                                    item.LicenseNo = token.ToString();
                                }
                            }
                            item.OnItemClick += OpenSettlement;
                            Model.SettlementItem.Add(item);
                        }
                    }

                }
            }
            // A new sign-in and a repeated sign-in are handled the same way: on success the
            // merchant list is reloaded and a success tip is shown.
            if (args.UserData.ToString() == "MerchantSignin" || args.UserData.ToString() == "ReInsertMerchantSignin")
            {
                GameEntry.UI.CloseLoading(this);
                var json = GameFramework.Utility.Converter.GetString(args.GetWebResponseBytes());
                var jresult = (JObject)JsonConvert.DeserializeObject(json);
                if ((int)jresult["code"] == Constant.request_success)
                {
                    GetMerchantPage();
                    GameEntry.UI.OpenTipPage("开通商户成功", TipType.Success);
                }

            }
            if (args.UserData.ToString() == "openCompanyAgain")
            {
                GameEntry.UI.CloseLoading(this);
                var json = GameFramework.Utility.Converter.GetString(args.GetWebResponseBytes());
                var jresult = (JObject)JsonConvert.DeserializeObject(json);
                if ((int)jresult["code"] == Constant.request_success)
                {
                    // A successful openCompanyAgain switches to the settlement tab, which also
                    // reloads the settlement list.
                    Settlement();
                }

            }
        }

        /// <summary>
        /// Posts the signed merchant list request tagged findMerchantSigninList and shows the
        /// loading overlay, which the reply handler closes.
        /// </summary>
        private void GetMerchantPage() {
            var dict = new Dictionary<string, object>();
            dict.Add("sign", WebUtility.Sign);
            WebUtility.Post(dict, "findMerchantSigninList", true);
            GameEntry.UI.OpenLoading();
        }
        /// <summary>
        /// Counterpart of GetMerchantPage for the selectMyOpenList tag; its reply also closes the
        /// loading overlay.
        /// </summary>
        private void GetSettlementPage() {
            var dict = new Dictionary<string, object>();
            dict.Add("sign", WebUtility.Sign);
            WebUtility.Post(dict, "selectMyOpenList", false);
            GameEntry.UI.OpenLoading();
        }
        public void AddMerchant()
        {
            GameEntry.UI.OpenUIForm(UIFormId.SelectAddMerchantPage, null);
        }
        public void AddSettlement()
        {
            GameEntry.UI.OpenUIForm(UIFormId.AddSettlementAccountPage,1);
        }
        /// <summary>
        /// Model.Type 0 goes with the merchant list and 1 with the settlement list, and each switch
        /// reloads its list from the server.
        /// </summary>
        public void Management()
        {
            Model.Type = 0;
            GetMerchantPage();
        }
        public void Settlement()
        {
            Model.Type = 1;
            GetSettlementPage();
        }
    }
}
