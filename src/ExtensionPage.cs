/*
 * Promotion dashboard. On open it requests "promote" data for the current month and builds one QR
 * texture from a registration link carrying the user id. A single response handler routes by
 * request tag. A null "promote" result leads to "selectMyOpenList", whose account list feeds
 * Select. Next then posts "bandXFTAccount", and its success reloads data for the picked month.
 * Model.Type is set to 0, 1 or 2 along this path. The event subscription is added in OnReveal and
 * removed in OnCover.
 */
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using GameFramework;

namespace StarForce
{
    public class ExtensionPage : UGuiFormPage<ExtensionPage, ExtensionPageModel>
    {
        [SerializeField]
        private RawImage m_QRImage;

        [SerializeField]
        private RawImage m_QRShareImage;

        [SerializeField]
        private RawImage m_BgImage = default;

        [SerializeField]
        private RawImage m_ResultImage = default;

        /// <summary>
        /// One QR texture that is shown in both images and merged into the share picture by
        /// SaveShare.
        /// </summary>
        Texture2D m_ShareTexture2D;

        /// <summary>
        /// Account number from the last Select call. Next posts it and it persists across opens.
        /// </summary>
        string m_AccountNo;
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            Model.ShareActive = false;
            Model.TimeActive = false;
            // The month is not zero-padded here, while ChooseTime shows the padded yyyy-MM form.
            Model.Time = Utility.Text.Format("{0}-{1}", DateUtility.GetNowDate().Year, DateUtility.GetNowDate().Month);
            GetExtensionData(DateUtility.GetNowDateStamp());
            Model.NoActive = true;
            // The same texture is assigned to both images, so the preview and the share panel
            // always match.
            m_ShareTexture2D = QRCodeUtility.GenerateQRImageConstantSize("https://pay.shop.example/#/Register?rec_id=" + GameEntry.UserInfoData.UserId);
            m_QRImage.texture = m_ShareTexture2D;
            m_QRShareImage.texture = m_ShareTexture2D;
            Model.Type = 0;
        }

        protected override void OnCover()
        {
            base.OnCover();
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        protected override void OnReveal()
        {
            base.OnReveal();
            // Paired with the unsubscribe in OnCover, so replies are handled only while this page
            // is uncovered.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        private void OnWebRequestSuccess(object sender, GameFramework.Event.GameEventArgs e)
        {
            var ne = (WebRequestSuccessEventArgs)e;
            var jsonData = WebUtility.GetResponseJson(ne.GetWebResponseBytes());
            if (ne.UserData.ToString() == "promote")
            {               
                GameEntry.UI.CloseLoading(null);
                if ((int)jsonData["code"] == Constant.request_success)
                {
                    // Null data leads to a signed account-list request instead of filling the
                    // earnings fields.
                    if (jsonData["data"].Type == JTokenType.Null)
                    {
                        Model.NoActive = true;
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("sign", WebUtility.Sign);
                        WebUtility.Post(param, "selectMyOpenList");
                    }
                    else
                    {
                        float income = (float)jsonData["data"]["income"];
                        Model.Type = 0;
                        Model.NoActive = false;
                        // Server amounts are in cents; 150000 shows as "1500元".
                        Model.income =Utility.Text.Format("{0}元", income / 100f);
                        Model.amount = (int)jsonData["data"]["amount"];
                        Model.code = Utility.Text.Format("推广码:{0}", jsonData["data"]["code"].ToString());
                        // The rate is a per-mille figure, so a rate of 5 shows as "5‰".
                        Model.rate = Utility.Text.Format("{0}‰", (double)jsonData["data"]["rate"]);
                        Model.is_withdraw = jsonData["data"]["is_withdraw"].ToString();
                        double available_amount = (int)jsonData["data"]["available_amount"];
                        int promoteIncome = (int)jsonData["data"]["promoteIncome"];
                        float rate = (float)jsonData["data"]["rate"] * 0.001f;
                        // The available figure is computed here rather than taken from the server
                        // field read above. For example, income 100000, rate 5 and promoteIncome
                        // 2000 give 1000 × 0.005 + 20 = "25.00元".
                        Model.available_amount = Utility.Text.Format("{0:f2}元", income / 100f * rate + promoteIncome / 100f);
                        Model.promoteIncome = Utility.Text.Format("{0}元", promoteIncome / 100f);
                        Model.refereeNum = Utility.Text.Format("推广注册:{0}", jsonData["data"]["refereeNum"].ToString());
                      
                    }
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonData["message"].ToString(), TipType.Failure);
                }
            }

            // An accepted license code reloads the current month and clears NoActive.
            if (ne.UserData.ToString() == "merchantLicenseCode")
            {
                GameEntry.UI.CloseLoading(this);
                if ((int)jsonData["code"] == Constant.request_success)
                {
                    GetExtensionData(DateUtility.GetNowDateStamp());
                    Model.NoActive = false;
                }
            }

            if (ne.UserData.ToString() == "selectMyOpenList")
            {
                GameEntry.UI.CloseLoading(this);
                if ((int)jsonData["code"] == Constant.request_success)
                {
                    // Clearing before refilling keeps a repeated reply from duplicating entries.
                    Model.AccountItem.Clear();
                    if (jsonData["data"].Any())
                    {
                        Model.Type = 1;
                        for (int i = 0; i < jsonData["data"].Count(); i++)
                        {
                            AccountItem accountItem = new AccountItem();
                            accountItem.Name = jsonData["data"][i]["name"].ToString();
                            accountItem.AccountNo = jsonData["data"][i]["account_no"].ToString();
                            // int.Parse throws if the field is not numeric.
                            accountItem.MerchantTypes = int.Parse(jsonData["data"][i]["merchant_types"].ToString());
                            accountItem.State = int.Parse(jsonData["data"][i]["state"].ToString());
                            // Server state 4 becomes 0 and is the only state that gets a click
                            // handler. All other states shift up by one, so server states 0–3
                            // become 1–4.
                            if (accountItem.State == 4)
                            {
                                accountItem.State = 0;
                                accountItem.OnItemClick += Select;
                            }
                            else
                            {
                                accountItem.State += 1;
                            }
                            Model.AccountItem.Add(accountItem);
                        }
                    }
                    else
                    {
                        Model.Type = 0;
                    }

                }
            }

            if (ne.UserData.ToString() == "bandXFTAccount")
            {
                if ((int)jsonData["code"] == Constant.request_success)
                {
                    // The reload uses the picker's _selectTime even if no month was ever chosen.
                    GetExtensionData(DateUtility.GetDateStamp(DatePickerGroup._selectTime));
                    GameEntry.UI.OpenTipPage("成功", TipType.Success);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonData["message"].ToString(), TipType.Failure);
                }
            }
        }

        private void GetExtensionData(string date)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // The seconds stamp gets "000" appended before posting.
            param.Add("date", date + "000");
            WebUtility.Post(param, "promote");
        }

        public void OpenOrderPage()
        {
            GameEntry.UI.OpenUIForm(UIFormId.OrderPage, null);
        }

        public void OpenCaseOutPage()
        {
            // A stamp in seconds, as the order page passes its months; the cash-out page appends
            // "000" for its balance request.
            string now = DateUtility.GetDateStamp(System.DateTime.Now);
            GameEntry.UI.OpenUIForm(UIFormId.ExtensionCashOutPage, now);
        }

        public void OpenInNetRecord()
        {
            GameEntry.UI.OpenUIForm(UIFormId.InNetRecordPage, null);
        }

        public void MerchantAccount()
        {
            GameEntry.UI.OpenUIForm(UIFormId.AddSettlementAccountPage, 1);
        }

        public void OpenCashOutOrderPage()
        {
            GameEntry.UI.OpenUIForm(UIFormId.CashOutOrderPage, null);
        }

        public void SaveShare()
        {
            // The QR code is drawn onto the background; the result is shown in m_ResultImage and
            // passed to SavePhoto.
            m_ResultImage.texture = QRCodeUtility.MixImageAndQRCode(QRCodeUtility.TextureToTexture2D(m_BgImage.texture), m_ShareTexture2D, 50, 1000);
            NativeCall.SavePhoto(m_ResultImage.texture as Texture2D, null);
        }

        public void ChooseTime()
        {
            string date = DatePickerGroup._selectTime.ToString("yyyy-MM-dd");
            // A default DateTime formats as "0001-01-01", so a "000" prefix means nothing was
            // picked. Only the displayed month falls back to now; the request below still uses
            // _selectTime.
            if (DatePickerGroup._selectTime.ToString("yyyy-MM-dd").Substring(0,3)=="000")
            {
                date = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            // The first seven characters of "yyyy-MM-dd" give "yyyy-MM".
            Model.Time = date.Substring(0, 7);
            Model.TimeActive = false;
            GetExtensionData(DateUtility.GetDateStamp(DatePickerGroup._selectTime));
        }

        private void Select(ItemContext param)
        {
            AccountItem accountItem = param as AccountItem;
            // Every item below State 2 is reset to 0, then the clicked one is set to 1. Server
            // states [4,0,2] arrive as [0,1,3]; clicking the first gives [1,0,3].
            foreach (AccountItem item in Model.AccountItem.Items)
            {
                if (item.State<2)
                {
                    item.State = 0;
                }
            }
            m_AccountNo = accountItem.AccountNo;
            accountItem.State = 1;
            // Type 2 follows a pick; Type 1 is a list with nothing picked.
            Model.Type = 2;
        }

        public void Next()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("account_no", m_AccountNo);
            WebUtility.Post(param, "bandXFTAccount");
        }
    }
}
