/*
 * Runs a Unity form page for applying for, or revising, an enterprise merchant account. It gathers
 * business, legal-person and bank details, seven photos and a seal image, then submits them to the
 * server. OnOpen picks one of three modes: editing a record (a MerchantMsg, loaded through
 * selectMerchantAll), an existing account number, or a fresh application. It subscribes the six
 * event handlers that OnClose unsubscribes. Web request replies arrive in OnWebRequestSuccess,
 * which dispatches on the request tag and writes into Model, m_Dic and the RawImage slots. Photo
 * slots share one 1–7 numbering across Image, SetImage, SetImageUrl and the OssPicImg tags, and
 * Send validates every field before the capture that FileUpload finally posts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// Page bound to EnterpriseMerchantAccountPageModel through the UGuiFormPage base; all form
    /// text lives in Model, while upload keys, category id and branch choice live in the private
    /// fields below.
    /// </summary>
    public class EnterpriseMerchantAccountPage: UGuiFormPage<EnterpriseMerchantAccountPage, EnterpriseMerchantAccountPageModel>
    {
        #region 参数

        /// <summary>
        /// Settlement account number passed to the server. It stays null when the merchant has no
        /// account yet; GetBankInfo returns early on null, and FileUpload sends bank fields only
        /// when Model.HasAccount is false.
        /// </summary>
        private string account_no;

        /// <summary>
        /// Id of the leaf business category, set only when a GetClassification reply has no
        /// children; Send refuses to submit while it is null or empty.
        /// </summary>
        private string mcc;

        /// <summary>
        /// Branch chosen from the getBankNo list by Select; Send checks its ID and FileUpload sends
        /// its No as bank_code when there is no existing account.
        /// </summary>
        private BranchBank m_Subbranch;

        /// <summary>
        /// Placeholder shown in Model.MerchantName before any category is picked; ManagementSearch
        /// compares against it to decide whether to replace or append.
        /// </summary>
        public const string DefaultText = "请选择一个类目";

        /// <summary>
        /// Last image picked through Image; SetImage shows it in the slot chosen by m_Type once the
        /// OSS upload reports success.
        /// </summary>
        private Texture2D m_Tex;

        /// <summary>
        /// Seal image after RemoveBorder; OnGetTexture resizes and merges it into the generated
        /// document, so Send blocks submission while it is null.
        /// </summary>
        private Texture2D m_OfficialSealTex;

        /// <summary>
        /// Seven photo slots plus the seal. Slots 1 to 7 in SetImage and the OssPicImg1–7 tags map
        /// in this order: business licence, ID front, ID back, bank card, doorway, store interior,
        /// responsible-person group photo.
        /// </summary>
        [SerializeField] private RawImage m_BusinessLicense;
        [SerializeField] private RawImage m_LegalPersonPositive;
        [SerializeField] private RawImage m_LegalPersonBack;
        [SerializeField] private RawImage m_BankCardPositive;
        [SerializeField] private RawImage m_DoorwayPhoto;
        [SerializeField] private RawImage m_StorePhoto;
        [SerializeField] private RawImage m_ResponsiblePhoto;
        [SerializeField] private RawImage m_OfficialSeal;

        /// <summary>
        /// Which recognition request is pending: 1 from LegalPerson (certification scan), 2 from
        /// BusinessLicenseId (licence scan); the merchantLicenseCode reply reads different fields
        /// for each.
        /// </summary>
        private int m_IDType;

        /// <summary>
        /// Photo slot (1–7) of the image currently being uploaded. It is set in Image and read
        /// later by SetImage and SetImageUrl, so the whole upload chain assumes it still holds the
        /// same slot when the replies arrive.
        /// </summary>
        private int m_Type;

        /// <summary>
        /// Upload URLs per photo. Each slot has a display key (such as door_head_photo) filled from
        /// the UpLoad reply, and an _oss key filled by SetImage or selectMerchantAll. Send checks
        /// only the _oss keys.
        /// </summary>
        private readonly Dictionary<string, string> m_Dic = new Dictionary<string, string>();

        /// <summary>
        /// Camera component whose CapAlphaCam call starts the final capture once Send has validated
        /// all input.
        /// </summary>
        [SerializeField] private TestCapCamera m_TestCapCamera;

        /// <summary>
        /// Record number of the application being edited; empty for new applications. When
        /// non-empty, FileUpload posts ReInsertMerchantSignin with it instead of MerchantSignin.
        /// </summary>
        private string out_trade_no;

        /// <summary>
        /// Category item most recently clicked; when its GetClassification reply returns no
        /// children, its Id becomes mcc.
        /// </summary>
        private ManagementItem m_ManagementItem;

        #endregion

        #region 方法

        /// <summary>
        /// Picks the page mode from userData. A MerchantMsg loads the stored record for editing.
        /// Any other non-null value is taken as an account number string; a non-string gives a null
        /// account_no through "as". Null starts a fresh application with no account.
        /// </summary>
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            var dic = new Dictionary<string, object>();
            if (userData != null)
            {
                switch (userData)
                {
                    case MerchantMsg _:
                        var item = (MerchantMsg)userData;
                        out_trade_no = item.out_trade_no;
                        dic.Add("out_trade_no", out_trade_no);
                        // The selectMerchantAll reply later fills the form, the photo URLs and
                        // HasAccount from the stored record.
                        WebUtility.Post(dic, "selectMerchantAll", false);
                        break;
                    default:
                        account_no = userData as string;
                        out_trade_no = string.Empty;
                        Model.HasAccount = true;
                        break;
                }
            }
            else
            {
                account_no = null;
                out_trade_no = string.Empty;
                Model.HasAccount = false;
            }

            // Common reset for every mode: branch dropdown hidden, first tab shown, and the
            // top-level category list emptied so the next GetClassification reply rebuilds it.
            Model.Down2 = false;
            // Branch runs each time the branch name changes, which drives the getBankNo search;
            // OnClose removes it again.
            Model.BranchNameProperty.OnValueChange += Branch;
            Model.Type = 1;
            Model.ManagementItem1.Clear();
            dic = new Dictionary<string, object>();
            dic.Add("sign", WebUtility.Sign);
            // Id "0" requests the top-level categories; OnWebRequestSuccess fills ManagementItem1
            // because the list was just cleared.
            dic.Add("id", "0");
            WebUtility.Post(dic, "GetClassification", false);
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);

            GameEntry.Event.Subscribe(GetTexture2D.EventId, OnGetTexture);

            GameEntry.Event.Subscribe(FileDoneStateEventArgs.EventId, FileDone);

            GameEntry.Event.Subscribe(FileUploadToPngEventArgs.EventId, FileUpload);

            GameEntry.Event.Subscribe(SweepQrCodeEvent.EventId, OnSweepQR);

            GameEntry.Event.Subscribe(SendOssSuccessEvent.EventId, OnSendOssSuccess);
        }

        /// <summary>
        /// Reacts to edits of the branch name. Non-empty text opens the branch dropdown and
        /// searches bank numbers using the bank name and branch joined by a space, e.g. "X Bank"
        /// and "East" give "X Bank East". Empty text hides the dropdown and drops the previous
        /// choice by replacing m_Subbranch.
        /// </summary>
        private void Branch()
        {
            if (!string.IsNullOrEmpty(Model.BranchName))
            {
                Model.Down2 = true;
                var dic = new Dictionary<string, object>();
                dic.Add("sign", WebUtility.Sign);
                dic.Add("bankName", Model.BankName + " " + Model.BranchName);
                WebUtility.Post(dic, "getBankNo", false);
            }
            else
            {
                Model.Down2 = false;
                m_Subbranch = new BranchBank();
            }
        }

        /// <summary>
        /// Undoes every subscription made in OnOpen, so a reopened page does not receive events
        /// twice.
        /// </summary>
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            Model.BranchNameProperty.OnValueChange -= Branch;
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Unsubscribe(GetTexture2D.EventId, OnGetTexture);
            GameEntry.Event.Unsubscribe(FileDoneStateEventArgs.EventId, FileDone);
            GameEntry.Event.Unsubscribe(FileUploadToPngEventArgs.EventId, FileUpload);
            GameEntry.Event.Unsubscribe(SweepQrCodeEvent.EventId, OnSweepQR);
            GameEntry.Event.Unsubscribe(SendOssSuccessEvent.EventId, OnSendOssSuccess);
        }

        /// <summary>
        /// Second step of a photo upload started by Image. On success the image URL is built from
        /// the event's Guid. SetImage records it for slot m_Type and shows m_Tex. A resized,
        /// auto-oriented JPG copy is then requested with the tag "oss", whose bytes
        /// OnWebRequestSuccess forwards as "UpLoad". On failure only the loading indicator is
        /// closed.
        /// </summary>
        private void OnSendOssSuccess(object sender, GameEventArgs e)
        {
            var ss = e as SendOssSuccessEvent;
            if (ss == null)
            {
                return;
            }

            if (ss.Success)
            {
                var url = GameFramework.Utility.Text.Format("http://images.example/imageAuth/Image/{0}.png", ss.Guid);
                SetImage(url);
                GameEntry.WebRequest.AddWebRequest(GameFramework.Utility.Text.Format("{0}?x-oss-process=image/auto-orient,1/resize,m_lfit,w_1080/format,jpg", url), "oss");
            }
            else
            {
                GameEntry.UI.CloseLoading();
            }
        }

        private void OnSweepQR(object sender, GameEventArgs e)
        {
            var ss = e as SweepQrCodeEvent;
            if (ss == null)
            {
                return;
            }

            if (ss.Result == null || ss.Result.Length < 17 || ss.Result.Substring(7, 10) != "gsxt.hnaic")
            {
                GameEntry.UI.OpenTipPage("上传的不是可识别的营业执照二维码", TipType.Failure);
                return;
            }

            GameEntry.WebRequest.AddWebRequest(ss.Result, "SweepQR");
        }

        /// <summary>
        /// Builds and posts the merchant record once the document upload event arrives with its
        /// Guid. Contact fields reuse the legal person's name and certificate number, tel repeats
        /// contact_mobile, and the social credit code is upper-cased.
        /// </summary>
        private void FileUpload(object sender, GameEventArgs e)
        {
            var ss = e as FileUploadToPngEventArgs;
            if (ss == null)
            {
                return;
            }

            var dic = new Dictionary<string, object>();

            dic.Add("account_no", account_no);

            dic.Add("social_credit_code", Model.social_credit_code.ToUpper());

            dic.Add("full_name", Model.full_name);

            dic.Add("name", Model.name);

            dic.Add("address", Model.address);

            dic.Add("contact_name", Model.legal_name);

            dic.Add("contact_mobile", Model.contact_mobile);

            dic.Add("contact_email", Model.contact_email);

            dic.Add("contact_certification_type", "01");

            dic.Add("contact_certification_no", Model.legal_certification_no);

            dic.Add("mcc", mcc);

            dic.Add("legal_name", Model.legal_name);

            dic.Add("legal_certification_no", Model.legal_certification_no);

            dic.Add("legal_type", "01");

            dic.Add("tel", Model.contact_mobile);

            dic.Add("merchant_types", "2");

            // Five fixed document pages stored under the event Guid; page n has a display URL and
            // an OSS URL both ending in Guid/n.jpg, e.g. page 3 for Guid g ends in g/3.jpg.
            List<additional_photo> additional_photoList = new List<additional_photo>();
            var page1Url = GameFramework.Utility.Text.Format("http://images.example/imageAuth/{0}/{1}.jpg", ss.Guid, 1);
            var page1Oss = GameFramework.Utility.Text.Format("oss://example-bucket/imageAuth/{0}/{1}.jpg", ss.Guid, 1);

            var page2Url = GameFramework.Utility.Text.Format("http://images.example/imageAuth/{0}/{1}.jpg", ss.Guid, 2);
            var page2Oss = GameFramework.Utility.Text.Format("oss://example-bucket/imageAuth/{0}/{1}.jpg", ss.Guid, 2);

            var page3Url = GameFramework.Utility.Text.Format("http://images.example/imageAuth/{0}/{1}.jpg", ss.Guid, 3);
            var page3Oss = GameFramework.Utility.Text.Format("oss://example-bucket/imageAuth/{0}/{1}.jpg", ss.Guid, 3);

            var page4Url = GameFramework.Utility.Text.Format("http://images.example/imageAuth/{0}/{1}.jpg", ss.Guid, 4);
            var page4Oss = GameFramework.Utility.Text.Format("oss://example-bucket/imageAuth/{0}/{1}.jpg", ss.Guid, 4);

            var page5Url = GameFramework.Utility.Text.Format("http://images.example/imageAuth/{0}/{1}.jpg", ss.Guid, 5);
            var page5Oss = GameFramework.Utility.Text.Format("oss://example-bucket/imageAuth/{0}/{1}.jpg", ss.Guid, 5);

            additional_photoList.Add(new additional_photo("条码支付商户信息表", page1Url, page1Oss));

            additional_photoList.Add(new additional_photo("结算账户指定书（修订版）", page2Url, page2Oss));

            additional_photoList.Add(new additional_photo("基本存款账户信息", page3Url, page3Oss));

            additional_photoList.Add(new additional_photo("环迅支付-《网络支付业务服务协议》-1", page4Url, page4Oss));

            additional_photoList.Add(new additional_photo("环迅支付-《网络支付业务服务协议》-2", page5Url, page5Oss));

            dic.Add("additional_photo", additional_photoList);

            // Display URLs fall back to an empty string when a slot has no entry; the _oss entries
            // below are read directly from m_Dic.
            dic.Add("license_code_photo", !m_Dic.ContainsKey("license_code_photo") ? "" : m_Dic["license_code_photo"]);

            dic.Add("legal_certification_front_photo",
                !m_Dic.ContainsKey("legal_certification_front_photo") ? "" : m_Dic["legal_certification_front_photo"]);

            dic.Add("legal_certification_back_photo",
                !m_Dic.ContainsKey("legal_certification_back_photo" ) ? "" : m_Dic["legal_certification_back_photo"]);

            dic.Add("bank_card_front_photo", !m_Dic.ContainsKey("bank_card_front_photo") ? "" : m_Dic["bank_card_front_photo"]);

            dic.Add("door_head_photo", !m_Dic.ContainsKey("door_head_photo") ? "" : m_Dic["door_head_photo"]);

            dic.Add("indoor_photo", !m_Dic.ContainsKey("indoor_photo") ? "" : m_Dic["indoor_photo"]);

            dic.Add("group_photo", !m_Dic.ContainsKey("group_photo") ? "" : m_Dic["group_photo"]);

            dic.Add("group_photo_oss", m_Dic["group_photo_oss"]);

            dic.Add("indoor_photo_oss", m_Dic["indoor_photo_oss"]);

            dic.Add("door_head_photo_oss", m_Dic["door_head_photo_oss"]);

            dic.Add("bank_card_front_photo_oss", m_Dic["bank_card_front_photo_oss"]);

            dic.Add("legal_certification_back_photo_oss", m_Dic["legal_certification_back_photo_oss"]);

            dic.Add("license_code_photo_oss", m_Dic["license_code_photo_oss"]);

            dic.Add("legal_certification_front_photo_oss", m_Dic["legal_certification_front_photo_oss"]);


            // Bank details go out only for a merchant without an existing account; m_Subbranch.No
            // is the code from the chosen getBankNo row.
            if (!Model.HasAccount)
            {
                dic.Add("bank_code", m_Subbranch.No);

                dic.Add("bank_account_no", Model.AccountNo);

                dic.Add("bank_name", Model.BankName);
            }

            // An empty out_trade_no means a new application; otherwise the edited record is
            // resubmitted under its number. Both replies are handled in OnWebRequestSuccess, which
            // closes the form on success.
            if (!string.IsNullOrEmpty(out_trade_no))
            {
                dic.Add("out_trade_no", out_trade_no);
                WebUtility.Post(dic, "ReInsertMerchantSignin", true);
            }
            else
            {
                WebUtility.Post(dic, "MerchantSignin", true);
            }
        }

        /// <summary>
        /// Handles the document-done event by requesting an OSS key for the Doc type, keyed by the
        /// merchant's social credit code.
        /// </summary>
        private void FileDone(object sender, GameEventArgs e)
        {
            var ss = e as FileDoneStateEventArgs;
            if (ss == null)
            {
                return;
            }

            GameEntry.AliOssUp.GetKey(Model.social_credit_code, OSSType.Doc);
        }

        /// <summary>
        /// Fills a document template from the captured texture. A null texture closes loading and
        /// shows a failure tip. Otherwise braces-delimited placeholders map to Model values and
        /// today's date, written without padding (March gives "3"). The seal is resized to 496×496
        /// and merged with the arguments 1730 and 1231, then ReadDoc receives the map and both
        /// images as PNG bytes.
        /// </summary>
        private void OnGetTexture(object sender, GameEventArgs e)
        {
            var ss = e as GetTexture2D;
            if (ss == null)
            {
                return;
            }

            if (ss.Texture2D == null)
            {
                GameEntry.UI.CloseLoading(this);
                GameEntry.UI.OpenTipPage("获取签名失败", TipType.Failure);
                return;
            }

            var dic = new Dictionary<string, string>();

            dic.Add("{name}", Model.legal_name);
            dic.Add("{merchantname}", Model.full_name);
            dic.Add("{merchantno}", Model.social_credit_code);
            dic.Add("{bankcont}", Model.AccountNo);
            dic.Add("{y}", System.DateTime.Now.Year.ToString());
            dic.Add("{m}", System.DateTime.Now.Month.ToString());
            dic.Add("{d}", System.DateTime.Now.Day.ToString());
            dic.Add("{address}", Model.address);
            dic.Add("{phone}", Model.contact_mobile);
            dic.Add("{bankname2}", Model.BankName);
            dic.Add("{bankcont2}", Model.AccountNo);
            dic.Add("{name2}", Model.legal_name);

            var reTex = QRCodeUtility.MergeImage(SetImageSize.ReSetTextureSize(m_OfficialSealTex, 496, 496), 1730, 1231);

            GameEntry.Doc.ReadDoc(dic, ss.Texture2D.EncodeToPNG(), reTex.EncodeToPNG());
        }


        /// <summary>
        /// Single dispatcher for all web replies, chosen by the UserData tag given when each
        /// request was made. Every branch compares the tag independently, so exactly one branch
        /// acts per reply. Most replies are JSON whose code is compared with
        /// Constant.request_success; failures show the server's message.
        /// </summary>
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            var ss = (WebRequestSuccessEventArgs)e;
            if (ss.UserData.ToString() == "GetClassification")
            {
                var jsonResult = (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ss.GetWebResponseBytes()));
                if ((int)jsonResult["code"] == Constant.request_success)
                {
                    // An empty first-level list means this reply answers OnOpen's id "0" request,
                    // so it becomes the top level. Every later reply answers a ManagementSearch
                    // click and fills the second level.
                    if (Model.ManagementItem1.Count <= 0)
                    {
                        for (var i = 0; i < jsonResult["data"].Count(); i++)
                        {
                            var managementItem = new ManagementItem();
                            managementItem.Text = jsonResult["data"][i]["name"].ToString();
                            managementItem.Id = jsonResult["data"][i]["id"].ToString();
                            managementItem.OnItemClick += ManagementSearch;
                            Model.ManagementItem1.Add(managementItem);
                        }

                        Model.DownType = 1;
                        Model.MerchantName = DefaultText;
                    }
                    else
                    {
                        Model.ManagementItem2.Clear();
                        // No children means the clicked item is a leaf: its id becomes mcc, the
                        // dropdown closes and the path text built by ManagementSearch becomes the
                        // chosen category.
                        if (!jsonResult["data"].Any())
                        {
                            mcc = m_ManagementItem.Id;
                            Model.Down = false;
                            Model.MerchantCategory = Model.MerchantName;
                            return;
                        }

                        for (var i = 0; i < jsonResult["data"].Count(); i++)
                        {
                            var managementItem = new ManagementItem();
                            managementItem.Text = jsonResult["data"][i]["name"].ToString();
                            managementItem.Id = jsonResult["data"][i]["id"].ToString();
                            managementItem.OnItemClick += ManagementSearch;
                            Model.ManagementItem2.Add(managementItem);
                        }

                        Model.DownType = 2;
                    }
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonResult["message"].ToString(), TipType.Failure);
                }
            }

            if (ss.UserData.ToString() == "UpLoad")
            {
                var jsonResult = (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ss.GetWebResponseBytes()));

                GameEntry.UI.CloseLoading();
                // A false "result" shows the server's message, and no display URL is stored for
                // the slot.
                if ((bool)jsonResult["result"])
                {
                    GameEntry.UI.OpenTipPage("上传成功", TipType.Success);
                    SetImageUrl(jsonResult["data"]["pic"].ToString());
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonResult["message"].ToString(), TipType.Failure);
                }
            }

            if (ss.UserData.ToString() == "getBankNo")
            {
                var jsonResult = (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ss.GetWebResponseBytes()));
                if ((int)jsonResult["code"] == Constant.request_success)
                {
                    // The data field holds a JSON string, so it is parsed a second time before
                    // reading data.rows.
                    var jsonResult1 = (JObject)JsonConvert.DeserializeObject(jsonResult["data"].ToString());
                    Model.BankNameItem.Clear();

                    for (var i = 0; i < jsonResult1["data"]["rows"].Count(); i++)
                    {
                        var bankNameItem = new BankNameItem();
                        // Each row's name, code and license_code are passed to BranchBank in that
                        // order; clicking an item runs Select.
                        bankNameItem.BranchBank = new BranchBank(jsonResult1["data"]["rows"][i]["name"].ToString(),
                            jsonResult1["data"]["rows"][i]["code"].ToString(),
                            jsonResult1["data"]["rows"][i]["license_code"].ToString());
                        bankNameItem.Text = bankNameItem.BranchBank.Name;
                        bankNameItem.OnItemClick += Select;
                        Model.BankNameItem.Add(bankNameItem);
                    }
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonResult["message"].ToString(), TipType.Failure);
                }
            }

            // Reply to GetBankInfo: fills the opening bank, extra account number, settlement bank
            // and account, and phone for an existing account.
            if (ss.UserData.ToString() == "zBankAccountInfo")
            {
                var jsonResult = (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ss.GetWebResponseBytes()));

                if ((int)jsonResult["code"] == Constant.request_success)
                {
                    Model.BankName = jsonResult["data"]["open_bank_name"].ToString();

                    Model.AccountNo = jsonResult["data"]["extra_account_no"].ToString();

                    Model.SettlementBank = jsonResult["data"]["bank_name"].ToString();

                    Model.SettlementAccount = jsonResult["data"]["bank_account_no"].ToString();

                    Model.Phone = jsonResult["data"]["mobile"].ToString();
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonResult["message"].ToString(), TipType.Failure);
                }
            }

            // Loading is closed before the reply is checked, so both success and failure leave no
            // spinner.
            if (ss.UserData.ToString() == "MerchantSignin")
            {
                GameEntry.UI.CloseLoading(this);
                var jsonResult = (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ss.GetWebResponseBytes()));
                if ((int)jsonResult["code"] == Constant.request_success)
                {
                    GameEntry.UI.CloseUIForm(this);
                    GameEntry.NotificationTest.MessagePush("提交成功", "您的开户申请已经提交", 3);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonResult["message"].ToString(), TipType.Failure);
                }
            }

            if (ss.UserData.ToString() == "ReInsertMerchantSignin")
            {
                GameEntry.UI.CloseLoading(this);
                var jsonResult = (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ss.GetWebResponseBytes()));
                if ((int)jsonResult["code"] == Constant.request_success)
                {
                    GameEntry.UI.CloseUIForm(this);
                    GameEntry.NotificationTest.MessagePush("提交成功", "您的修改申请已经提交", 3);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonResult["message"].ToString(), TipType.Failure);
                }
            }

            if (ss.UserData.ToString() == "merchantLicenseCode")
            {
                var jsonResult = (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ss.GetWebResponseBytes()));

                GameEntry.UI.CloseLoading(this);

                if ((int)jsonResult["code"] == Constant.request_success)
                {
                    // Field set depends on which scan started the request: 1 fills name,
                    // certificate number, registered address and full name; 2 fills credit code,
                    // legal name and full name. Any other value changes nothing, but the success
                    // tip is still shown.
                    switch (m_IDType)
                    {
                        case 1:
                            Model.legal_name = jsonResult["data"]["legalName"].ToString();
                            Model.legal_certification_no = jsonResult["data"]["legalCertificationNo"].ToString();
                            Model.address = jsonResult["data"]["registeredAddress"].ToString();
                            Model.full_name = jsonResult["data"]["fullName"].ToString();
                            break;
                        case 2:
                            Model.social_credit_code = jsonResult["data"]["socialCreditCode"].ToString();
                            Model.legal_name = jsonResult["data"]["legalName"].ToString();
                            Model.full_name = jsonResult["data"]["fullName"].ToString();
                            break;
                    }

                    GameEntry.UI.OpenTipPage("提交成功", TipType.Success);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonResult["message"].ToString(), TipType.Failure);
                }
            }

            if (ss.UserData.ToString() == "SweepQR")
            {
                // Parses the licence page HTML by taking text between fixed start and end markers.
                var html = GameFramework.Utility.Converter.GetString(ss.GetWebResponseBytes());

                // A type field containing the characters for company selects the
                // legal-representative and domicile markers; any other type uses the operator and
                // business-place markers.
                if (GameEntry.Doc.GetValueAnd("<td>·&nbsp;类型：<i>", "</i></td>", html).Contains("公司"))
                {
                    Model.legal_name = GameEntry.Doc.GetValueAnd("<td>·&nbsp;法定代表人：<i>", "</i></td>", html);
                    Model.address = GameEntry.Doc.GetValueAnd("<td>·&nbsp;住所：<i>", "</i></td>", html);
                }
                else
                {
                    Model.legal_name = GameEntry.Doc.GetValueAnd("<td>·&nbsp;经营者：<i>", "</i></td>", html);
                    Model.address = GameEntry.Doc.GetValueAnd("<td>·&nbsp;经营场所：<i>", "</i></td>", html);
                }

                Model.social_credit_code = GameEntry.Doc.GetValueAnd("<li class=\"icon1\">统一社会信用代码：<span>", "</span></li>", html);

                Model.full_name = GameEntry.Doc.GetValueAnd("<td>·&nbsp;企业名称：<i>", "</i></td>", html);
            }

            // Loads a stored application for editing. An empty account_no means no account yet.
            // HasAccount becomes false, bank name and number are restored, the branch is cleared
            // and account_no is set to null so GetBankInfo does nothing.
            if (ss.UserData.ToString() == "selectMerchantAll")
            {
                var jsonResult = (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ss.GetWebResponseBytes()));

                if ((int)jsonResult["code"] == Constant.request_success)
                {
                        account_no =  jsonResult["data"]["merchant"]["account_no"].ToString();

                        if (account_no=="")
                        {
                            Model.HasAccount = false;

                            Model.BankName = jsonResult["data"]["merchant"]["bank_name"].ToString();

                            Model.AccountNo = jsonResult["data"]["merchant"]["bank_account_no"].ToString();
                            // Clearing BranchName also fires Branch through OnValueChange, which
                            // hides the branch dropdown and resets m_Subbranch, so a branch must
                            // be chosen again before Send passes.
                            Model.BranchName = null;
                            account_no = null;
                        }
                        else
                        {
                            Model.HasAccount = true;
                        }
                    Model.name = jsonResult["data"]["merchant"]["name"].ToString();

                    Model.full_name = jsonResult["data"]["merchant"]["full_name"].ToString();

                    Model.social_credit_code = jsonResult["data"]["merchant"]["social_credit_code"].ToString();

                    Model.address = jsonResult["data"]["merchant"]["address"].ToString();

                    Model.legal_certification_no = jsonResult["data"]["merchant"]["legal_certification_no"].ToString();

                    Model.legal_name = jsonResult["data"]["merchant"]["legal_name"].ToString();
                    
                    Model.contact_mobile = jsonResult["data"]["merchant"]["contact_mobile"].ToString();

                    Model.contact_email = jsonResult["data"]["merchant"]["contact_email"].ToString();

                    // Both URL kinds are restored for all seven slots, so Send's _oss checks pass
                    // without new uploads.
                    m_Dic["legal_certification_front_photo_oss"] =jsonResult["data"]["merchantPhoto"]["legal_certification_front_photo_oss"].ToString();

                    m_Dic["legal_certification_back_photo_oss"] =jsonResult["data"]["merchantPhoto"]["legal_certification_back_photo_oss"].ToString();

                    m_Dic["group_photo"] =jsonResult["data"]["merchantPhoto"]["group_photo"].ToString();

                    m_Dic["indoor_photo_oss"] =jsonResult["data"]["merchantPhoto"]["indoor_photo_oss"].ToString();

                    m_Dic["bank_card_front_photo_oss"] =jsonResult["data"]["merchantPhoto"]["bank_card_front_photo_oss"].ToString();

                    m_Dic["license_code_photo_oss"] =jsonResult["data"]["merchantPhoto"]["license_code_photo_oss"].ToString();

                    m_Dic["group_photo_oss"] =jsonResult["data"]["merchantPhoto"]["group_photo_oss"].ToString();

                    m_Dic["legal_certification_front_photo"] =jsonResult["data"]["merchantPhoto"]["legal_certification_front_photo"].ToString();

                    m_Dic["door_head_photo_oss"] =jsonResult["data"]["merchantPhoto"]["door_head_photo_oss"].ToString();

                    m_Dic["indoor_photo"] =jsonResult["data"]["merchantPhoto"]["indoor_photo"].ToString();

                    m_Dic["door_head_photo"] =jsonResult["data"]["merchantPhoto"]["door_head_photo"].ToString();

                    m_Dic["license_code_photo"] =jsonResult["data"]["merchantPhoto"]["license_code_photo"].ToString();

                    m_Dic["legal_certification_back_photo"] =jsonResult["data"]["merchantPhoto"]["legal_certification_back_photo"].ToString();

                    m_Dic["bank_card_front_photo"] =jsonResult["data"]["merchantPhoto"]["bank_card_front_photo"].ToString();

                    // Each stored OSS image is downloaded under the tag whose number matches its
                    // slot, 1 licence through 7 group photo; the OssPicImg branches below put the
                    // bytes into the matching RawImage.
                    GameEntry.WebRequest.AddWebRequest(m_Dic["license_code_photo_oss"],"OssPicImg1");

                    GameEntry.WebRequest.AddWebRequest(m_Dic["legal_certification_front_photo_oss"],"OssPicImg2");

                    GameEntry.WebRequest.AddWebRequest(m_Dic["legal_certification_back_photo_oss"],"OssPicImg3");

                    GameEntry.WebRequest.AddWebRequest(m_Dic["bank_card_front_photo_oss"],"OssPicImg4");

                    GameEntry.WebRequest.AddWebRequest(m_Dic["door_head_photo_oss"],"OssPicImg5");

                    GameEntry.WebRequest.AddWebRequest(m_Dic["indoor_photo_oss"],"OssPicImg6");

                    GameEntry.WebRequest.AddWebRequest(m_Dic["group_photo_oss"],"OssPicImg7");
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonResult["message"].ToString(), TipType.Failure);
                }
            }

            if (ss.UserData.ToString() == "OssPicImg1")
            {
                var bytes = ss.GetWebResponseBytes();

                // The 10×10 size is only a starting value; Unity's LoadImage replaces it with the
                // decoded image's own size.
                var texture2D = new Texture2D(10, 10);

                texture2D.LoadImage(bytes);

                m_BusinessLicense.texture = texture2D;

                m_BusinessLicense.enabled = true;
            }

            if (ss.UserData.ToString() == "OssPicImg2")
            {
                var bytes = ss.GetWebResponseBytes();

                var texture2D = new Texture2D(10, 10);

                texture2D.LoadImage(bytes);

                m_LegalPersonPositive.texture = texture2D;

                m_LegalPersonPositive.enabled = true;
            }

            if (ss.UserData.ToString() == "OssPicImg3")
            {
                var bytes = ss.GetWebResponseBytes();

                var texture2D = new Texture2D(10, 10);

                texture2D.LoadImage(bytes);

                m_LegalPersonBack.texture = texture2D;

                m_LegalPersonBack.enabled = true;
            }

            if (ss.UserData.ToString() == "OssPicImg4")
            {
                var bytes = ss.GetWebResponseBytes();

                var texture2D = new Texture2D(10, 10);

                texture2D.LoadImage(bytes);

                m_BankCardPositive.texture = texture2D;

                m_BankCardPositive.enabled = true;
            }

            if (ss.UserData.ToString() == "OssPicImg5")
            {
                var bytes = ss.GetWebResponseBytes();

                var texture2D = new Texture2D(10, 10);

                texture2D.LoadImage(bytes);

                m_DoorwayPhoto.texture = texture2D;

                m_DoorwayPhoto.enabled = true;
            }

            if (ss.UserData.ToString() == "OssPicImg6")
            {
                var bytes = ss.GetWebResponseBytes();

                var texture2D = new Texture2D(10, 10);

                texture2D.LoadImage(bytes);

                m_StorePhoto.texture = texture2D;

                m_StorePhoto.enabled = true;
            }

            if (ss.UserData.ToString() == "OssPicImg7")
            {
                var bytes = ss.GetWebResponseBytes();

                var texture2D = new Texture2D(10, 10);

                texture2D.LoadImage(bytes);

                m_ResponsiblePhoto.texture = texture2D;

                m_ResponsiblePhoto.enabled = true;
            }

            // Third step of a photo upload: the resized copy requested in OnSendOssSuccess is
            // forwarded, and its reply comes back under "UpLoad", where SetImageUrl stores the
            // display URL.
            if (ss.UserData.ToString() == "oss")
            {
                WebUtility.SendToIncoming(ss.GetWebResponseBytes(), "UpLoad");
            }
        }

        /// <summary>
        /// Stores the clicked branch and writes its name into the model. Down2 is cleared after
        /// BranchName is set, so the dropdown ends hidden even though the name change runs Branch,
        /// which opens it.
        /// </summary>
        private void Select(ItemContext obj)
        {
            var bankNameItem = obj as BankNameItem;
            m_Subbranch = bankNameItem.BranchBank;

            Model.BranchName = bankNameItem.Text;
            Model.Down2 = false;
        }

        /// <summary>
        /// Shows m_Tex in the slot numbered by m_Type and stores the OSS URL under that slot's _oss
        /// key. A value outside 1–7 does nothing.
        /// </summary>
        private void SetImage(string oss)
        {
            switch (m_Type)
            {
                case 1:
                    m_BusinessLicense.enabled = true;
                    m_BusinessLicense.texture = m_Tex;
                    m_Dic["license_code_photo_oss"] = oss;
                    break;
                case 2:
                    m_LegalPersonPositive.enabled = true;
                    m_LegalPersonPositive.texture = m_Tex;
                    m_Dic["legal_certification_front_photo_oss"] = oss;
                    break;
                case 3:
                    m_LegalPersonBack.enabled = true;
                    m_LegalPersonBack.texture = m_Tex;
                    m_Dic["legal_certification_back_photo_oss"] = oss;
                    break;
                case 4:
                    m_BankCardPositive.enabled = true;
                    m_BankCardPositive.texture = m_Tex;
                    m_Dic["bank_card_front_photo_oss"] = oss;
                    break;
                case 5:
                    m_DoorwayPhoto.enabled = true;
                    m_DoorwayPhoto.texture = m_Tex;
                    m_Dic["door_head_photo_oss"] = oss;
                    break;
                case 6:
                    m_StorePhoto.enabled = true;
                    m_StorePhoto.texture = m_Tex;
                    m_Dic["indoor_photo_oss"] = oss;
                    break;
                case 7:
                    m_ResponsiblePhoto.enabled = true;
                    m_ResponsiblePhoto.texture = m_Tex;
                    m_Dic["group_photo_oss"] = oss;
                    break;
            }
        }

        /// <summary>
        /// Stores the display URL from the UpLoad reply under the non-_oss key of slot m_Type,
        /// using the same 1–7 numbering as SetImage.
        /// </summary>
        private void SetImageUrl(string url)
        {
            switch (m_Type)
            {
                case 1:
                    m_Dic["license_code_photo"] = url;
                    break;
                case 2:
                    m_Dic["legal_certification_front_photo"] = url;
                    break;
                case 3:
                    m_Dic["legal_certification_back_photo"] = url;
                    break;
                case 4:
                    m_Dic["bank_card_front_photo"] = url;
                    break;
                case 5:
                    m_Dic["door_head_photo"] = url;
                    break;
                case 6:
                    m_Dic["indoor_photo"] = url;
                    break;
                case 7:
                    m_Dic["group_photo"] = url;
                    break;
            }
        }

        /// <summary>
        /// Picks an image of the legal person's certificate and posts it for recognition; m_IDType
        /// is set inside the callback so the merchantLicenseCode reply reads the certificate
        /// fields.
        /// </summary>
        public void LegalPerson()
        {
            var dic = new Dictionary<string, object>();

            GameEntry.Image.GetImage(tex =>
            {
                m_IDType = 1;
                var bytes = tex.EncodeToJPG();
                dic.Add("sign", WebUtility.Sign);
                dic.Add("type", "certification");
                WebUtility.Post(dic, bytes, "merchantLicenseCode", false);
                GameEntry.UI.OpenLoading();
            });
        }

        /// <summary>
        /// Same as LegalPerson but for the business licence: m_IDType 2 makes the reply fill the
        /// social credit code, legal name and full name.
        /// </summary>
        public void BusinessLicenseId()
        {
            var dic = new Dictionary<string, object>();

            GameEntry.Image.GetBusiness(tex =>
            {
                m_IDType = 2;
                var bytes = tex.EncodeToJPG();
                dic.Add("sign", WebUtility.Sign);
                dic.Add("type", "license");
                WebUtility.Post(dic, bytes, "merchantLicenseCode", false);
                GameEntry.UI.OpenLoading();
            });
        }

        /// <summary>
        /// First step of a photo upload for slot i (1–7). The JPG goes to OSS tagged with i's text,
        /// and the texture and slot are kept for OnSendOssSuccess and SetImageUrl, which run when
        /// the upload replies.
        /// </summary>
        public void Image(int i)
        {
            GameEntry.Image.GetImage(tex =>
            {
                WebUtility.SendToOss(tex.EncodeToJPG(), i.ToString());

                m_Tex = tex;
                m_Type = i;
                GameEntry.UI.OpenLoading();
            });
        }

        /// <summary>
        /// Opens a category level: requests its children and extends the displayed path. From the
        /// default text, clicking "A" gives "A", then clicking "B" gives "A/B".
        /// </summary>
        private void ManagementSearch(ItemContext obj)
        {
            var managementItem = obj as ManagementItem;
            m_ManagementItem = managementItem;
            var dic = new Dictionary<string, object>();
            dic.Add("id", managementItem.Id);
            WebUtility.Post(dic, "GetClassification", false);


            if (Model.MerchantName == DefaultText)
            {
                Model.MerchantName = managementItem.Text;
            }
            else
            {
                Model.MerchantName += "/" + managementItem.Text;
            }
        }

        /// <summary>
        /// Returns the picker to the first level and resets the path text; mcc keeps whatever leaf
        /// was last chosen.
        /// </summary>
        public void ReturnFirst()
        {
            Model.MerchantName = DefaultText;
            Model.DownType = 1;
        }

        /// <summary>
        /// Validates the form in a fixed order and stops at the first problem, showing a tip and
        /// switching Model.Type to the group that holds it. Text fields, email and category use 1,
        /// photos 3, the seal 4 and bank details 2.
        /// </summary>
        public void Send()
        {
            if (string.IsNullOrEmpty(Model.social_credit_code))
            {
                GameEntry.UI.OpenTipPage("营业执照编号不能为空", TipType.Failure);
                Model.Type = 1;
                return;
            }

            if (string.IsNullOrEmpty(Model.full_name))
            {
                GameEntry.UI.OpenTipPage("商户名称不能为空", TipType.Failure);
                Model.Type = 1;
                return;
            }

            if (string.IsNullOrEmpty(Model.name))
            {
                GameEntry.UI.OpenTipPage("商户简称不能为空", TipType.Failure);
                Model.Type = 1;
                return;
            }

            if (string.IsNullOrEmpty(Model.address))
            {
                GameEntry.UI.OpenTipPage("详细地址不能为空", TipType.Failure);
                Model.Type = 1;
                return;
            }

            if (string.IsNullOrEmpty(Model.contact_mobile))
            {
                GameEntry.UI.OpenTipPage("联系人手机号不能为空", TipType.Failure);
                Model.Type = 1;
                return;
            }

            if (string.IsNullOrEmpty(Model.contact_email))
            {
                GameEntry.UI.OpenTipPage("联系人邮箱不能为空", TipType.Failure);
                Model.Type = 1;
                return;
            }

            // The email must be non-empty before this format check runs, so an empty address gets
            // the "cannot be empty" tip rather than this one.
            if (!EmailUtility.judgeEmailAddress(Model.contact_email))
            {
                GameEntry.UI.OpenTipPage("联系人邮箱有误", TipType.Failure);
                Model.Type = 1;
                return;
            }

            if (string.IsNullOrEmpty(mcc))
            {
                GameEntry.UI.OpenTipPage("经营类目不能为空", TipType.Failure);
                Model.Type = 1;
                return;
            }

            if (string.IsNullOrEmpty(Model.legal_name))
            {
                GameEntry.UI.OpenTipPage("法人姓名不能为空", TipType.Failure);
                Model.Type = 1;
                return;
            }

            if (string.IsNullOrEmpty(Model.legal_certification_no))
            {
                GameEntry.UI.OpenTipPage("法人身份证不能为空", TipType.Failure);
                Model.Type = 1;
                return;
            }

            // Only OSS keys are required; a slot counts as uploaded once SetImage or
            // selectMerchantAll has stored its _oss entry.
            if (!m_Dic.ContainsKey("license_code_photo_oss"))
            {
                GameEntry.UI.OpenTipPage("营业执照不能为空", TipType.Failure);
                Model.Type = 3;
                return;
            }

            if (!m_Dic.ContainsKey("legal_certification_front_photo_oss"))
            {
                GameEntry.UI.OpenTipPage("法人身份证正面不能为空", TipType.Failure);
                Model.Type = 3;
                return;
            }

            if (!m_Dic.ContainsKey("legal_certification_back_photo_oss"))
            {
                GameEntry.UI.OpenTipPage("法人身份证反面不能为空", TipType.Failure);
                Model.Type = 3;
                return;
            }

            if (!m_Dic.ContainsKey("bank_card_front_photo_oss"))
            {
                GameEntry.UI.OpenTipPage("银行卡正面不能为空", TipType.Failure);
                Model.Type = 3;
                return;
            }

            if (!m_Dic.ContainsKey("door_head_photo_oss"))
            {
                GameEntry.UI.OpenTipPage("门头照不能为空", TipType.Failure);
                Model.Type = 3;
                return;
            }

            if (!m_Dic.ContainsKey("indoor_photo_oss"))
            {
                GameEntry.UI.OpenTipPage("店内照不能为空", TipType.Failure);
                Model.Type = 3;
                return;
            }

            if (!m_Dic.ContainsKey("group_photo_oss"))
            {
                GameEntry.UI.OpenTipPage("负责人合照不能为空", TipType.Failure);
                Model.Type = 3;
                return;
            }

            if (m_OfficialSealTex == null)
            {
                GameEntry.UI.OpenTipPage("公章不能为空", TipType.Failure);
                Model.Type = 4;
                return;
            }

            // Bank name, branch and settlement account are required only when the merchant has no
            // existing account, matching the bank fields FileUpload adds.
            if (!Model.HasAccount)
            {
                if (string.IsNullOrEmpty(Model.BankName))
                {
                    GameEntry.UI.OpenTipPage("银行名称不能为空", TipType.Failure);
                    Model.Type = 2;
                    return;
                }

                if (string.IsNullOrEmpty(m_Subbranch.ID))
                {
                    GameEntry.UI.OpenTipPage("分行不能为空", TipType.Failure);
                    Model.Type = 2;
                    return;
                }

                if (string.IsNullOrEmpty(Model.AccountNo))
                {
                    GameEntry.UI.OpenTipPage("结算账户不能为空", TipType.Failure);
                    Model.Type = 2;
                    return;
                }
            }

            // All checks passed: starts the capture and shows loading. The rest of the submission
            // happens in the OnGetTexture, FileDone and FileUpload handlers, and the
            // MerchantSignin or ReInsertMerchantSignin reply closes loading.
            m_TestCapCamera.CapAlphaCam();

            GameEntry.UI.OpenLoading();
        }

        /// <summary>
        /// Requests the existing account's bank details; does nothing while account_no is null,
        /// i.e. for a merchant without an account.
        /// </summary>
        public void GetBankInfo()
        {
            if (account_no == null)
            {
                return;
            }

            var dic = new Dictionary<string, object>();

            dic.Add("account_no", account_no);

            WebUtility.Post(dic, "zBankAccountInfo", false);
        }

        /// <summary>
        /// Picks the seal image, strips its border and keeps the result both for display and for
        /// OnGetTexture, which merges it into the document.
        /// </summary>
        public void OfficialSeal()
        {
            GameEntry.Image.GetImage(tex =>
            {
                tex=RemoveBorderUtility.RemoveBorder(tex);
                m_OfficialSealTex = tex;
                m_OfficialSeal.texture = tex;
                m_OfficialSeal.enabled = true;
                GameEntry.UI.OpenTipPage("上传成功", TipType.Success);
            });
        }

        #endregion
    }
}
