/*
 * Drives the personal bank account opening form, where the user fills in personal and bank
 * details, uploads both sides of an ID card and submits. Each request goes out through WebUtility
 * with a tag, and OnWebRequestSuccess branches on that tag when the reply event arrives; the
 * handlers are subscribed in OnOpen and removed in OnClose. Edits to Bank and Branch query
 * getBankNo, whose reply rebuilds the dropdown, and clicking an entry stores the BranchBank that
 * Submission requires. Each ID photo passes through a storage upload, a resized re-fetch tagged
 * oss and a bank upload tagged UpLoad, with m_Type marking front or back throughout.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using GameFramework.Event;
using GameFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// 个人账户
    /// </summary>
    public class PersonalAccountPage : UGuiFormPage<PersonalAccountPage, PersonalAccountPageModel>
    {
        /// <summary>
        /// 选择的分行对象
        /// </summary>
        private BranchBank m_BranchBank;

        /// <summary>
        /// 选择的图片
        /// </summary>
        private Texture2D m_Texture2D;

        /// <summary>
        /// 身份证正面
        /// </summary>
        [SerializeField]
        private RawImage m_Positive;

        /// <summary>
        /// 身份证背面
        /// </summary>
        [SerializeField]
        private RawImage m_Back;

        /// <summary>
        /// 身份证图片正面
        /// </summary>
        private string id_front_url;

        /// <summary>
        /// 身份证图片反面
        /// </summary>
        private string id_back_url;

        /// <summary>
        /// 拼接后的身份证正面url
        /// </summary>
        private string front_url_com;
        /// <summary>
        /// 拼接后的身份证反面url
        /// </summary>
        private string back_url_com;

        /// <summary>
        /// 获取验证码时间
        /// </summary>
        private float m_Time;

        /// <summary>
        /// 上传的是身份证正面还是反面
        /// </summary>
        private int m_Type;

        /// <summary>
        /// 数据变更
        /// </summary>
        private void Change()
        {
            // A branch picked for the previous bank is dropped; Submission asks for a new pick.
            m_BranchBank = default;
            // BranchActive is true only while a bank name is present. Clearing the bank also
            // clears the branch text below; for example, a Bank of "" gives BranchActive false and
            // Branch null.
            Model.BranchActive = Model.Bank.Length > 0;

            if (!Model.BranchActive)
            {
                Model.Branch = null;
            }

            // If a branch is still typed, the list is queried again for the new bank, sending bank
            // and branch joined by one space. For example, Bank "X" and Branch "Y" give bankName
            // "X Y", and the reply comes back tagged getBankNo.
            if (!string.IsNullOrEmpty(Model.Branch))
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary.Add("bankName", Model.Bank + " " + Model.Branch);

                WebUtility.Post(dictionary, "getBankNo", false);
            }
        }

        /// <summary>
        /// 初始化时触发。
        /// </summary>
        /// <param name="userData">用户自定义数据。</param>
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // Change and Branch run on edits to the bank and branch fields. OnClose removes both,
            // so each open adds exactly one of each.
            Model.BankProperty.OnValueChange += Change;
            Model.BranchProperty.OnValueChange += Branch;

            // Each open starts with the dropdown and branch field hidden and the code button
            // showing its idle text.
            Model.Down = false;
            Model.BranchActive = false;
            Model.CodeText = "获取验证码";

            // These handlers are paired with the Unsubscribe calls in OnClose, so replies and
            // upload results are handled only while the page is open.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Subscribe(SendOssSuccessEvent.EventId, OnSendOssSuccess);
        }

        /// <summary>
        /// 上传阿里云成功时调用方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void OnSendOssSuccess(object sender, GameEventArgs e)
        {
            // The handler uses as with a null check, so an event of another type is ignored here
            // instead of throwing.
            SendOssSuccessEvent ne = e as SendOssSuccessEvent;

            if (ne == null)
            {
                return;
            }

            if (ne.Success)
            {
                // On success, the stored-image address is built from the event's Guid. m_Type, as
                // it stands when this event arrives, decides which preview shows m_Texture2D and
                // which composed URL Submission later checks.
                string url = Utility.Text.Format("http://c.imagehost.example/imageAuth/Image/{0}.png", ne.Guid);
                switch (m_Type)
                {
                    case 1:
                        m_Positive.enabled = true;
                        m_Positive.texture = m_Texture2D;
                        front_url_com = url;
                        break;

                    case 2:
                        m_Back.enabled = true;
                        m_Back.texture = m_Texture2D;
                        back_url_com = url;
                        break;
                }
                // The same image is fetched again with processing parameters that auto-orient it,
                // fit it to a width of 1080 and return JPEG. The reply, tagged oss, is forwarded
                // to the bank upload.
                GameEntry.WebRequest.AddWebRequest(Utility.Text.Format("{0}?x-oss-process=image/auto-orient,1/resize,m_lfit,w_1080/format,jpg", url), "oss");
            }
            else
            {
                // A failed storage upload only closes the loading overlay opened by IDPositive or
                // IDBack; no preview or URL is set.
                GameEntry.UI.CloseLoading(null);
            }
        }

        /// <summary>
        /// 分行变更
        /// </summary>
        private void Branch()
        {
            // Text other than the picked branch's name (typed, edited or cleared) drops the pick.
            if (Model.Branch != m_BranchBank.Name)
            {
                m_BranchBank = default;
            }
            // Null or empty text hides the dropdown and sends no query.
            if (Model.Branch == null || Model.Branch.Length <= 0)
            {
                Model.Down = false;
                return;
            }

            // Any non-empty text shows the dropdown and asks for matching branches under the
            // current bank.
            Model.Down = true;

            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("bankName", Model.Bank + " " + Model.Branch);

            WebUtility.Post(dictionary, "getBankNo", false);
        }

        /// <summary>
        /// 轮询
        /// </summary>
        /// <param name="elapseSeconds"></param>
        /// <param name="realElapseSeconds"></param>
        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);

            // m_Time counts down in unscaled seconds from the 60 set by GetCode. While it stays
            // above zero, the label shows the whole seconds left (for example, 59.7 shows as 59)
            // and GetCodeBtn stays true.
            m_Time -= realElapseSeconds;
            if (m_Time > float.Epsilon)
            {
                Model.CodeText = Utility.Text.Format("需要等待{0}s", (int)m_Time);
                Model.GetCodeBtn = true;
            }
            else
            {
                // At or below zero, including right after a failed SMS request resets m_Time to 0,
                // the label returns to the idle text and GetCodeBtn becomes false.
                Model.CodeText = "获取验证码";
                Model.GetCodeBtn = false;
            }
        }

        /// <summary>
        /// 关闭时触发。
        /// </summary>
        /// <param name="isShutdown">是否是关闭界面管理器时触发。</param>
        /// <param name="userData">用户自定义数据。</param>
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);

            // This mirrors OnOpen. Without these removals, the page's handlers would keep running
            // on model changes and request events after the page closes.
            Model.BankProperty.OnValueChange -= Change;
            Model.BranchProperty.OnValueChange -= Branch;
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Unsubscribe(SendOssSuccessEvent.EventId, OnSendOssSuccess);
        }

        /// <summary>
        /// Web请求成功事件。
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">事件参数。</param>
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;

            // Each reply is matched by the tag string given when its request was sent. The blocks
            // below are independent, and a tag that matches none of them is ignored.
            if (ne.UserData.ToString() == "getBankNo")
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)jsonData["code"] == Constant.request_success)
                {
                    // The data field holds JSON text, so it is parsed a second time. The rows sit
                    // under data.rows of that inner object.
                    JObject list = (JObject)JsonConvert.DeserializeObject(jsonData["data"].ToString());

                    // The list is cleared first, so each reply replaces the previous branches
                    // instead of adding to them. An empty rows array leaves the dropdown empty.
                    Model.BankNameItem.Clear();
                    for (int i = 0; i < list["data"]["rows"].Count<JToken>(); i++)
                    {
                        BankNameItem bankNameItem = new BankNameItem();

                        // Each row's name, code and license_code become Name, No and ID;
                        // Submission later sends ID as bank_id and No as bank_no.
                        bankNameItem.BranchBank = new BranchBank(list["data"]["rows"][i]["name"].ToString(), list["data"]["rows"][i]["code"].ToString(), list["data"]["rows"][i]["license_code"].ToString());

                        // Text equals Name so that, once Select writes it into Model.Branch, the
                        // Branch handler finds it matching the stored pick.
                        bankNameItem.Text = bankNameItem.BranchBank.Name;
                        bankNameItem.OnItemClick += Select;
                        Model.BankNameItem.Add(bankNameItem);
                    }
                }
                else
                {
                    // A failed lookup shows the server message and leaves the old list in place.
                    GameEntry.UI.OpenTipPage(jsonData["message"].ToString(), TipType.Failure);
                }
            }

            if (ne.UserData.ToString() == "merchantLicenseCode")
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));

                // This is the reply to the photo posted by GetImage. The loading overlay closes
                // either way, and on success the recognized legal name and certification number
                // fill the Name and ID fields.
                GameEntry.UI.CloseLoading(this);
                if ((int)jsonData["code"] == Constant.request_success)
                {
                    Model.Name = jsonData["data"]["legalName"].ToString();
                    Model.ID = jsonData["data"]["legalCertificationNo"].ToString();
                    GameEntry.UI.OpenTipPage("上传成功", TipType.Success);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonData["message"].ToString(), TipType.Failure);
                }
            }

            if (ne.UserData.ToString() == "getOpenBankSms")
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));

                if ((int)jsonData["code"] == Constant.request_success)
                {
                    GameEntry.UI.OpenTipPage("发送成功", TipType.Success);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonData["message"].ToString(), TipType.Failure);
                    // Clearing m_Time ends the 60-second wait at once, so the next frame restores
                    // the idle label.
                    m_Time = 0;
                }
            }

            if (ne.UserData.ToString() == "UpLoad")
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));

                // This is the last step of the photo chain; the overlay opened in IDPositive or
                // IDBack closes here whatever the result.
                GameEntry.UI.CloseLoading(null);
                // Checks "result" rather than "code"; a false result shows the reply's message.
                if ((bool)jsonData["result"])
                {
                    GameEntry.UI.OpenTipPage("上传成功", TipType.Success);
                    // The bank's file_id is stored for the side that m_Type names at this moment,
                    // and Submission sends it as id_front_url or id_back_url.
                    string url = jsonData["data"]["file_id"].ToString();
                    switch (m_Type)
                    {
                        case 1:
                            id_front_url = url;
                            break;

                        case 2:
                            id_back_url = url;
                            break;

                    }
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonData["message"].ToString(), TipType.Failure);
                }
            }
            if (ne.UserData.ToString() == "oss")
            {
                // The processed image bytes from the re-fetch are sent to the bank, and that reply
                // comes back tagged UpLoad.
                WebUtility.SendToBank(ne.GetWebResponseBytes(), "UpLoad");
            }

            if (ne.UserData.ToString() == "updateOpenBank")
            {
                GameEntry.UI.CloseLoading(this);
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                GameEntry.UI.CloseLoading(this);
                // On success, this page closes, a CloseUIEvent asks AddSettlementAccountPage to
                // close too, and a tip and a local notification confirm the submission.
                if ((int)jsonData["code"] == Constant.request_success)
                {
                    Close();
                    GameEntry.Event.Fire(this, ReferencePool.Acquire<CloseUIEvent>().Fill(typeof(AddSettlementAccountPage)));

                    GameEntry.UI.OpenTipPage("添加账户成功", TipType.Success);

                    GameEntry.NotificationTest.MessagePush("提交成功", "您的开户申请已经提交", 3);
                }
                else
                {
                    // On failure, the form stays open with its data so the user can correct it and
                    // submit again.
                    GameEntry.UI.OpenTipPage(jsonData["message"].ToString(), TipType.Failure);
                }
            }
        }

        /// <summary>
        /// 选择开户行回调
        /// </summary>
        private void Select(ItemContext obj)
        {
            // m_BranchBank is assigned before Model.Branch so that, if that change runs Branch,
            // the text matches the picked Name and the pick is kept. Down is cleared last because
            // Branch sets it true for any non-empty text.
            BankNameItem item = obj as BankNameItem;
            m_BranchBank = item.BranchBank;
            Model.Branch = item.Text;
            Model.Down = false;
        }

        /// <summary>
        /// 获取图片
        /// </summary>
        public void GetImage()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            // The picked image is posted as JPEG with the sign and the certification type and
            // tagged merchantLicenseCode. The overlay opened afterwards is closed by that reply's
            // handler.
            GameEntry.Image.GetImage((tex) =>
            {
                byte[] imageByte = tex.EncodeToJPG();

                dictionary.Add("sign", WebUtility.Sign);
                dictionary.Add("type", "certification");
                WebUtility.Post(dictionary, imageByte, "merchantLicenseCode", false);

                GameEntry.UI.OpenLoading();
            });
        }

        /// <summary>
        /// 个人账户提交
        /// </summary>
        public void Submission()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            // The checks run in a fixed order and stop at the first empty field, showing a single
            // tip. The first seven also reset Model.Type to 0, while the two photo checks leave
            // Type as it is.
            if (string.IsNullOrEmpty(Model.Name))
            {
                GameEntry.UI.OpenTipPage("姓名不能为空", TipType.Failure);
                Model.Type = 0;
                return;
            }
            if (string.IsNullOrEmpty(Model.ID))
            {
                GameEntry.UI.OpenTipPage("身份证号码不能为空", TipType.Failure);
                Model.Type = 0;
                return;
            }
            if (string.IsNullOrEmpty(Model.BankCard))
            {
                GameEntry.UI.OpenTipPage("银行卡号不能为空", TipType.Failure);
                Model.Type = 0;
                return;
            }
            if (string.IsNullOrEmpty(Model.Branch))
            {
                GameEntry.UI.OpenTipPage("分行名称不能为空", TipType.Failure);
                Model.Type = 0;
                return;
            }
            // A typed branch that was never picked from the list has no ID or No to send.
            if (string.IsNullOrEmpty(m_BranchBank.ID))
            {
                GameEntry.UI.OpenTipPage("请选择分行", TipType.Failure);
                Model.Type = 0;
                return;
            }
            if (string.IsNullOrEmpty(Model.Phone))
            {
                GameEntry.UI.OpenTipPage("电话号码不能为空", TipType.Failure);
                Model.Type = 0;
                return;
            }
            if (string.IsNullOrEmpty(Model.Verification))
            {
                GameEntry.UI.OpenTipPage("验证码不能为空", TipType.Failure);
                Model.Type = 0;
                return;
            }
            // Only the composed storage URLs are checked for the photos. They are set as soon as
            // the storage upload succeeds, before the bank upload replies.
            if (string.IsNullOrEmpty(front_url_com))
            {
                GameEntry.UI.OpenTipPage("身份证正面不能为空", TipType.Failure);
                return;
            }
            if (string.IsNullOrEmpty(back_url_com))
            {
                GameEntry.UI.OpenTipPage("身份证反面不能为空", TipType.Failure);
                return;
            }

            // Both the bank file ids and the composed storage URLs are sent for each side of the
            // card.
            dictionary.Add("id_no", Model.ID);
            dictionary.Add("mobile", Model.Phone);
            dictionary.Add("name", Model.Name);
            dictionary.Add("bank_acct_no", Model.BankCard);
            dictionary.Add("bank_name", Model.Bank);
            // m_BranchBank is only set by picking a list item, and the check above refuses a
            // branch that was not picked.
            dictionary.Add("bank_id", m_BranchBank.ID);
            dictionary.Add("bank_no", m_BranchBank.No);
            dictionary.Add("sms_code", Model.Verification);
            dictionary.Add("id_front_url", id_front_url);
            dictionary.Add("id_back_url", id_back_url);
            dictionary.Add("front_url_com", front_url_com);
            dictionary.Add("back_url_com", back_url_com);

            // The reply, tagged updateOpenBank, closes the overlay opened below and, on success,
            // closes this page.
            WebUtility.Post(dictionary, "updateOpenBank", true);

            GameEntry.UI.OpenLoading();
        }

        /// <summary>
        /// 身份证正面
        /// </summary>
        public void IDPositive()
        {
            GameEntry.Image.GetImage((tex) =>
            {
                // m_Type is set to 1 before the upload and is also passed as its tag. The texture
                // is kept so that OnSendOssSuccess can show it as the preview.
                m_Type = 1;
                WebUtility.SendToOss(tex.EncodeToJPG(), m_Type.ToString());
                m_Texture2D = tex;

                GameEntry.UI.OpenLoading();
            });
        }

        /// <summary>
        /// 身份证反面
        /// </summary>
        public void IDBack()
        {
            GameEntry.Image.GetImage((tex) =>
            {
                // This follows the same flow as IDPositive with m_Type set to 2, which routes the
                // preview, the composed URL and the file id to the back side.
                m_Type = 2;
                WebUtility.SendToOss(tex.EncodeToJPG(), m_Type.ToString());
                m_Texture2D = tex;

                GameEntry.UI.OpenLoading();
            });
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        public void GetCode()
        {
            // ID, phone, name, card and bank are required in that order, stopping at the first
            // empty one; the branch and photos are not needed to request a code.
            if (string.IsNullOrEmpty(Model.ID))
            {
                GameEntry.UI.OpenTipPage("身份证号不能为空", TipType.Failure);
                return;
            }
            if (string.IsNullOrEmpty(Model.Phone))
            {
                GameEntry.UI.OpenTipPage("手机号不能为空", TipType.Failure);
                return;
            }
            if (string.IsNullOrEmpty(Model.Name))
            {
                GameEntry.UI.OpenTipPage("姓名不能为空", TipType.Failure);
                return;
            }
            if (string.IsNullOrEmpty(Model.BankCard))
            {
                GameEntry.UI.OpenTipPage("银行卡号不能为空", TipType.Failure);
                return;
            }
            if (string.IsNullOrEmpty(Model.Bank))
            {
                GameEntry.UI.OpenTipPage("银行不能为空", TipType.Failure);
                return;
            }

            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            dictionary.Add("id_no", Model.ID);
            dictionary.Add("mobile", Model.Phone);
            dictionary.Add("name", Model.Name);
            dictionary.Add("bank_acct_no", Model.BankCard);
            dictionary.Add("bank_name", Model.Bank);

            WebUtility.Post(dictionary, "getOpenBankSms", false);

            // This starts the 60-second wait shown by OnUpdate, and a failed reply sets it back to
            // 0.
            m_Time = 60;

        }
    }
}
