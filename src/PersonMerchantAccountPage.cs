/*
 * Drives a form for filing or editing a personal merchant account application, gathering business,
 * identity, bank and photo data and submitting it to the backend through WebUtility posts. Every
 * server reply comes back through OnWebRequestSuccess, which branches on the request tag (the
 * UserData string) to fill the Model, the photo slots or the shared m_Dic of photo URLs. Opening
 * the page subscribes the event handlers and starts the business-category lookup, and closing it
 * unsubscribes them. Photo uploads depend on m_Type staying unchanged from Image() until the
 * "UpLoad" reply. Submission is a chain: Send validates, starts a camera capture, then
 * OnGetTexture, FileDone and FileUpload each start the next step, ending in a sign-in post.
 */
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace StarForce
{
    public partial class PersonMerchantAccountPage : UGuiFormPage<PersonMerchantAccountPage, PersonMerchantAccountPageModel>
    {
        /// <summary>
        /// Null means no existing account. It is set from a string userData or from the
        /// selectMerchantAll reply, and GetBankInfo does nothing while it is null.
        /// </summary>
        private string account_no;
        /// <summary>
        /// Category code sent as "mcc". It is set only when the chosen category has no children
        /// (see the GetClassification branch), and Send refuses to submit while it is empty.
        /// </summary>
        private string mcc;
        /// <summary>
        /// Branch bank chosen from the getBankNo list in Select. Branch resets it to default when
        /// the branch name is cleared; Send checks its ID and FileUpload sends its No.
        /// </summary>
        private BranchBank m_Subbranch;
        /// <summary>
        /// Placeholder shown in the category breadcrumb. ManagementSearch compares MerchantName
        /// against it to decide whether to start a new path or append to one.
        /// </summary>
        public const string DefaultText = "请选择一个类目";

        /// <summary>
        /// 当与UI交互时会被调用
        /// </summary>
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            var sparm = new Dictionary<string, object>();

            //进入页面后的判断
            if (userData != null)
            {
                // A MerchantMsg means an earlier application is being edited. Its out_trade_no is
                // stored so FileUpload later posts ReInsertMerchantSignin, and the full record is
                // fetched; HasAccount and account_no are settled only when that reply arrives.
                if (userData is MerchantMsg)
                {
                    MerchantMsg msg = (MerchantMsg)userData;

                    out_trade_no = msg.out_trade_no;

                    sparm.Add("out_trade_no", out_trade_no);

                    WebUtility.Post(sparm, "selectMerchantAll");
                }
                else
                {
                    // Any other non-null userData is treated as an existing account number. The
                    // cast uses as, so a non-string value leaves account_no null while HasAccount
                    // is still set to true.
                    account_no = userData as string;
                    out_trade_no = string.Empty;
                    Model.HasAccount = true;
                }                
            }
            else
            {
                // Fresh application with no account: HasAccount false makes Send require bank
                // name, branch and account number, and makes FileUpload include the bank fields.
                account_no = null;
                out_trade_no = string.Empty;
                Model.HasAccount = false;
            }

            // Down2 controls the branch dropdown. It starts hidden; Branch shows it only once a
            // non-empty branch name is typed.
            Model.Down2 = false;
            Model.BranchNameProperty.OnValueChange += Branch;
            Model.Type = 1;
            // ManagementItem1 must be empty before the "id" 0 request below, because the
            // GetClassification reply treats an empty first-level list as the signal to fill the
            // top level rather than a sub-level.
            Model.ManagementItem1.Clear();
            // A new dictionary is used so the out_trade_no entry posted for selectMerchantAll is
            // not carried into the category request.
            sparm = new Dictionary<string, object>();
            sparm.Add("sign", WebUtility.Sign);
            sparm.Add("id", "0");
            WebUtility.Post(sparm, "GetClassification");

            //注册合作上传Event
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            // Each subscription here has a matching Unsubscribe in OnClose, along with the
            // BranchNameProperty handler. Any event added here must also be removed there, or a
            // closed page would keep reacting to global events.
            GameEntry.Event.Subscribe(GetTexture2D.EventId, OnGetTexture);
            GameEntry.Event.Subscribe(FileDoneStateEventArgs.EventId, FileDone);
            GameEntry.Event.Subscribe(FileUploadToPngEventArgs.EventId, FileUpload);
            GameEntry.Event.Subscribe(SweepQrCodeEvent.EventId, OnSweepQR);
            GameEntry.Event.Subscribe(SendOssSuccessEvent.EventId, OnSendOssSuccess);
        }

        /// <summary>
        /// Change handler for BranchName. For a non-empty name it asks the server for matching
        /// branches, using the bank name and branch name joined by a space, e.g. "BankA" + "East"
        /// gives "BankA East". The reply fills Model.BankNameItem in the getBankNo branch.
        /// </summary>
        private void Branch()
        {
            // Clearing the name also clears the chosen branch, so Send's m_Subbranch.ID check
            // fails until a branch is picked again.
            if (string.IsNullOrEmpty(Model.BranchName))
            {
                Model.Down2 = false;
                m_Subbranch = default(BranchBank);
                return;
            }
            Model.Down2 = true;
            var parm = new Dictionary<string, object>();
            parm.Add("sign", WebUtility.Sign);
            parm.Add("bankName", Model.BankName + " " + Model.BranchName);
            WebUtility.Post(parm, "getBankNo");
        }

        /// <summary>
        /// 当取消与UI交互时会被调用
        /// </summary>
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            // Removing the handler matters because OnOpen adds it again on every open; without
            // this step, Branch would run once per past open.
            Model.BranchNameProperty.OnValueChange -= Branch;
            //取消注册合作上传Event
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Unsubscribe(GetTexture2D.EventId, OnGetTexture);
            GameEntry.Event.Unsubscribe(FileDoneStateEventArgs.EventId, FileDone);
            GameEntry.Event.Unsubscribe(FileUploadToPngEventArgs.EventId, FileUpload);
            GameEntry.Event.Unsubscribe(SweepQrCodeEvent.EventId, OnSweepQR);
            GameEntry.Event.Unsubscribe(SendOssSuccessEvent.EventId, OnSendOssSuccess);
        }

        /// <summary>
        /// Second step of a photo upload started by Image(). On success the picked texture is shown
        /// in the slot named by m_Type and its OSS URL is recorded; a resized copy is then fetched
        /// under the "oss" tag. On failure only the loading indicator is closed, and m_Dic is left
        /// unchanged.
        /// </summary>
        private void OnSendOssSuccess(object sender, GameEventArgs e)
        {
            SendOssSuccessEvent ee = e as SendOssSuccessEvent;
            if (ee == null)
            {
                return;
            }

            // The .png URL built from the event Guid is what SetImage stores under the slot's
            // *_oss key. Send and FileUpload later require this key.
            if (ee.Success)
            {
                //缩略图
                string url = Utility.Text.Format("http://img.merchant-portal.example/imageAuth/Image/{0}.png", ee.Guid);
                SetImage(url);

                //小文件
                string s = Utility.Text.Format("{0}?x-oss-process=image/auto-orient,1/resize,m_lfit,w_1080/format,jpg", url);
                // The query asks the image service to auto-orient the image, fit it within width
                // 1080 and return JPEG. The bytes come back in the "oss" branch of
                // OnWebRequestSuccess, which forwards them as "UpLoad".
                GameEntry.WebRequest.AddWebRequest(s, "oss");
            }
            else
            {
                // The loading indicator opened in Image() stays up through the "oss" and "UpLoad"
                // requests and is closed only here or in the "UpLoad" reply.
                GameEntry.UI.CloseLoading();//加载结束
            }    
        }

        /// <summary>
        /// Handles a scanned licence QR code. The decoded text is treated as a web address,
        /// fetched, and the returned HTML is parsed in the "SweepQR" branch of OnWebRequestSuccess.
        /// </summary>
        private void OnSweepQR(object sender, GameEventArgs e)
        {
            SweepQrCodeEvent ee = e as SweepQrCodeEvent;
            if (ee == null)
            {
                return;
            }
            // Substring(7, 10) needs at least 17 characters, which the length test guarantees
            // before the comparison runs. Only text whose characters 7 to 16 equal the fixed
            // marker is accepted; anything else, including null, shows the failure tip.
            if (ee.Result == null || ee.Result.Length < 17 || ee.Result.Substring(7, 10) != "gsxt.hnaic")
            {
                GameEntry.UI.OpenTipPage("上传的不是可识别的营业执照二维码", TipType.Failure);
                return;
            }
            

            GameEntry.WebRequest.AddWebRequest(ee.Result, "SweepQR");
        }

        /// <summary>
        /// Final step of submission. When the generated document has been uploaded under a Guid,
        /// this builds the full application payload from the Model, the category code, the
        /// Guid-based document pages and the photo URLs in m_Dic. It then posts either a new
        /// sign-in or a resubmission.
        /// </summary>
        private void FileUpload(object sender, GameEventArgs e)
        {
            FileUploadToPngEventArgs ee = e as FileUploadToPngEventArgs;
            if (ee == null)
            {
                return;
            }

            var parm = new Dictionary<string, object>();
            parm.Add("account_no", account_no);//账户号【modify时上传】
            // ToUpper makes the credit code uppercase in the payload. A null social_credit_code
            // would throw here, but Send already rejects an empty one before the chain starts.
            parm.Add("social_credit_code", Model.social_credit_code.ToUpper());//营业执照编号
            parm.Add("full_name", Model.full_name);//商户全称
            parm.Add("name", Model.name);//简称
            parm.Add("address", Model.address);//详细地址
            // The contact fields reuse the legal person's name and ID number, and tel reuses the
            // contact mobile, because the form collects no separate values for them.
            parm.Add("contact_name", Model.legal_name);//联系人姓名
            parm.Add("contact_mobile", Model.contact_mobile);//联系人手机号
            parm.Add("contact_email", Model.contact_email);//联系人邮箱
            parm.Add("contact_certification_type", "01");//联系人证件类型【01：身份证】
            parm.Add("contact_certification_no", Model.legal_certification_no);//联系人证件号
            parm.Add("mcc", mcc);//经营类目,参考同上
            parm.Add("legal_name", Model.legal_name);//法人姓名
            parm.Add("legal_certification_no", Model.legal_certification_no);//法人身份证
            parm.Add("legal_type", "01");//法人证件类型【01：身份证】
            parm.Add("tel", Model.contact_mobile);//固定电话
            parm.Add("merchant_types", "1");//商户类型【1：个人工商户，2：非工商个人，3：企业商户】

            List<additional_photo> list = new List<additional_photo>();
            var page1Url = Utility.Text.Format("http://img.merchant-portal.example/imageAuth/{0}/{1}.jpg", ee.Guid, 1);
            var page1Oss = Utility.Text.Format("oss://merchant-bucket/imageAuth/{0}/{1}.jpg", ee.Guid, 1);
            var page2Url = Utility.Text.Format("http://img.merchant-portal.example/imageAuth/{0}/{1}.jpg", ee.Guid, 2);
            var page2Oss = Utility.Text.Format("oss://merchant-bucket/imageAuth/{0}/{1}.jpg", ee.Guid, 2);
            var page3Url = Utility.Text.Format("http://img.merchant-portal.example/imageAuth/{0}/{1}.jpg", ee.Guid, 3);
            var page3Oss = Utility.Text.Format("oss://merchant-bucket/imageAuth/{0}/{1}.jpg", ee.Guid, 3);
            var page4Url = Utility.Text.Format("http://img.merchant-portal.example/imageAuth/{0}/{1}.jpg", ee.Guid, 4);
            var page4Oss = Utility.Text.Format("oss://merchant-bucket/imageAuth/{0}/{1}.jpg", ee.Guid, 4);
            var page5Url = Utility.Text.Format("http://img.merchant-portal.example/imageAuth/{0}/{1}.jpg", ee.Guid, 5);
            var page5Oss = Utility.Text.Format("oss://merchant-bucket/imageAuth/{0}/{1}.jpg", ee.Guid, 5);
            list.Add(new additional_photo("条码支付商户信息表", page1Url, page1Oss));
            list.Add(new additional_photo("结算账户指定书（修订版）", page2Url, page2Oss));
            list.Add(new additional_photo("基本存款账户信息", page3Url, page3Oss));
            list.Add(new additional_photo("环迅支付-《网络支付业务服务协议》-1", page4Url, page4Oss));
            list.Add(new additional_photo("环迅支付-《网络支付业务服务协议》-2", page5Url, page5Oss));
            parm.Add("additional_photo", list);//附加照片【list类型】

            // Display URLs fall back to "" when the "UpLoad" step never stored them. The *_oss
            // entries below are read without a fallback and would throw if missing; Send checks
            // all seven *_oss keys before starting the chain.
            string s_license_code_photo = "";
            if (m_Dic.ContainsKey("license_code_photo"))
            {
                s_license_code_photo = m_Dic["license_code_photo"];
            }
            parm.Add("license_code_photo", s_license_code_photo);//营业执照照片
            string s_legal_certification_front_photo = "";
            if (m_Dic.ContainsKey("legal_certification_front_photo"))
            {
                s_legal_certification_front_photo = m_Dic["legal_certification_front_photo"];
            }
            parm.Add("legal_certification_front_photo", s_legal_certification_front_photo);//身份证正面
            string s_legal_certification_back_photo = "";
            if (m_Dic.ContainsKey("legal_certification_back_photo"))
            {
                s_legal_certification_back_photo = m_Dic["legal_certification_back_photo"];
            }
            parm.Add("legal_certification_back_photo", s_legal_certification_back_photo);//身份证反面
            string s_bank_card_front_photo = "";
            if (m_Dic.ContainsKey("bank_card_front_photo"))
            {
                s_bank_card_front_photo = m_Dic["bank_card_front_photo"];
            }
            parm.Add("bank_card_front_photo", s_bank_card_front_photo);//银行卡正面
            string s_door_head_photo = "";
            if (m_Dic.ContainsKey("door_head_photo"))
            {
                s_door_head_photo = m_Dic["door_head_photo"];
            }
            parm.Add("door_head_photo", s_door_head_photo);//租赁合同
            string s_indoor_photo = "";
            if (m_Dic.ContainsKey("indoor_photo"))
            {
                s_indoor_photo = m_Dic["indoor_photo"];
            }
            parm.Add("indoor_photo", s_indoor_photo);//店内照
            string s_group_photo = "";
            if (m_Dic.ContainsKey("group_photo"))
            {
                s_group_photo = m_Dic["group_photo"];
            }
            parm.Add("group_photo", s_group_photo);//负责人合照
            parm.Add("group_photo_oss", m_Dic["group_photo_oss"]);//负责人合照

            parm.Add("indoor_photo_oss", m_Dic["indoor_photo_oss"]);//店内照
            parm.Add("door_head_photo_oss", m_Dic["door_head_photo_oss"]);//租赁合同
            parm.Add("bank_card_front_photo_oss", m_Dic["bank_card_front_photo_oss"]);//银行卡正面
            parm.Add("legal_certification_back_photo_oss", m_Dic["legal_certification_back_photo_oss"]);//身份证反面
            parm.Add("license_code_photo_oss", m_Dic["license_code_photo_oss"]);//营业执照照片
            parm.Add("legal_certification_front_photo_oss", m_Dic["legal_certification_front_photo_oss"]);//身份证正面

            // Bank fields are sent only for an application without an account. This matches the
            // bank checks in Send, which run only when HasAccount is false.
            if (!Model.HasAccount)
            {
                parm.Add("bank_code", m_Subbranch.No);//总行联行号
                parm.Add("bank_account_no", Model.AccountNo);//银行账户
                parm.Add("bank_name", Model.BankName);//开户银行名替换当前的Model.AccountNo
            }

            // A non-empty out_trade_no comes only from a MerchantMsg passed to OnOpen, so edits go
            // to the resubmit endpoint with that number, and new applications go to
            // MerchantSignin.
            if (!string.IsNullOrEmpty(out_trade_no))
            {
                parm.Add("out_trade_no", out_trade_no);
                WebUtility.Post(parm, "ReInsertMerchantSignin", true);
            }                
            else
            {
                WebUtility.Post(parm, "MerchantSignin", true);
            }
                         
        }

        /// <summary>
        /// Photo URLs for the application. Keys ending in _oss hold the OSS image path set by
        /// SetImage or the selectMerchantAll reply; the matching keys without the suffix hold the
        /// URL returned by "UpLoad". The field lives for the page instance and is not cleared in
        /// OnOpen or OnClose.
        /// </summary>
        private readonly Dictionary<string, string> m_Dic = new Dictionary<string, string>();

        /// <summary>
        /// Runs after the generated document is ready. It asks AliOssUp for an upload key under the
        /// social credit code as a Doc upload, which continues the submission chain toward
        /// FileUpload.
        /// </summary>
        private void FileDone(object sender, GameEventArgs e)
        {
            FileDoneStateEventArgs ee = e as FileDoneStateEventArgs;
            if (ee == null)
            {
                return;
            }
            
            // The credit code groups the uploaded document. Send guarantees it is non-empty before
            // the chain starts.
            GameEntry.AliOssUp.GetKey(Model.social_credit_code, OSSType.Doc);
        }

        /// <summary>
        /// Receives the camera capture started by Send (CapAlphaCam). It fills a document template
        /// with the applicant's details and passes the capture to GameEntry.Doc.ReadDoc as PNG
        /// bytes.
        /// </summary>
        private void OnGetTexture(object sender, GameEventArgs e)
        {
            GetTexture2D ee = e as GetTexture2D;
            if (ee == null)
            {
                return;
            }

            // A null texture means the capture failed. The loading indicator from Send is closed
            // and the chain stops here, so nothing is submitted.
            if (ee.Texture2D == null)
            {
                GameEntry.UI.CloseLoading(this);
                GameEntry.UI.OpenTipPage("获取签名失败", TipType.Failure);
                return;
            }

            // This local dictionary maps template placeholders to values. It hides the m_Dic
            // field, so the photo URLs are not touched. Each placeholder appears once, so Add
            // never meets a duplicate.
            var m_Dic = new Dictionary<string, string>();

            m_Dic.Add("{name}", Model.legal_name);
            m_Dic.Add("{merchantname}", Model.full_name);
            m_Dic.Add("{merchantno}", Model.social_credit_code);
            m_Dic.Add("{bankcont}", Model.AccountNo);

            // The date parts are not zero-padded; for 5 March the placeholders become "3" and "5"
            // for month and day.
            m_Dic.Add("{y}", DateTime.Now.Year.ToString());
            m_Dic.Add("{m}", DateTime.Now.Month.ToString());
            m_Dic.Add("{d}", DateTime.Now.Day.ToString());

            m_Dic.Add("{address}", Model.address);
            m_Dic.Add("{phone}", Model.contact_mobile);

            m_Dic.Add("{bankname2}", Model.BankName);
            m_Dic.Add("{bankcont2}", Model.AccountNo);
            m_Dic.Add("{name2}", Model.legal_name);

            // ReadDoc receives the filled placeholders and the capture as PNG; the third argument
            // is passed as null.
            GameEntry.Doc.ReadDoc(m_Dic, ee.Texture2D.EncodeToPNG(), null);
        }

        /// <summary>
        /// 处理网络请求成功的返回消息
        /// </summary>
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            // Every request tag is tested in turn with separate ifs, so a reply matches at most
            // one branch as long as tags stay distinct. A direct cast is used, so this handler
            // expects only WebRequestSuccessEventArgs under this event id.
            WebRequestSuccessEventArgs ee = (WebRequestSuccessEventArgs)e;
            // Category tree lookup. The first reply (ManagementItem1 empty) fills the top level;
            // later replies, triggered by ManagementSearch, fill the second list or end the
            // selection. For example, picking "Food" then a child "Snacks" with no children sets
            // mcc to the Snacks id and MerchantCategory to "Food/Snacks".
            if (ee.UserData.ToString() == "GetClassification")//获取经营类目
            {
                JObject jObject = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ee.GetWebResponseBytes()));

                if ((int)jObject["code"] == Constant.request_success)
                {
                    // Emptiness of ManagementItem1 is the only signal for a top-level reply. This
                    // is why OnOpen clears it before requesting id 0.
                    if (Model.ManagementItem1.Count <= 0)//等于0就是第一次进来 大于0就不是
                    {
                        for (int i = 0; i < jObject["data"].Count(); i++)
                        {
                            ManagementItem managementItem = new ManagementItem();

                            managementItem.Text = jObject["data"][i]["name"].ToString();
                            managementItem.Id = jObject["data"][i]["id"].ToString();
                            managementItem.OnItemClick += ManagementSearch;
                            Model.ManagementItem1.Add(managementItem);
                        }
                        
                        Model.DownType = 1;
                        Model.MerchantName = DefaultText;

                    }
                    else
                    {            
                        // ManagementItem2 is rebuilt on each lower-level reply, so it shows only
                        // the children of the item last clicked.
                        Model.ManagementItem2.Clear();

                        // No children means the clicked item is a leaf. Its id becomes mcc and the
                        // breadcrumb already built in ManagementSearch becomes the chosen
                        // category. The dropdown closes and the list stays empty.
                        if (jObject["data"].Any() == false)
                        {
                            mcc = m_ManagementItem.Id;
                            Model.Down = false;
                            Model.MerchantCategory = Model.MerchantName;

                            return;
                        }

                        for (int i = 0; i < jObject["data"].Count(); i++)
                        {
                            ManagementItem managementItem = new ManagementItem();

                            managementItem.Text = jObject["data"][i]["name"].ToString();
                            managementItem.Id = jObject["data"][i]["id"].ToString();
                            managementItem.OnItemClick += ManagementSearch;
                            Model.ManagementItem2.Add(managementItem);
                        }

                        Model.DownType = 2;
                    }
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jObject["message"].ToString(), TipType.Failure);
                }
            }

            // Reply to SendToIncoming from the "oss" branch, the last step of a photo upload. It
            // closes the loading indicator and, on success, stores the returned picture URL for
            // the slot still held in m_Type.
            if (ee.UserData.ToString() == "UpLoad")
            {
                JObject jObject = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ee.GetWebResponseBytes()));
                GameEntry.UI.CloseLoading();//加载结束
                // Unlike the other branches, this reply is judged by a boolean "result" field, not
                // by "code".
                if ((bool)jObject["result"])
                {
                    GameEntry.UI.OpenTipPage("上传成功", TipType.Success);
                    SetImageUrl(jObject["data"]["pic"].ToString());
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jObject["message"].ToString(), TipType.Failure);
                }
            }

            if (ee.UserData.ToString() == "getBankNo")//获取开户银行分行联行号
            {
                JObject jObject = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ee.GetWebResponseBytes()));

                if ((int)jObject["code"] == Constant.request_success)
                {
                    // The "data" field holds JSON as text, so it is parsed a second time before
                    // the branch rows are read from data.rows.
                    JObject jObject1 = (JObject)JsonConvert.DeserializeObject(jObject["data"].ToString());

                    Model.BankNameItem.Clear();
                    for (int i = 0; i < jObject1["data"]["rows"].Count(); i++)
                    {
                        BankNameItem bankNameItem = new BankNameItem();
                        // Each row becomes a BranchBank built from its name, code and
                        // license_code. Clicking it calls Select, which records the branch for
                        // Send and FileUpload.
                        bankNameItem.BranchBank = new BranchBank(jObject1["data"]["rows"][i]["name"].ToString(), jObject1["data"]["rows"][i]["code"].ToString(), jObject1["data"]["rows"][i]["license_code"].ToString());
                        bankNameItem.Text = bankNameItem.BranchBank.Name;
                        bankNameItem.OnItemClick += Select;
                        Model.BankNameItem.Add(bankNameItem);
                    }
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jObject["message"].ToString(), TipType.Failure);
                }
            }

            // Reply to GetBankInfo. It fills the display fields for the existing account's bank
            // and settlement details from the response data.
            if (ee.UserData.ToString() == "zBankAccountInfo")//反查银行签约账户信息
            {
                JObject jObject = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ee.GetWebResponseBytes()));

                if ((int)jObject["code"] == Constant.request_success)
                {
                    Model.BankName = jObject["data"]["open_bank_name"].ToString();
                    Model.AccountNo = jObject["data"]["extra_account_no"].ToString();
                    Model.SettlementBank = jObject["data"]["bank_name"].ToString();
                    Model.SettlementAccount = jObject["data"]["bank_account_no"].ToString();
                    Model.Phone = jObject["data"]["mobile"].ToString();
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jObject["message"].ToString(), TipType.Failure);
                }
            }

            // Reply to a new application. Loading is closed first so the indicator clears on both
            // outcomes; on success the page closes and a notification confirms the application.
            if (ee.UserData.ToString() == "MerchantSignin")
            {
                GameEntry.UI.CloseLoading(this);//加载结束
                JObject jObject = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ee.GetWebResponseBytes()));

                if ((int)jObject["code"] == Constant.request_success)
                {
                    GameEntry.UI.CloseUIForm(this);
                    GameEntry.NotificationTest.MessagePush("提交成功", "您的开户申请已经提交", 3);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jObject["message"].ToString(), TipType.Failure);
                }
            }

            // Same handling as MerchantSignin, for a resubmission of an edited application.
            if (ee.UserData.ToString() == "ReInsertMerchantSignin")
            {
                GameEntry.UI.CloseLoading(this);//加载结束
                JObject jObject = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ee.GetWebResponseBytes()));

                if ((int)jObject["code"] == Constant.request_success)
                {
                    GameEntry.UI.CloseUIForm(this);
                    GameEntry.NotificationTest.MessagePush("提交成功", "您的修改申请已经提交", 3);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jObject["message"].ToString(), TipType.Failure);
                }
            }

            if (ee.UserData.ToString() == "merchantLicenseCode")
            {
                JObject jObject = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ee.GetWebResponseBytes()));

                GameEntry.UI.CloseLoading(this);//加载结束

                if ((int)jObject["code"] == Constant.request_success)
                {
                    // m_IDType records which recognition started this request: 1 from LegalPerson
                    // (ID card), 2 from BusinessLicenseId (licence). Each fills only the fields
                    // its document provides; any other value fills nothing, but the success tip
                    // still shows.
                    switch (m_IDType)
                    {
                        case 1:
                            Model.legal_name = jObject["data"]["legalName"].ToString();
                            Model.legal_certification_no = jObject["data"]["legalCertificationNo"].ToString();
                            Model.address = jObject["data"]["registeredAddress"].ToString();
                            Model.full_name = jObject["data"]["fullName"].ToString();
                            break;
                        case 2:
                            Model.social_credit_code = jObject["data"]["socialCreditCode"].ToString();
                            Model.legal_name = jObject["data"]["legalName"].ToString();
                            Model.full_name = jObject["data"]["fullName"].ToString();
                            break;
                    }

                    GameEntry.UI.OpenTipPage("提交成功", TipType.Success);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jObject["message"].ToString(), TipType.Failure);
                }
            }

            // Parses the page fetched by OnSweepQR. Each GetValueAnd call reads the text between a
            // start and an end marker. The markers must match the page's markup exactly, including
            // the HTML entity and tags.
            if (ee.UserData.ToString() == "SweepQR")
            {
                string html = Utility.Converter.GetString(ee.GetWebResponseBytes());

                // The labels differ by entity type: when the type text contains "公司" (company) the
                // legal representative and domicile labels are read, otherwise the operator and
                // business premises labels.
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

            // Reply to the MerchantMsg path in OnOpen. It restores an earlier application into the
            // Model and m_Dic and downloads its seven photos for display.
            if (ee.UserData.ToString() == "selectMerchantAll")
            {
                JObject jObject = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ee.GetWebResponseBytes()));

                if ((int)jObject["code"] == Constant.request_success)
                {
                    account_no = jObject["data"]["merchant"]["account_no"].ToString();

                    // An empty account_no means the earlier application has no account. The page
                    // switches to the no-account mode: account_no becomes null so GetBankInfo is
                    // skipped, and the stored bank details are loaded for editing. Setting
                    // BranchName to null clears the branch through Branch, so a branch must be
                    // picked again before Send passes.
                    if (account_no == "")
                    {
                        Model.HasAccount = false;
                        account_no = null;
                        Model.BankName = jObject["data"]["merchant"]["bank_name"].ToString();
                        Model.AccountNo = jObject["data"]["merchant"]["bank_account_no"].ToString();
                        Model.BranchName = null;
                    }
                    else
                    {
                        Model.HasAccount = true;
                    }

                    Model.name = jObject["data"]["merchant"]["name"].ToString();
                    Model.full_name = jObject["data"]["merchant"]["full_name"].ToString();
                    Model.social_credit_code = jObject["data"]["merchant"]["social_credit_code"].ToString();
                    Model.address = jObject["data"]["merchant"]["address"].ToString();
                    Model.legal_certification_no = jObject["data"]["merchant"]["legal_certification_no"].ToString();
                    Model.legal_name = jObject["data"]["merchant"]["legal_name"].ToString();
                    Model.contact_mobile = jObject["data"]["merchant"]["contact_mobile"].ToString();
                    Model.contact_email = jObject["data"]["merchant"]["contact_email"].ToString();

                    // All fourteen photo keys are written with the indexer, replacing any earlier
                    // values. All seven *_oss keys that Send requires are therefore present after
                    // this reply.
                    m_Dic["legal_certification_front_photo_oss"] = jObject["data"]["merchantPhoto"]["legal_certification_front_photo_oss"].ToString();
                    m_Dic["legal_certification_back_photo_oss"] = jObject["data"]["merchantPhoto"]["legal_certification_back_photo_oss"].ToString();
                    m_Dic["group_photo"] = jObject["data"]["merchantPhoto"]["group_photo"].ToString();
                    m_Dic["indoor_photo_oss"] = jObject["data"]["merchantPhoto"]["indoor_photo_oss"].ToString();
                    m_Dic["bank_card_front_photo_oss"] = jObject["data"]["merchantPhoto"]["bank_card_front_photo_oss"].ToString();
                    m_Dic["license_code_photo_oss"] = jObject["data"]["merchantPhoto"]["license_code_photo_oss"].ToString();
                    m_Dic["group_photo_oss"] = jObject["data"]["merchantPhoto"]["group_photo_oss"].ToString();
                    m_Dic["legal_certification_front_photo"] = jObject["data"]["merchantPhoto"]["legal_certification_front_photo"].ToString();
                    m_Dic["door_head_photo_oss"] = jObject["data"]["merchantPhoto"]["door_head_photo_oss"].ToString();
                    m_Dic["indoor_photo"] = jObject["data"]["merchantPhoto"]["indoor_photo"].ToString();
                    m_Dic["door_head_photo"] = jObject["data"]["merchantPhoto"]["door_head_photo"].ToString();
                    m_Dic["license_code_photo"] = jObject["data"]["merchantPhoto"]["license_code_photo"].ToString();
                    m_Dic["legal_certification_back_photo"] = jObject["data"]["merchantPhoto"]["legal_certification_back_photo"].ToString();
                    m_Dic["bank_card_front_photo"] = jObject["data"]["merchantPhoto"]["bank_card_front_photo"].ToString();

                    // The tags OssPicImg1 to OssPicImg7 follow the same slot order as m_Type in
                    // SetImage: licence, ID front, ID back, bank card, doorway, store,
                    // responsible-person photo. The branches below rely on this order.
                    GameEntry.WebRequest.AddWebRequest(m_Dic["license_code_photo_oss"], "OssPicImg1");
                    GameEntry.WebRequest.AddWebRequest(m_Dic["legal_certification_front_photo_oss"], "OssPicImg2");
                    GameEntry.WebRequest.AddWebRequest(m_Dic["legal_certification_back_photo_oss"], "OssPicImg3");
                    GameEntry.WebRequest.AddWebRequest(m_Dic["bank_card_front_photo_oss"], "OssPicImg4");
                    GameEntry.WebRequest.AddWebRequest(m_Dic["door_head_photo_oss"], "OssPicImg5");
                    GameEntry.WebRequest.AddWebRequest(m_Dic["indoor_photo_oss"], "OssPicImg6");
                    GameEntry.WebRequest.AddWebRequest(m_Dic["group_photo_oss"], "OssPicImg7");
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jObject["message"].ToString(), TipType.Failure);
                }
            }

            if (ee.UserData.ToString() == "OssPicImg1")
            {
                byte[] bytes = ee.GetWebResponseBytes();
                // The 10x10 size is only a starting size; Texture2D.LoadImage resizes the texture
                // to match the decoded image.
                Texture2D texture = new Texture2D(10, 10); 
                texture.LoadImage(bytes);
                m_BusinessLicense.texture = texture;
                m_BusinessLicense.enabled = true;
                
            }

            if (ee.UserData.ToString() == "OssPicImg2")
            {
                byte[] bytes = ee.GetWebResponseBytes();
                Texture2D texture = new Texture2D(10, 10);
                texture.LoadImage(bytes);
                m_LegalPersonPositive.texture = texture;
                m_LegalPersonPositive.enabled = true;
            }

            if (ee.UserData.ToString() == "OssPicImg3")
            {
                byte[] bytes = ee.GetWebResponseBytes();
                Texture2D texture = new Texture2D(10, 10);
                texture.LoadImage(bytes);
                m_LegalPersonBack.texture = texture;
                m_LegalPersonBack.enabled = true;
            }

            if (ee.UserData.ToString() == "OssPicImg4")
            {
                byte[] bytes = ee.GetWebResponseBytes();
                Texture2D texture = new Texture2D(10, 10);
                texture.LoadImage(bytes);
                m_BankCardPositive.texture = texture;
                m_BankCardPositive.enabled = true;
            }

            if (ee.UserData.ToString() == "OssPicImg5")
            {
                byte[] bytes = ee.GetWebResponseBytes();
                Texture2D texture = new Texture2D(10, 10);
                texture.LoadImage(bytes);
                m_DoorwayPhoto.texture = texture;
                m_DoorwayPhoto.enabled = true;
            }

            if (ee.UserData.ToString() == "OssPicImg6")
            {
                byte[] bytes = ee.GetWebResponseBytes();
                Texture2D texture = new Texture2D(10, 10);
                texture.LoadImage(bytes);
                m_StorePhoto.texture = texture;
                m_StorePhoto.enabled = true;
            }

            if (ee.UserData.ToString() == "OssPicImg7")
            {
                byte[] bytes = ee.GetWebResponseBytes();
                Texture2D texture = new Texture2D(10, 10);
                texture.LoadImage(bytes);
                m_ResponsiblePhoto.texture = texture;
                m_ResponsiblePhoto.enabled = true;
            }

            // Resized image bytes from OnSendOssSuccess are forwarded to the incoming-upload
            // service. Its reply arrives under "UpLoad".
            if (ee.UserData.ToString() == "oss")
            {
                WebUtility.SendToIncoming(ee.GetWebResponseBytes(), "UpLoad");
            }
        }

        /// <summary>
        /// Click handler for a branch in the getBankNo list. It stores the branch object for Send
        /// and FileUpload and shows its name.
        /// </summary>
        private void Select(ItemContext obj)
        {
            BankNameItem bankNameItem = obj as BankNameItem;
            m_Subbranch = bankNameItem.BranchBank;
            Model.BranchName = bankNameItem.Text;
            // Down2 is cleared after BranchName is set, because Branch, subscribed to BranchName
            // changes, sets Down2 to true for any non-empty name.
            Model.Down2 = false;
        }

        /// <summary>
        /// 法人认证
        /// </summary>
        public void LegalPerson()
        {
            // The dictionary is created outside the callback and filled inside it. Each
            // LegalPerson call gets its own instance, so Add does not meet duplicate keys.
            var parm = new Dictionary<string, object>();

            GameEntry.Image.GetImage((tex) =>
            {
                // m_IDType is set inside the callback, right before the post, so the
                // "merchantLicenseCode" reply maps the ID-card fields. A licence recognition
                // started in between would overwrite it.
                m_IDType = 1;
                var bytes = tex.EncodeToJPG();

                parm.Add("sign", WebUtility.Sign);
                parm.Add("type", "certification");
                WebUtility.Post(parm, bytes, "merchantLicenseCode");
                GameEntry.UI.OpenLoading();
            });
        }

        /// <summary>
        /// 营业执照信息录入
        /// </summary>
        public void BusinessLicenseId()
        {
            var parm = new Dictionary<string, object>();

            GameEntry.Image.GetBusiness((tex) =>
            {
                // m_IDType 2 makes the "merchantLicenseCode" reply fill the credit code, legal
                // name and full name from the licence.
                m_IDType = 2;
                var bytes = tex.EncodeToJPG();

                parm.Add("sign", WebUtility.Sign);
                parm.Add("type", "license");
                WebUtility.Post(parm, bytes, "merchantLicenseCode");
                GameEntry.UI.OpenLoading();
            });
        }

        /// <summary>
        /// The texture most recently picked in Image(). SetImage displays it when the OSS upload
        /// succeeds, so it must still be the same picture at that point.
        /// </summary>
        Texture2D m_Tex;
        /// <summary>
        /// The seven photo slots, numbered 1 to 7 in this order by m_Type in SetImage and
        /// SetImageUrl and by the OssPicImg tags.
        /// </summary>
        [SerializeField]
        private RawImage m_BusinessLicense;
        [SerializeField]
        private RawImage m_LegalPersonPositive;
        [SerializeField]
        private RawImage m_LegalPersonBack;
        [SerializeField]
        private RawImage m_BankCardPositive;
        [SerializeField]
        private RawImage m_DoorwayPhoto;
        [SerializeField]
        private RawImage m_StorePhoto;
        [SerializeField]
        private RawImage m_ResponsiblePhoto;

        /// <summary>
        /// Shows the picked texture in the slot chosen by m_Type and records its OSS URL under that
        /// slot's *_oss key. Values outside 1 to 7 change nothing, so the photo checks in Send
        /// still fail.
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
        /// Slot number of the photo upload in progress, set by Image(). It is read later by
        /// SetImage (OSS success) and SetImageUrl (UpLoad reply), so a new Image call before those
        /// replies would redirect the results to the new slot.
        /// </summary>
        private int m_Type;

        /// <summary>
        /// Records the URL from the "UpLoad" reply under the key without the _oss suffix for the
        /// current slot. FileUpload sends these URLs and uses "" for any that are missing.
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
        /// 照片录入输入
        /// </summary>
        public void Image(int i)
        {
            // Starts a photo upload for slot i (1 to 7). The bytes go to OSS tagged with the slot
            // number, and the texture and slot are kept for OnSendOssSuccess and the "UpLoad"
            // reply.
            GameEntry.Image.GetImage((tex) =>
            {
                WebUtility.SendToOss(tex.EncodeToJPG(), i.ToString());
                m_Tex = tex;
                m_Type = i;
                GameEntry.UI.OpenLoading();
            });
        }

        /// <summary>
        /// The category item clicked last. The GetClassification reply reads its Id as mcc when
        /// that item has no children.
        /// </summary>
        private ManagementItem m_ManagementItem;

        /// <summary>
        /// Each click asks for the children of the clicked category and extends the breadcrumb in
        /// MerchantName. From DefaultText a click on "A" gives "A"; a later click on "B" gives
        /// "A/B". ReturnFirst resets it.
        /// </summary>
        private void ManagementSearch(ItemContext obj)
        {
            ManagementItem managementItem = obj as ManagementItem;
            m_ManagementItem = managementItem;
            var parm = new Dictionary<string, object>();
            parm.Add("id", managementItem.Id);
            WebUtility.Post(parm, "GetClassification");
     
            // The breadcrumb is updated right away, before the reply arrives, so a leaf reply
            // copies the complete path into MerchantCategory.
            if (Model.MerchantName == DefaultText)
            {
                Model.MerchantName = managementItem.Text;
            }
            else
            {
                Model.MerchantName = Model.MerchantName + "/" + managementItem.Text;
            }
        }

        /// <summary>
        /// Restores the top-level category view. mcc and MerchantCategory keep any value chosen
        /// earlier.
        /// </summary>
        public void ReturnFirst()
        {
            Model.MerchantName = DefaultText;
            Model.DownType = 1;
        }

        /// <summary>
        /// 商户申请信息录入
        /// </summary>
        public void Send()
        {
            // Checks run in a fixed order and stop at the first failure. Model.Type is set to 1
            // for text fields, 3 for photos and 2 for bank fields.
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
            // The address is checked for format only after the emptiness test above, so the empty
            // case gets its own message.
            if (!EmailUtility.judgeEmailAddress(Model.contact_email))
            {
                GameEntry.UI.OpenTipPage("联系人邮箱有误", TipType.Failure);
                Model.Type = 1;
                return;
            }
            // mcc is set only when a leaf category is reached, so a partly chosen category path
            // fails here.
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
            // Only the *_oss keys are checked, because FileUpload reads them with the indexer and
            // would throw on a missing key. The keys without the suffix are optional there.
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
            // The bank checks apply only without an account, matching the bank fields that
            // FileUpload adds in the same case.
            if (!Model.HasAccount)
            {
                if (string.IsNullOrEmpty(Model.BankName))
                {
                    GameEntry.UI.OpenTipPage("银行名称不能为空", TipType.Failure);
                    Model.Type = 2;
                    return;
                }

                // A branch counts as chosen only when m_Subbranch has an ID. Typing a branch name
                // is not enough; the user must pick one from the list.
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

            // Starts the submission chain: the capture arrives in OnGetTexture, the document step
            // ends in FileDone, and the upload key leads to FileUpload. The loading indicator
            // opened here is closed by the sign-in reply or by a failed capture.
            m_TestCapCamera.CapAlphaCam();
            GameEntry.UI.OpenLoading();
        }

        [SerializeField]
        private TestCapCamera m_TestCapCamera;

        /// <summary>
        /// Which recognition is in flight, 1 for ID card and 2 for licence. The
        /// "merchantLicenseCode" reply reads it.
        /// </summary>
        private int m_IDType;

        /// <summary>
        /// 反查银行签约账户信息
        /// </summary>
        public void GetBankInfo()
        {
            // With no account number there is nothing to look up, so no request is sent and the
            // bank display fields keep their values.
            if (account_no == null)
            {
                return;
            }
            var parm = new Dictionary<string, object>();
            parm.Add("account_no", account_no);
            WebUtility.Post(parm, "zBankAccountInfo");
        }

        /// <summary>
        /// Order number of the application being edited. It is empty for new applications and
        /// chooses between MerchantSignin and ReInsertMerchantSignin in FileUpload.
        /// </summary>
        private string out_trade_no;
    }
}
