/*
 * Lists payment records page by page, filtered by a date range, a state code and an order number,
 * and opens a detail form for a tapped row. GetLiRecordItem holds one row's bound values.
 * OrderRecordPageModel holds the filters and panel flags and calls back into the page to reload.
 * OrderRecordPage posts to a merchant endpoint when it was opened with a merchant code, and to a
 * facilitator endpoint otherwise, then turns accepted replies into rows. m_Page, m_RefreshSerialId
 * and the Model's Refresh and End flags carry the paging state, and replies older than the latest
 * page-1 request are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.Event;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using WebRequestFailureEventArgs = UnityGameFramework.Runtime.WebRequestFailureEventArgs;

namespace StarForce
{
    /// <summary>
    /// Bound values for one record row. OrderRecordPage.OnWebRequestSuccess fills them from one
    /// reply entry, and the whole item is passed to the detail form when the row is tapped.
    /// </summary>
    public class GetLiRecordItem : ItemContext
    {
        /// <summary>
        /// Icon asset path chosen from the product code. Products other than the two matched codes
        /// leave it unset.
        /// </summary>
        private readonly Property<string> _privatePayImgProperty = new Property<string>();
        public Property<string> PayImgProperty
        {
            get { return _privatePayImgProperty; }
        }

        public string PayImg
        {
            get { return _privatePayImgProperty.GetValue(); }
            set { _privatePayImgProperty.SetValue(value); }
        }

        /// <summary>
        /// Masked order number: three asterisks followed by the last six characters of
        /// out_trade_no.
        /// </summary>
        private readonly Property<string> _privatePayAccountProperty = new Property<string>();
        public Property<string> PayAccountProperty
        {
            get { return _privatePayAccountProperty; }
        }

        public string PayAccount
        {
            get { return _privatePayAccountProperty.GetValue(); }
            set { _privatePayAccountProperty.SetValue(value); }
        }

        /// <summary>
        /// The reply's amount divided by 100, shown with two decimals.
        /// </summary>
        private readonly Property<string> _privateTotalMoneyProperty = new Property<string>();
        public Property<string> TotalMoneyProperty
        {
            get { return _privateTotalMoneyProperty; }
        }

        public string TotalMoney
        {
            get { return _privateTotalMoneyProperty.GetValue(); }
            set { _privateTotalMoneyProperty.SetValue(value); }
        }

        /// <summary>
        /// The reply's fees divided by 100, shown with two decimals.
        /// </summary>
        private readonly Property<string> _privateFormalitiesMoneyProperty = new Property<string>();
        public Property<string> FormalitiesMoneyProperty
        {
            get { return _privateFormalitiesMoneyProperty; }
        }

        public string FormalitiesMoney
        {
            get { return _privateFormalitiesMoneyProperty.GetValue(); }
            set { _privateFormalitiesMoneyProperty.SetValue(value); }
        }

        /// <summary>
        /// Amount minus fees, divided by 100 and shown with two decimals.
        /// </summary>
        private readonly Property<string> _privateRealMoneyProperty = new Property<string>();
        public Property<string> RealMoneyProperty
        {
            get { return _privateRealMoneyProperty; }
        }

        public string RealMoney
        {
            get { return _privateRealMoneyProperty.GetValue(); }
            set { _privateRealMoneyProperty.SetValue(value); }
        }

        private readonly Property<string> _privateTimeProperty = new Property<string>();
        public Property<string> TimeProperty
        {
            get { return _privateTimeProperty; }
        }

        public string Time
        {
            get { return _privateTimeProperty.GetValue(); }
            set { _privateTimeProperty.SetValue(value); }
        }

        /// <summary>
        /// Raw state code from the reply, kept next to the text label that the state switch puts in
        /// NowState.
        /// </summary>
        private readonly Property<int> _privateStateIdProperty = new Property<int>();
        public Property<int> StateIdProperty
        {
            get { return _privateStateIdProperty; }
        }

        public int StateId
        {
            get { return _privateStateIdProperty.GetValue(); }
            set { _privateStateIdProperty.SetValue(value); }
        }

        /// <summary>
        /// Only merchant replies fill this, so rows from facilitator replies keep its default.
        /// </summary>
        private readonly Property<int> _privateIdProperty = new Property<int>();
        public Property<int> IdProperty
        {
            get { return _privateIdProperty; }
        }

        public int Id
        {
            get { return _privateIdProperty.GetValue(); }
            set { _privateIdProperty.SetValue(value); }
        }

        private readonly Property<string> _privateproductProperty = new Property<string>();
        public Property<string> productProperty
        {
            get { return _privateproductProperty; }
        }

        public string product
        {
            get { return _privateproductProperty.GetValue(); }
            set { _privateproductProperty.SetValue(value); }
        }

        private readonly Property<string> _privaterateProperty = new Property<string>();
        public Property<string> rateProperty
        {
            get { return _privaterateProperty; }
        }

        public string rate
        {
            get { return _privaterateProperty.GetValue(); }
            set { _privaterateProperty.SetValue(value); }
        }

        private readonly Property<string> _privateoutTradeNoProperty = new Property<string>();
        public Property<string> outTradeNoProperty
        {
            get { return _privateoutTradeNoProperty; }
        }

        public string outTradeNo
        {
            get { return _privateoutTradeNoProperty.GetValue(); }
            set { _privateoutTradeNoProperty.SetValue(value); }
        }

        /// <summary>
        /// The state switch sets this label and ColorSize together, and codes the switch does not
        /// list leave both unset.
        /// </summary>
        private readonly Property<string> _privateNowStateProperty = new Property<string>();
        public Property<string> NowStateProperty
        {
            get { return _privateNowStateProperty; }
        }

        public string NowState
        {
            get { return _privateNowStateProperty.GetValue(); }
            set { _privateNowStateProperty.SetValue(value); }
        }

        /// <summary>
        /// 0, 1 or 2, as the reply handler's switch assigns it for each listed state code.
        /// </summary>
        private readonly Property<int> _privateColorSizeProperty = new Property<int>();
        public Property<int> ColorSizeProperty
        {
            get { return _privateColorSizeProperty; }
        }

        public int ColorSize
        {
            get { return _privateColorSizeProperty.GetValue(); }
            set { _privateColorSizeProperty.SetValue(value); }
        }
    }

    public class OrderRecordPageModel : UGuiFormModel<OrderRecordPage, OrderRecordPageModel>
    {
        /// <summary>
        /// Shows the date picker, and both confirming and cancelling the picker hide it again.
        /// </summary>
        private readonly Property<bool> _privateTimeActiveProperty = new Property<bool>();
        public Property<bool> TimeActiveProperty
        {
            get { return _privateTimeActiveProperty; }
        }

        public bool TimeActive
        {
            get { return _privateTimeActiveProperty.GetValue(); }
            set { _privateTimeActiveProperty.SetValue(value); }
        }
        
        /// <summary>
        /// Shows the filter panel. Every reply the page handles also hides it.
        /// </summary>
        private readonly Property<bool> _privateChoicePanelActiveProperty = new Property<bool>();
        public Property<bool> ChoicePanelActiveProperty
        {
            get { return _privateChoicePanelActiveProperty; }
        }

        public bool ChoicePanelActive
        {
            get { return _privateChoicePanelActiveProperty.GetValue(); }
            set { _privateChoicePanelActiveProperty.SetValue(value); }
        }

        /// <summary>
        /// Start bound shown as yyyy-MM-dd, or empty when no start bound is set.
        /// </summary>
        private readonly Property<string> _privateStartTimeValueProperty = new Property<string>();
        public Property<string> StartTimeValueProperty
        {
            get { return _privateStartTimeValueProperty; }
        }

        public string StartTimeValue
        {
            get { return _privateStartTimeValueProperty.GetValue(); }
            set { _privateStartTimeValueProperty.SetValue(value); }
        }

        private readonly Property<string> _privateEndTimeValueProperty = new Property<string>();
        public Property<string> EndTimeValueProperty
        {
            get { return _privateEndTimeValueProperty; }
        }

        public string EndTimeValue
        {
            get { return _privateEndTimeValueProperty.GetValue(); }
            set { _privateEndTimeValueProperty.SetValue(value); }
        }

        /// <summary>
        /// Start bound for requests. A value of 0 means no bound, and SendMessage then leaves the
        /// start key out.
        /// </summary>
        private readonly Property<long> _privateStartTimeUnixProperty = new Property<long>();
        public Property<long> StartTimeUnixProperty
        {
            get { return _privateStartTimeUnixProperty; }
        }

        public long StartTimeUnix
        {
            get { return _privateStartTimeUnixProperty.GetValue(); }
            set { _privateStartTimeUnixProperty.SetValue(value); }
        }

        private readonly Property<long> _privateEndTimeUnixProperty = new Property<long>();
        public Property<long> EndTimeUnixProperty
        {
            get { return _privateEndTimeUnixProperty; }
        }

        public long EndTimeUnix
        {
            get { return _privateEndTimeUnixProperty.GetValue(); }
            set { _privateEndTimeUnixProperty.SetValue(value); }
        }

        /// <summary>
        /// Record rows in the order they arrived. Refresh clears them and each accepted reply
        /// appends to them.
        /// </summary>
        private readonly Collection<GetLiRecordItem> _privateGetLiRecordItemCollection = new Collection<GetLiRecordItem>();
        public Collection<GetLiRecordItem> GetLiRecordItem
        {
            get { return _privateGetLiRecordItemCollection; }
        }

        /// <summary>
        /// State code sent with every request. No value here leaves the state key out, so the 0 set
        /// by a reset still filters by that code.
        /// </summary>
        private readonly Property<int> _privateTransactionStateProperty = new Property<int>();
        public Property<int> TransactionStateProperty
        {
            get { return _privateTransactionStateProperty; }
        }

        public int TransactionState
        {
            get { return _privateTransactionStateProperty.GetValue(); }
            set { _privateTransactionStateProperty.SetValue(value); }
        }

        /// <summary>
        /// Order number filter. Only null leaves it out of the request, so an empty string is still
        /// sent as out_trade_no.
        /// </summary>
        private readonly Property<string> _privateSerachOrderIDProperty = new Property<string>();
        public Property<string> SerachOrderIDProperty
        {
            get { return _privateSerachOrderIDProperty; }
        }

        public string SerachOrderID
        {
            get { return _privateSerachOrderIDProperty.GetValue(); }
            set { _privateSerachOrderIDProperty.SetValue(value); }
        }

        /// <summary>
        /// True while a next-page request is pending. OnValueChange sets it and the next reply the
        /// page handles clears it.
        /// </summary>
        private readonly Property<bool> _privateRefreshProperty = new Property<bool>();
        public Property<bool> RefreshProperty
        {
            get { return _privateRefreshProperty; }
        }

        public bool Refresh
        {
            get { return _privateRefreshProperty.GetValue(); }
            set { _privateRefreshProperty.SetValue(value); }
        }

        /// <summary>
        /// Set once a reply shows there is no further page. It stops OnValueChange from asking for
        /// more until Refresh clears it.
        /// </summary>
        private readonly Property<bool> _privateEndProperty = new Property<bool>();
        public Property<bool> EndProperty
        {
            get { return _privateEndProperty; }
        }

        public bool End
        {
            get { return _privateEndProperty.GetValue(); }
            set { _privateEndProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateIsHasNallProperty = new Property<bool>();
        public Property<bool> IsHasNallProperty
        {
            get { return _privateIsHasNallProperty; }
        }

        public bool IsHasNall
        {
            get { return _privateIsHasNallProperty.GetValue(); }
            set { _privateIsHasNallProperty.SetValue(value); }
        }

        /// <summary>
        /// Which bound the picker edits. StartTime and EndTime set it, and SureChoiceTime and
        /// CloseChoiceTime read it. It is false until StartTime is called, so confirming after
        /// neither call writes the end bound.
        /// </summary>
        private bool choosingStartTime;

        /// <summary>
        /// Cancelling the picker blanks the shown value and its Unix stamp, so the cancelled bound
        /// no longer filters the next request.
        /// </summary>
        public void CloseChoiceTime()
        {
            TimeActive = false;
            if (choosingStartTime)
            {
                StartTimeValue = String.Empty;
                StartTimeUnix = 0;
            }
            else
            {
                EndTimeValue = String.Empty;
                EndTimeUnix = 0;
            }
        }
        
        /// <summary>
        /// Stores the picked date, as text and as a Unix stamp, for whichever bound
        /// choosingStartTime names. Nothing is requested until Sure or SearchOrderNumber reloads
        /// the list.
        /// </summary>
        public void SureChoiceTime()
        {
            if (choosingStartTime)
            {
                StartTimeValue = DatePickerGroup._selectTime.ToString("yyyy-MM-dd");
                StartTimeUnix = TimeUtility.StampToUnix(DatePickerGroup._selectTime);
                // This check runs after the values are set, so for a picker time whose year starts
                // with 000, such as DateTime's default, it overwrites both the text and the stamp
                // with the current moment.
                if (DatePickerGroup._selectTime.ToString("yyyy-MM-dd").Substring(0,3)=="000")
                {
                    StartTimeValue = System.DateTime.Now.ToString("yyyy-MM-dd");
                    StartTimeUnix = TimeUtility.StampToUnix(System.DateTime.Now);
                }
            }
            else
            {
                EndTimeValue = DatePickerGroup._selectTime.ToString("yyyy-MM-dd");
                EndTimeUnix = TimeUtility.StampToUnix(DatePickerGroup._selectTime);
                if (DatePickerGroup._selectTime.ToString("yyyy-MM-dd").Substring(0,3)=="000")
                {
                    EndTimeValue = System.DateTime.Now.ToString("yyyy-MM-dd");
                    EndTimeUnix = TimeUtility.StampToUnix(System.DateTime.Now);
                }
            }

            TimeActive = false;
        }

        /// <summary>
        /// Opens the picker for the start bound. SureChoiceTime is what applies the choice.
        /// </summary>
        public void StartTime()
        {
            TimeActive = true;
            choosingStartTime = true;
        }

        public void EndTime()
        {
            TimeActive = true;
            choosingStartTime = false;
        }

        /// <summary>
        /// Only toggles the panel. The filters it edits stay in the Model until a reload sends
        /// them.
        /// </summary>
        public void OpenChoicePanel()
        {
            ChoicePanelActive = true;
        }

        public void CloseChoicePanel()
        {
            ChoicePanelActive = false;
        }

        /// <summary>
        /// Reset clears the dates, shown and sent (a zero stamp is left out by SendMessage), the
        /// state and the order number.
        /// </summary>
        public void ReastChioce()
        {
            EndTimeValue = String.Empty;
            StartTimeValue = String.Empty;
            EndTimeUnix = 0;
            StartTimeUnix = 0;
            TransactionState = 0;
            SerachOrderID = null;
        }

        /// <summary>
        /// Closes this form through the base class's tap-close path.
        /// </summary>
        public void GetBack()
        {
            OnTapClose();
        }

        /// <summary>
        /// These three only set the code that the next request sends. 0 is also the value a reset
        /// and each open set.
        /// </summary>
        public void ChoiseTransactionSuccess()
        {
            TransactionState = 0;
        }
        
        public void ChoiseTransactionWait()
        {
            TransactionState = 9;
        }
        
        public void ChoiceTransactionFail()
        {
            TransactionState = 1;
        }

        /// <summary>
        /// Page.Refresh reloads from page 1 with the filters already in the Model.
        /// SearchOrderNumber does exactly the same.
        /// </summary>
        public void Sure()
        {
            Page.Refresh();
            ChoicePanelActive = false;
        }

        public void SearchOrderNumber()
        {
            Page.Refresh();
            ChoicePanelActive = false;
        }
    }

    public class OrderRecordPage : UGuiFormPage<OrderRecordPage, OrderRecordPageModel>
    {
        /// <summary>
        /// Taken from the open data when it is a string. While it is not null, each request goes to
        /// the merchant endpoint with this code instead of the facilitator id.
        /// </summary>
        private string merchant_code;
        /// <summary>
        /// Page number of the latest request. Refresh resets it to 1 and OnValueChange moves it
        /// forward one at a time.
        /// </summary>
        private int m_Page;
        // The serial id of the last page-1 request; replies to requests sent before it are stale.
        private int m_RefreshSerialId;
        /// <summary>
        /// Scroll view whose events drive both the pull-to-reload and the next-page request.
        /// </summary>
        [SerializeField] private SuperScrollRect m_ScrollRect;
        [SerializeField] private RectTransform m_RectTransform;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            // When the scroll rect's Action fires while the content's anchored y is below 0, the
            // list reloads from page 1.
            m_ScrollRect.Action += () =>
            {
                if (m_ScrollRect.content.anchoredPosition.y < 0)
                {
                    Refresh();
                }
            };
            
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            if (userData != null)
            {
                // Open data that is not a string gives null through as, which selects the
                // facilitator endpoint.
                merchant_code = userData as string;
            }

            // Open resets only the state filter, so the dates and the order number keep whatever
            // values the Model holds.
            Model.TransactionState = 0;
            Refresh();
            m_ScrollRect.onValueChanged.AddListener(OnValueChange);
        }

        protected override void OnCover()
        {
            base.OnCover();
            // A reply that arrives while this form is covered is not handled, and a pending
            // Model.Refresh then stays set until a later reply is handled.
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        protected override void OnReveal()
        {
            base.OnReveal();
            // Subscribing here means replies are handled only while this form is revealed, which
            // pairs with the unsubscribe in OnCover.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        /// <summary>
        /// Model.Refresh blocks a new page request while one is in flight, and End stops paging
        /// after a short or empty page. Refresh is cleared by any reply, failed or not.
        /// </summary>
        private void OnValueChange(Vector2 normalizedPosition)
        {
            // A normalized y below 0 means the content is dragged past its bottom end. m_Page is
            // raised before SendMessage so the request asks for the next page.
            if (!Model.Refresh && !Model.End && normalizedPosition.y < 0)
            {
                m_Page++;
                SendMessage();
                Model.Refresh = true;
            }
        }

        /// <summary>
        /// Refresh does not touch Model.Refresh, so a pull or filter can request page 1 even while
        /// a page request is still pending; that request's late reply is then dropped.
        /// </summary>
        public void Refresh()
        {
            // Rows are cleared before the page-1 request so that the reply's empty-state check
            // sees zero rows.
            Model.GetLiRecordItem.Clear();
            m_Page = 1;
            Model.End = false;
            SendMessage();
        }

        private void SendMessage()
        {
            // Builds the request from the current filters and m_Page, then posts it to one of two
            // endpoints. For page 1 it records the serial id that later replies are compared
            // against.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("page", m_Page);
            if (Model.StartTimeUnix!=0)
            {
                // Appending 000 to the decimal stamp multiplies it by 1000, so 1700000000 goes out
                // as 1700000000000.
                dic.Add("start", Model.StartTimeUnix + "000");
            }
            if (Model.EndTimeUnix!=0)
            {
                dic.Add("end", Model.EndTimeUnix + "000");
            }
            if (Model.SerachOrderID!=null)
            {
                dic.Add("out_trade_no", Model.SerachOrderID);
            }

            // state is always sent, so every request filters by a state code.
            dic.Add("state", Model.TransactionState);
            int serialId;
            if (merchant_code!=null)
            {
                dic.Add("merchant_code",merchant_code);
                serialId = WebUtility.Post(dic, "selectMerchantInfo2", false);
            }
            else
            {
                dic.Add("facilitator_id", GameEntry.UserInfoData.Facilitatorid);
                serialId = WebUtility.Post(dic, "selectServiceInfo2", false);
            }
            // Example: page 1 gets serial 5 and page 2 gets serial 6, and both are accepted. A
            // Refresh then gets serial 7, so a late reply to 5 or 6 fails the check against 7 and
            // is ignored.
            if (m_Page == 1)
            {
                m_RefreshSerialId = serialId;
            }
            
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs resultData = (WebRequestSuccessEventArgs)e;
            // Accepts facilitator replies that are not older than the last page-1 request. The
            // merchant branch below repeats the same handling.
            if (resultData.UserData.ToString() == "selectServiceInfo2" && resultData.SerialId >= m_RefreshSerialId)
            {
                JObject jsonObj =
                    (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(resultData.GetWebResponseBytes()));
                // The filter panel is hidden on any reply that passes the check, whether or not
                // its code means success.
                Model.ChoicePanelActive = false;
                // A reply whose code is not success adds no rows and shows no message, and only
                // Model.Refresh is cleared afterward.
                if ((int) jsonObj["code"] == Constant.request_success)
                {
                    // An empty list ends paging without adding rows; IsHasNall drives the
                    // empty-state display, so it is set only when no rows are listed yet.
                    Model.IsHasNall = !jsonObj["data"]["list"].Any() && Model.GetLiRecordItem.Count == 0;
                    if (!Model.IsHasNall)
                    {
                        for (int i = 0; i < jsonObj["data"]["list"].Count(); i++)
                        {
                            var item = new GetLiRecordItem();
               
                            // The two product codes each pick an icon path. Any other product
                            // leaves PayImg unset.
                            if (jsonObj["data"]["list"][i]["product"].ToString() == "WECHAT_DYNAMIC_SCAN_CODE")
                            {
                                item.PayImg = "Assets/GameMain/Sprites/Icon/WeChat.png";
                            }

                            if (jsonObj["data"]["list"][i]["product"].ToString() == "ALIPAY_DYNAMIC_SCAN_CODE")
                            {
                                item.PayImg = "Assets/GameMain/Sprites/Icon/AliPay.png";
                            }

                            // Maps the state code to a label and a ColorSize of 0, 1 or 2. A code
                            // the switch does not list, such as 2, leaves both unset, and
                            // int.Parse throws on text that is not an integer.
                            switch (int.Parse(jsonObj["data"]["list"][i]["state"].ToString()))
                            {
                                    case 0:
                                        item.NowState = "支付成功";
                                        item.ColorSize = 0;
                                        break;
                                    case 1:
                                        item.NowState = "支付失败";
                                        item.ColorSize = 2;
                                        break;
                                    case 3:
                                        item.NowState = "部分退款";
                                        item.ColorSize = 1;
                                        break;
                                    case 4:
                                        item.NowState = "全部退款";
                                        item.ColorSize = 1;
                                        break;
                                    case 5:
                                        item.NowState = "退款中";
                                        item.ColorSize = 1;
                                        break;
                                    case 6:
                                        item.NowState = "已撤销";
                                        item.ColorSize = 2;
                                        break;
                                    case 9:
                                        item.NowState = "待支付";
                                        item.ColorSize = 1;
                                        break;
                                    case 98:
                                        item.NowState = "已关闭";
                                        item.ColorSize = 2;
                                        break;
                                    case 99:
                                        item.NowState = "支付超时";
                                        item.ColorSize = 2;
                                        break;
                            }
                            
                            // product, rate and date are copied as the reply's raw text, with no
                            // formatting.
                            item.product = jsonObj["data"]["list"][i]["product"].ToString();
                            item.rate = jsonObj["data"]["list"][i]["rate"].ToString();
                            item.Time = jsonObj["data"]["list"][i]["date"].ToString();
                            var out_trade_no = jsonObj["data"]["list"][i]["out_trade_no"].ToString();
                            item.outTradeNo = out_trade_no;
                            // Keeps the last six characters, so an out_trade_no ending in 123456
                            // shows as ***123456. A value shorter than six characters makes
                            // Substring throw, which stops the handler before Model.Refresh is
                            // cleared.
                            item.PayAccount = "***"+out_trade_no.Substring(out_trade_no.Length-6);
                            item.StateId = int.Parse(jsonObj["data"]["list"][i]["state"].ToString());
                            // Amounts come in hundredths: an amount of 1050 with fees of 6 shows
                            // as ￥10.50 total, ￥0.06 fee and ￥10.44 received.
                            float amount =float.Parse(jsonObj["data"]["list"][i]["amount"].ToString());
                            float fees =float.Parse(jsonObj["data"]["list"][i]["fees"].ToString());
                            
                            item.TotalMoney = Utility.Text.Format("￥{0:f2}", amount / 100);
                            item.FormalitiesMoney = Utility.Text.Format("￥{0:f2}", fees / 100);
                            item.RealMoney = Utility.Text.Format("￥{0:f2}", (amount-fees) / 100);
                            // Removing before adding keeps a single getLiRecord handler on the
                            // item.
                            item.OnItemClick -= getLiRecord;
                            item.OnItemClick += getLiRecord;
                            Model.GetLiRecordItem.Add(item);
                        }

                        // A page with fewer than 7 rows is taken as the last, so a page of 5 sets
                        // End and stops further paging.
                        if (jsonObj["data"]["list"].Count()<7)
                        {
                            Model.End = true;
                        }
                        // Recomputes the content layout at once rather than at the next layout
                        // pass, so the added rows take their size straight away.
                        LayoutRebuilder.ForceRebuildLayoutImmediate(m_RectTransform);
                    }
                    else
                    {
                        // Reached when the reply lists nothing and no rows are shown yet.
                        Model.End = true;
                    }
                }

                Model.Refresh = false;
            }

            // Handles merchant replies with the same serial check and the same row building. It
            // differs only in also reading id into the row's Id.
            if (resultData.UserData.ToString()== "selectMerchantInfo2" && resultData.SerialId >= m_RefreshSerialId)
            {
                JObject jsonObj =
                    (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(resultData.GetWebResponseBytes()));
                Model.ChoicePanelActive = false;
                if ((int) jsonObj["code"] == Constant.request_success)
                {
                    Model.IsHasNall = !jsonObj["data"]["list"].Any() && Model.GetLiRecordItem.Count == 0;
                    if (!Model.IsHasNall)
                    {
                        for (int i = 0; i < jsonObj["data"]["list"].Count(); i++)
                        {
                            var item = new GetLiRecordItem();
               
                            if (jsonObj["data"]["list"][i]["product"].ToString() == "WECHAT_DYNAMIC_SCAN_CODE")
                            {
                                item.PayImg = "Assets/GameMain/Sprites/Icon/WeChat.png";
                            }

                            if (jsonObj["data"]["list"][i]["product"].ToString() == "ALIPAY_DYNAMIC_SCAN_CODE")
                            {
                                item.PayImg = "Assets/GameMain/Sprites/Icon/AliPay.png";
                            }
                            switch (int.Parse(jsonObj["data"]["list"][i]["state"].ToString()))
                            {
                                case 0:
                                    item.NowState = "支付成功";
                                    item.ColorSize = 0;
                                    break;
                                    case 1:
                                        item.NowState = "支付失败";
                                        item.ColorSize = 2;
                                        break;
                                    case 3:
                                        item.NowState = "部分退款";
                                        item.ColorSize = 1;
                                        break;
                                    case 4:
                                        item.NowState = "全部退款";
                                        item.ColorSize = 1;
                                        break;
                                    case 5:
                                        item.NowState = "退款中";
                                        item.ColorSize = 1;
                                        break;
                                    case 6:
                                        item.NowState = "已撤销";
                                        item.ColorSize = 2;
                                        break;
                                    case 9:
                                        item.NowState = "待支付";
                                        item.ColorSize = 1;
                                        break;
                                    case 98:
                                        item.NowState = "已关闭";
                                        item.ColorSize = 2;
                                        break;
                                    case 99:
                                        item.NowState = "支付超时";
                                        item.ColorSize = 2;
                                        break;
                            }
                            
                            item.product = jsonObj["data"]["list"][i]["product"].ToString();
                            item.rate = jsonObj["data"]["list"][i]["rate"].ToString();
                            item.Time = jsonObj["data"]["list"][i]["date"].ToString();
                            var out_trade_no = jsonObj["data"]["list"][i]["out_trade_no"].ToString();
                            item.outTradeNo = out_trade_no;
                            item.PayAccount = "***"+out_trade_no.Substring(out_trade_no.Length-6);
                            item.StateId = int.Parse(jsonObj["data"]["list"][i]["state"].ToString());
                            item.Id = (int)jsonObj["data"]["list"][i]["id"];
                            float amount =float.Parse(jsonObj["data"]["list"][i]["amount"].ToString());
                            float fees =float.Parse(jsonObj["data"]["list"][i]["fees"].ToString());
                            
                            item.TotalMoney = Utility.Text.Format("￥{0:f2}", amount / 100);
                            item.FormalitiesMoney = Utility.Text.Format("￥{0:f2}", fees / 100);
                            item.RealMoney = Utility.Text.Format("￥{0:f2}", (amount-fees) / 100);
                            item.OnItemClick -= getLiRecord;
                            item.OnItemClick += getLiRecord;
                            Model.GetLiRecordItem.Add(item);
                        }

                        if (jsonObj["data"]["list"].Count()<7)
                        {
                            Model.End = true;
                        }
                        LayoutRebuilder.ForceRebuildLayoutImmediate(m_RectTransform);
                    }
                    else
                    {
                        Model.End = true;
                    }
                }

                Model.Refresh = false;
            }
        }

        /// <summary>
        /// Opens the detail form and passes the tapped row as its open data.
        /// </summary>
        private void getLiRecord(object ItemObject)
        {
            GetLiRecordItem item = (GetLiRecordItem)ItemObject;
            //获取到交易详情  并开始下一个页面
            GameEntry.UI.OpenUIForm(UIFormId.OrderMsgPage, item);
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }


        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            // OnOpen sets this only when open data is given, so clearing it here keeps a later
            // open with no data on the facilitator endpoint.
            merchant_code = null;
            // Removes the listener added in OnOpen so that reopening does not attach a second one.
            m_ScrollRect.onValueChanged.RemoveListener(OnValueChange);
        }
    }
}
