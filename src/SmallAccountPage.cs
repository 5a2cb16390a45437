/*
 * Drives a multi-step merchant sign-up form: the user enters contact and bank details, picks a
 * business category from a tree fetched level by level, and uploads four photos, then submits.
 * Every server reply comes back through OnWebRequestSuccess and is routed by the string tag passed
 * when the request was made. Photo uploads share m_Type, which records which of the four slots is
 * in flight, from the image picker through the storage reply to the final URL fields. Submission
 * checks the fields, then hands off to a chain of event handlers: OnGetTexture fills a document,
 * FileDone requests a key, and FileUpload posts the full form. When opened with an order number,
 * the page first loads that merchant's saved data and photos, and the final post becomes a
 * resubmission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using ZXing.QrCode.Internal;

namespace StarForce
{
    /// <summary>
    /// Form page bound to SmallAccountPageModel; the Model properties drive the view, and the
    /// private fields hold upload URLs and choices that exist only in code.
    /// </summary>
    public class SmallAccountPage : UGuiFormPage<SmallAccountPage, SmallAccountPageModel>
    {
        /// <summary>
        /// Branch row chosen from the getBankNo list; only Select assigns it, and Submission and
        /// FileUpload read its No as the bank code.
        /// </summary>
        private BranchBank m_BranchBank;
        /// <summary>
        /// Last image picked for upload, kept until the storage upload succeeds so SetImage can
        /// show it in the slot named by m_Type.
        /// </summary>
        private Texture2D m_Texture2D;
        [SerializeField]
        private RawImage m_Positive;
        [SerializeField]
        private RawImage m_Back;
        [SerializeField]
        private RawImage m_BankCard;
        [SerializeField]
        private RawImage m_DoorHead;
        [SerializeField]
        private TestCapCamera m_TestCapCamera;
        /// <summary>
        /// Each photo has a pair of strings: a display URL set from the UpLoad reply (SetImageUrl)
        /// and a storage URL set on upload success (SetImage); prefill sets both.
        /// </summary>
        private string id_front_url;
        private string id_back_url;
        private string front_url_com;
        private string back_url_com;
        private string bank_card_front_photo;
        private string door_head_photo;
        private string bank_card_front_photo_oss;
        private string door_head_photo_oss;
        /// <summary>
        /// Marker value for MerchantName meaning no category level has been chosen yet;
        /// ManagementSearch compares against it to decide whether to start or extend the path.
        /// </summary>
        private const string DefaultText = "请选择一个类目";
        /// <summary>
        /// Non-empty only when the page was opened with an order number; it turns the final post
        /// into ReInsertMerchantSignin instead of MerchantSignin.
        /// </summary>
        private string out_trade_no;
        /// <summary>
        /// Id of the chosen leaf category; set only when a clicked category returns no children, so
        /// a partly chosen path leaves it empty.
        /// </summary>
        private string mcc;

        /// <summary>
        /// Runs when Model.Bank changes: the branch field is enabled only while a bank name exists,
        /// and clearing the bank also clears the branch.
        /// </summary>
        void Change()
        {
            Model.BranchActive = Model.Bank.Length > 0;
            if (!Model.BranchActive)
            {
                Model.Branch = null;
            }

            // With a bank and branch both present, the combined "bank branch" text is sent to
            // getBankNo so the branch list is refreshed for the new bank.
            if (!string.IsNullOrEmpty(Model.Branch))
            {
                var dic = new Dictionary<string, object>();
                dic.Add("bankName", Model.Bank + " " + Model.Branch);
                WebUtility.Post(dic, "getBankNo");
            }
        }

        /// <summary>
        /// Resets the category path text and shows level 1 again; ManagementItem1 stays filled, so
        /// no new request is needed.
        /// </summary>
        public void ReturnFirst()
        {
            Model.MerchantName = DefaultText;
            Model.DownType = 1;
        }

        /// <summary>
        /// userData, when present, must be a string order number; it triggers a selectMerchantAll
        /// request whose reply prefills the form.
        /// </summary>
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            var dic = new Dictionary<string, object>();
            // Cleared first so a reopened page does not keep the previous order number and
            // resubmit it by mistake.
            out_trade_no = null;
            if (userData != null)
            {
                out_trade_no = (string)userData;
                dic.Add("out_trade_no", out_trade_no);
                WebUtility.Post(dic, "selectMerchantAll");
            }

            // Each subscription here is undone in OnClose; the two must stay paired, or handlers
            // would stack up and run twice after the page is reopened.
            Model.BankProperty.OnValueChange += Change;
            Model.BranchProperty.OnValueChange += Branch;
            Model.Down = false;
            Model.BranchActive = false;
            Model.Type = 1;
            // Emptying the level 1 list is what makes the next GetClassification reply count as
            // the top level (see the reply handler).
            Model.ManagementItem1.Clear();
            dic = new Dictionary<string, object>();
            // Id "0" asks for the root of the category tree.
            dic.Add("id", "0");
            
            WebUtility.Post(dic, "GetClassification");

            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Subscribe(GetTexture2D.EventId, OnGetTexture);
            GameEntry.Event.Subscribe(FileDoneStateEventArgs.EventId, FileDone);
            GameEntry.Event.Subscribe(FileUploadToPngEventArgs.EventId, FileUpload);
            GameEntry.Event.Subscribe(SendOssSuccessEvent.EventId, OnSendOssSuccess);
        }
        
        /// <summary>
        /// Runs when Model.Branch changes: empty text hides the branch list; any text shows it and
        /// searches getBankNo with "bank branch".
        /// </summary>
        private void Branch()
        {
            if (Model.Branch == null||Model.Branch.Length<=0)
            {
                Model.Down = false;
                
                return;
            }
            Model.Down = true;
            var dic = new Dictionary<string, object>();
            dic.Add("bankName", Model.Bank + " " + Model.Branch);
            WebUtility.Post(dic, "getBankNo");
        }

        /// <summary>
        /// Removes exactly the handlers OnOpen added; Close() after a successful submission comes
        /// through here.
        /// </summary>
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            Model.BankProperty.OnValueChange -= Change;
            Model.BranchProperty.OnValueChange -= Branch;
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Unsubscribe(GetTexture2D.EventId, OnGetTexture);
            GameEntry.Event.Unsubscribe(FileDoneStateEventArgs.EventId, FileDone);
            GameEntry.Event.Unsubscribe(FileUploadToPngEventArgs.EventId, FileUpload);
            GameEntry.Event.Unsubscribe(SendOssSuccessEvent.EventId, OnSendOssSuccess);
        }

        /// <summary>
        /// Fires after WebUtility.SendToOss finishes; the event's Guid names the stored image.
        /// </summary>
        private void OnSendOssSuccess(object sender, GameEventArgs e)
        {
            var ne = e as SendOssSuccessEvent;
            if (ne == null)
            {
                return;
            }
            if (ne.Success)
            {
                var url =
                    Utility.Text.Format("http://images.example/imageAuth/Image/{0}.png",ne.Guid);
               // SetImage shows the picked texture and records this URL in the storage field for
               // the current m_Type slot.
               SetImage(url);
                // Downloads a reoriented, width-limited JPG copy of the stored image under the tag
                // "oss"; that reply is forwarded as "UpLoad", which sets the display URL.
                GameEntry.WebRequest.AddWebRequest(Utility.Text.Format("{0}?x-oss-process=image/auto-orient,1/resize,m_lfit,w_1080/format,jpg",url),
                    "oss");
            }
            else
            {
                // On failure only the loading overlay closes; the slot and its URL fields keep
                // their previous values.
                GameEntry.UI.CloseLoading();
            }
        }

        /// <summary>
        /// Final step of submission: builds the whole sign-up form from the Model, the chosen
        /// branch, mcc and the eight photo URLs, and posts it.
        /// </summary>
        private void FileUpload(object sender, GameEventArgs e)
        {
            FileUploadToPngEventArgs ne = e as FileUploadToPngEventArgs;
            if (ne == null)
            {
                return;
            }

            var dic = new Dictionary<string, object>();
            dic.Add("contact_name", Model.Name);
            dic.Add("contact_certification_no", Model.ID);
            dic.Add("contact_mobile", Model.Phone);
            dic.Add("address",Model.address);
            dic.Add("mcc",mcc);
            
            dic.Add("bank_account_no", Model.BankCard);
            dic.Add("bank_code", m_BranchBank.No);
            dic.Add("bank_name", Model.Name);
            
            dic.Add("merchant_types", "5");
            List<additional_photo> photos = new List<additional_photo>();

            // The five document pages sit under a folder named by the event's Guid and are
            // numbered 1 to 5; each gets a display URL and a storage path, paired in order with
            // the five titles below.
            var page1Url=Utility.Text.Format("http://images.example/imageAuth/XiaoWei/{0}/{1}.jpg",ne.Guid,1);
            var page1Oss=Utility.Text.Format("oss://media-bucket/imageAuth/XiaoWei/{0}/{1}.jpg",ne.Guid,1);
            var page2Url=Utility.Text.Format("http://images.example/imageAuth/XiaoWei/{0}/{1}.jpg",ne.Guid,2);
            var page2Oss=Utility.Text.Format("oss://media-bucket/imageAuth/XiaoWei/{0}/{1}.jpg",ne.Guid,2);
            var page3Url=Utility.Text.Format("http://images.example/imageAuth/XiaoWei/{0}/{1}.jpg",ne.Guid,3);
            var page3Oss=Utility.Text.Format("oss://media-bucket/imageAuth/XiaoWei/{0}/{1}.jpg",ne.Guid,3);
            var page4Url=Utility.Text.Format("http://images.example/imageAuth/XiaoWei/{0}/{1}.jpg",ne.Guid,4);
            var page4Oss=Utility.Text.Format("oss://media-bucket/imageAuth/XiaoWei/{0}/{1}.jpg",ne.Guid,4);
            var page5Url=Utility.Text.Format("http://images.example/imageAuth/XiaoWei/{0}/{1}.jpg",ne.Guid,5);
            var page5Oss=Utility.Text.Format("oss://media-bucket/imageAuth/XiaoWei/{0}/{1}.jpg",ne.Guid,5);
            photos.Add(new additional_photo("条码支付商户信息表", page1Url,page1Oss));
            photos.Add(new additional_photo("结算账户指定书（修订版）", page2Url,page2Oss));
            photos.Add(new additional_photo("基本存款账户信息", page3Url,page3Oss));
            photos.Add(new additional_photo("环迅支付-《网络支付业务服务协议》-1", page4Url,page4Oss));
            photos.Add(new additional_photo("环迅支付-《网络支付业务服务协议》-2", page5Url,page5Oss));
            dic.Add("additional_photo", photos);
            dic.Add("bank_card_front_photo", bank_card_front_photo);
            dic.Add("door_head_photo", door_head_photo);
            dic.Add("door_head_photo_oss", door_head_photo_oss);
            dic.Add("bank_card_front_photo_oss", bank_card_front_photo_oss);
            dic.Add("legal_certification_front_photo", id_front_url);
            dic.Add("legal_certification_back_photo", id_back_url);
            dic.Add("legal_certification_front_photo_oss", front_url_com);
            dic.Add("legal_certification_back_photo_oss", back_url_com);
            // An order number from OnOpen means an existing application is being edited, so the
            // form goes to the re-insert endpoint with that number.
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
        /// Runs once the document has been produced; it requests a key for the given ID and
        /// document type so the pages can be uploaded.
        /// </summary>
        private void FileDone(object sender, GameEventArgs e)
        {
            var ne = e as FileDoneStateEventArgs;
            if (ne == null)
            {
                return;
            }

            GameEntry.AliOssUp.GetKey(Model.ID, OSSType.DocSmall);
        }

        /// <summary>
        /// Reached after Submission captures the signature camera. A null texture means no
        /// signature was captured: the loading overlay closes, a tip shows and the chain stops.
        /// </summary>
        private void OnGetTexture(object sender, GameEventArgs e)
        {
            GetTexture2D ne = e as GetTexture2D;
            if (ne == null)
            {
                return;
            }
            // A null texture means the capture failed, so the upload chain stops here.
            if (ne.Texture2D==null)
            {
                GameEntry.UI.CloseLoading(this);
                GameEntry.UI.OpenTipPage("获取签名失败",TipType.Failure);
                return;
            }

            // Placeholder tokens replaced in the document template; {merchantno} is left blank.
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("{name}", Model.Name);
            keyValuePairs.Add("{merchantname}", Model.Name);
            keyValuePairs.Add("{merchantno}","");
            keyValuePairs.Add("{bankcont}", Model.BankCard);
            // Date parts are not zero-padded, so March gives "3" for {m}.
            keyValuePairs.Add("{y}",DateTime.Now.Year.ToString());
            keyValuePairs.Add("{m}",DateTime.Now.Month.ToString());
            keyValuePairs.Add("{d}",DateTime.Now.Day.ToString() );
            keyValuePairs.Add("{address}",Model.address );
            keyValuePairs.Add("{phone}", Model.Phone);
            keyValuePairs.Add("{bankname2}", Model.Bank);
            keyValuePairs.Add("{bankcont2}", Model.BankCard);
            keyValuePairs.Add("{name2}", Model.Name);
            // The signature is passed as PNG bytes together with the token map.
            GameEntry.Doc.ReadDoc(keyValuePairs, ne.Texture2D.EncodeToPNG());
        }

        /// <summary>
        /// Single handler for every web reply; each block matches its own request tag, so one reply
        /// runs at most one block.
        /// </summary>
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;

            if (ne.UserData.ToString() == "getBankNo")
            {
                JObject jb = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)jb["code"] == Constant.request_success)
                {
                    // The data field's text is parsed again, so rows are found at data.data.rows
                    // whether the server sends data as an object or as a JSON string.
                    JObject jo = (JObject)JsonConvert.DeserializeObject(jb["data"].ToString());
                    // Cleared before filling, so each reply replaces the branch list instead of
                    // adding to it.
                    Model.BankNameItem.Clear();
                    for (int i = 0; i < jo["data"]["rows"].Count(); i++)
                    {
                        BankNameItem context = new BankNameItem();
                        context.BranchBank = new BranchBank(
                            jo["data"]["rows"][i]["name"].ToString(),
                            jo["data"]["rows"][i]["code"].ToString(),
                            jo["data"]["rows"][i]["license_code"].ToString());
                        context.Text = context.BranchBank.Name;
                        // Clicking a row goes to Select, which fixes m_BranchBank and writes the
                        // branch name.
                        context.OnItemClick += Select;
                        Model.BankNameItem.Add(context);
                    }
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jb["message"].ToString(), TipType.Failure);
                }
            }
            
            if (ne.UserData.ToString() == "selectMerchantAll")
            {
                JObject jb = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)jb["code"] == Constant.request_success)
                {
                    
                    // Prefill overwrites every text field and all eight photo URLs with the saved
                    // application.
                    Model.Name = jb["data"]["merchant"]["contact_name"].ToString();
                    Model.ID = jb["data"]["merchant"]["contact_certification_no"].ToString();
                    Model.address= jb["data"]["merchant"]["address"].ToString();
                    Model.Phone = jb["data"]["merchant"]["contact_mobile"].ToString();
                    Model.BankCard = jb["data"]["merchant"]["bank_account_no"].ToString();
                    bank_card_front_photo = jb["data"]["merchantPhoto"]["bank_card_front_photo"].ToString();
                    door_head_photo = jb["data"]["merchantPhoto"]["door_head_photo"].ToString();
                    door_head_photo_oss = jb["data"]["merchantPhoto"]["door_head_photo_oss"].ToString();
                    bank_card_front_photo_oss = jb["data"]["merchantPhoto"]["bank_card_front_photo_oss"].ToString();
                    id_front_url = jb["data"]["merchantPhoto"]["legal_certification_front_photo"].ToString();
                    id_back_url = jb["data"]["merchantPhoto"]["legal_certification_back_photo"].ToString();
                    front_url_com = jb["data"]["merchantPhoto"]["legal_certification_front_photo_oss"].ToString();
                    back_url_com = jb["data"]["merchantPhoto"]["legal_certification_back_photo_oss"].ToString();
                    // The tags OssPicImg1 to 4 map to the ID front, ID back, door head and bank
                    // card slots, the same order as m_Type 1 to 4.
                    GameEntry.WebRequest.AddWebRequest(front_url_com,
                        "OssPicImg1");
                    GameEntry.WebRequest.AddWebRequest(back_url_com,
                        "OssPicImg2");
                    GameEntry.WebRequest.AddWebRequest(door_head_photo_oss,
                        "OssPicImg3");
                    GameEntry.WebRequest.AddWebRequest(bank_card_front_photo_oss,
                        "OssPicImg4");
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jb["message"].ToString(), TipType.Failure);
                }
            }

            if (ne.UserData.ToString() == "OssPicImg1")
            {
                byte[] data =  ne.GetWebResponseBytes() ;
                // The 10x10 size is only a placeholder; LoadImage resizes the texture to the
                // decoded image.
                Texture2D tex = new Texture2D(10,10);
                tex.LoadImage(data);
                m_Positive.texture = tex;
                m_Positive.enabled = true;
            }
            
            if (ne.UserData.ToString() == "OssPicImg2")
            {
                byte[] data =  ne.GetWebResponseBytes() ;
                Texture2D tex = new Texture2D(10,10);
                tex.LoadImage(data);
                m_Back.texture = tex;
                m_Back.enabled = true;
            }
            if (ne.UserData.ToString() == "OssPicImg3")
            {
                byte[] data =  ne.GetWebResponseBytes() ;
                Texture2D tex = new Texture2D(10,10);
                tex.LoadImage(data);
                m_DoorHead.texture = tex;
                m_DoorHead.enabled = true;
            }
            if (ne.UserData.ToString() == "OssPicImg4")
            {
                byte[] data =  ne.GetWebResponseBytes() ;
                Texture2D tex = new Texture2D(10,10);
                tex.LoadImage(data);
                m_BankCard.texture = tex;
                m_BankCard.enabled = true;
            }
            if (ne.UserData.ToString() == "UpLoad")
            {
                // Reply to the forwarded storage image; unlike the other replies it is judged by a
                // boolean "result", not by "code".
                JObject jb = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                GameEntry.UI.CloseLoading();
                if ((bool)jb["result"])
                {
                    GameEntry.UI.OpenTipPage("上传成功", TipType.Success);
                    // The returned pic URL goes into the display field of the slot still held in
                    // m_Type.
                    SetImageUrl(jb["data"]["pic"].ToString());

                }
                else
                {
                    GameEntry.UI.OpenTipPage(jb["message"].ToString(), TipType.Failure);
                }
            }
            
            if (ne.UserData.ToString() == "GetClassification")
            {
                JObject jb = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)jb["code"] == Constant.request_success)
                {
                    // An empty level 1 list means this is the root reply sent by OnOpen; every
                    // later reply is treated as the children of the item last clicked.
                    if (Model.ManagementItem1.Count <= 0)
                    {
                        for (int i = 0; i < jb["data"].Count(); i++)
                        {
                            ManagementItem managementItem = new ManagementItem();
                            managementItem.Text = jb["data"][i]["name"].ToString();
                            managementItem.Id = jb["data"][i]["id"].ToString();
                            managementItem.OnItemClick += ManagementSearch;
                            Model.ManagementItem1.Add(managementItem);
                        }
                        Model.DownType = 1;
                        Model.MerchantName = DefaultText;
                    }
                    else
                    {
                        // Deeper levels all reuse ManagementItem2, so each click replaces the list
                        // with the children of the clicked item.
                        Model.ManagementItem2.Clear();
                        if (!jb["data"].Any())
                        {
                            // No children means the clicked item is a leaf. Example: clicking "A"
                            // then "B" with no children under "B" gives MerchantName "A/B", mcc
                            // set to B's id and MerchantCategory "A/B".
                            mcc = m_ManagementItem.Id;
                            Model.Down2 = false;
                            Model.MerchantCategory = Model.MerchantName;
                            return;
                        }
                        for (int i = 0; i < jb["data"].Count(); i++)
                        {
                            ManagementItem managementItem = new ManagementItem();
                            managementItem.Text = jb["data"][i]["name"].ToString();
                            managementItem.Id = jb["data"][i]["id"].ToString();
                            managementItem.OnItemClick += ManagementSearch;
                            Model.ManagementItem2.Add(managementItem);
                        }

                        Model.DownType = 2;
                    }
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jb["message"].ToString(), TipType.Failure);
                }
            }
            
            if (ne.UserData.ToString() == "merchantLicenseCode")
            {
                JObject jb = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                // Closes the overlay opened in GetImage before the outcome is checked.
                GameEntry.UI.CloseLoading(this);
                if ((int)jb["code"] == Constant.request_success)
                {
                    // The recognised legal name and certification number overwrite what the user
                    // typed.
                    Model.Name = jb["data"]["legalName"].ToString();
                    Model.ID = jb["data"]["legalCertificationNo"].ToString();
                    GameEntry.UI.OpenTipPage("上传成功", TipType.Success);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jb["message"].ToString(), TipType.Failure);
                }
            }
                
            if (ne.UserData.ToString() == "MerchantSignin")
            {
                GameEntry.UI.CloseLoading(this);
                JObject jb = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)jb["code"] == Constant.request_success)
                {
                    // On success the page closes, which unsubscribes everything in OnClose, and a
                    // notification confirms the new application.
                    Close();
                    GameEntry.NotificationTest.MessagePush("提交成功","您的开户申请已经提交",3);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jb["message"].ToString(), TipType.Failure);
                }
            }  
            
            if (ne.UserData.ToString() == "ReInsertMerchantSignin")
            {
                GameEntry.UI.CloseLoading(this);
                JObject jb = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)jb["code"] == Constant.request_success)
                {
                    // Same as the new sign-in path, but the notification text reports a change
                    // request.
                    Close();
                    GameEntry.NotificationTest.MessagePush("提交成功","您的修改申请已经提交",3);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jb["message"].ToString(), TipType.Failure);
                }
            }

            if (ne.UserData.ToString() == "oss")
            {
                // The downloaded image bytes are sent on again; that reply comes back tagged
                // "UpLoad".
                WebUtility.SendToIncoming(ne.GetWebResponseBytes(), "UpLoad");
            }

          
        }

        /// <summary>
        /// Shows the picked texture in the slot for m_Type and stores the storage URL in that
        /// slot's field; m_Type 0, before any pick, changes nothing.
        /// </summary>
        private void SetImage(string oss)
        {
            switch (m_Type)
            {
                case 1:
                    m_Positive.enabled = true;
                    m_Positive.texture = m_Texture2D ;
                    front_url_com = oss;
                    break;
                case 2:
                    m_Back.enabled = true;
                    m_Back.texture = m_Texture2D ;
                    back_url_com = oss;
                    break;
                case 3:
                    m_DoorHead.enabled = true;
                    m_DoorHead.texture = m_Texture2D ;
                    door_head_photo_oss = oss;
                    break;
                case 4:
                    m_BankCard.enabled = true;
                    m_BankCard.texture = m_Texture2D ;
                    bank_card_front_photo_oss = oss;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Stores the server's display URL for the slot in m_Type; m_Type must not have changed
        /// since the upload began, or the URL lands in another slot.
        /// </summary>
        private void SetImageUrl(string url)
        {
            switch (m_Type)
            {
                case 1:
                    id_front_url = url;
                    break;
                case 2:
                    id_back_url = url;
                    break;
                case 3:
                    door_head_photo = url;
                    break;
                case 4:
                    bank_card_front_photo = url;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Last category item clicked; read when its children reply comes back empty to take its Id
        /// as mcc.
        /// </summary>
        private ManagementItem m_ManagementItem;
        /// <summary>
        /// Requests the clicked category's children and extends the path text: from DefaultText a
        /// click on "A" gives "A", and a later click on "B" gives "A/B".
        /// </summary>
        private void ManagementSearch(ItemContext obj)
        {
            ManagementItem managementItem = obj as ManagementItem;
            m_ManagementItem = managementItem;
            var dic = new Dictionary<string, object>();
            dic.Add("id", managementItem.Id);
            
            WebUtility.Post(dic, "GetClassification");
            if (Model.MerchantName== DefaultText)
            {
                Model.MerchantName = managementItem.Text;
            }
            else
            {
                Model.MerchantName += "/" + managementItem.Text;
            }
        }

        /// <summary>
        /// Branch is set before Down, so the list ends closed even if the Branch change handler
        /// reopens it and searches again.
        /// </summary>
        private void Select(ItemContext obj)
        {
            BankNameItem context = obj as BankNameItem;
            m_BranchBank = context.BranchBank;
            Model.Branch = context.Text;
            Model.Down = false;
        }
      

        /// <summary>
        /// Sends a picked image to merchantLicenseCode for recognition; the reply fills Name and
        /// ID.
        /// </summary>
        public void GetImage()
        {
            var dic = new Dictionary<string, object>();
            GameEntry.Image.GetImage((tex) =>
            {
                var bytes = tex.EncodeToJPG();
                dic.Add("type", "certification");
                WebUtility.Post(dic, bytes, "merchantLicenseCode");
                // Loading opens only inside the callback, so cancelling the picker leaves no
                // overlay open.
                GameEntry.UI.OpenLoading();
            });
        }

        /// <summary>
        /// Checks the fields in order and stops at the first gap with a tip; Model.Type is set to 1
        /// for a missing text field and to 2 for a missing photo.
        /// </summary>
        public void Submission()
        {
            if (string.IsNullOrEmpty(Model.Name))
            {
                GameEntry.UI.OpenTipPage("姓名不能为空",TipType.Failure);
                Model.Type = 1;
                return;
            }
            if (string.IsNullOrEmpty(Model.ID))
            {
                GameEntry.UI.OpenTipPage("身份证号不能为空",TipType.Failure);
                Model.Type = 1;
                return;
            }
            if (string.IsNullOrEmpty(Model.Phone))
            {
                GameEntry.UI.OpenTipPage("手机号码不能为空",TipType.Failure);
                Model.Type = 1;
                return;
            }
            if (string.IsNullOrEmpty(Model.address))
            {
                GameEntry.UI.OpenTipPage("地址不能为空",TipType.Failure);
                Model.Type = 1;
                return;
            }
            // Empty until a leaf category is reached, so an unfinished category path fails here.
            if (string.IsNullOrEmpty(mcc))
            {
                Model.Type = 1;
                GameEntry.UI.OpenTipPage("经营类型不能为空",TipType.Failure);
                return;
            }
            if (string.IsNullOrEmpty(Model.BankCard))
            {
                GameEntry.UI.OpenTipPage("银行卡号不能为空",TipType.Failure);
                Model.Type = 1;
                return;
            }
            
            if (string.IsNullOrEmpty(m_BranchBank.No))
            {
                GameEntry.UI.OpenTipPage("分行不能为空",TipType.Failure);
                Model.Type = 1;
                return;
            }
            
            if (string.IsNullOrEmpty(Model.Name))
            {
                GameEntry.UI.OpenTipPage("银行开户人不能为空",TipType.Failure);
                Model.Type = 1;
                return;
            }
            // Photos are checked through their storage URL fields, which are set by SetImage on
            // upload success or by prefill.
            if (string.IsNullOrEmpty(front_url_com))
            {
                GameEntry.UI.OpenTipPage("身份证正面不能为空",TipType.Failure);
                Model.Type = 2;
                return;
            }
            if (string.IsNullOrEmpty(back_url_com))
            {
                GameEntry.UI.OpenTipPage("身份证背面不能为空",TipType.Failure);
                Model.Type = 2;
                return;
            }
            if (string.IsNullOrEmpty(bank_card_front_photo_oss))
            {
                GameEntry.UI.OpenTipPage("银行卡正面不能为空",TipType.Failure);
                Model.Type = 2;
                return;
            }
            if (string.IsNullOrEmpty(door_head_photo_oss))
            {
                GameEntry.UI.OpenTipPage("门头照不能为空",TipType.Failure);
                Model.Type = 2;
                return;
            }
            // Starts the capture that leads to OnGetTexture; the loading overlay stays open
            // through the chain until the sign-in reply or a failure closes it.
            m_TestCapCamera.CapAlphaCam();
            GameEntry.UI.OpenLoading();
        }

        /// <summary>
        /// Slot of the upload in progress: 1 ID front, 2 ID back, 3 door head, 4 bank card;
        /// SetImage and SetImageUrl read it when the replies arrive.
        /// </summary>
        private int m_Type;
        public void IDPositive()
        {
            GameEntry.Image.GetImage((tex) =>
            {
                // Set inside the picker callback before sending, so the type string given to
                // SendToOss and the later slot updates refer to the same photo.
                m_Type = 1;
                WebUtility.SendToOss( tex.EncodeToJPG(), m_Type.ToString());
                m_Texture2D = tex;
                GameEntry.UI.OpenLoading();
            });
        }

        public void IDBack()
        {
            GameEntry.Image.GetImage((tex) =>
            {
                m_Type = 2;
                WebUtility.SendToOss( tex.EncodeToJPG(), m_Type.ToString());
                m_Texture2D = tex;
                GameEntry.UI.OpenLoading();
            });
        }

        public void Indoor()
        {
            GameEntry.Image.GetImage((tex) =>
            {
                m_Type = 3;
                WebUtility.SendToOss( tex.EncodeToJPG(), m_Type.ToString());
                m_Texture2D = tex;
                GameEntry.UI.OpenLoading();
            });
        }

        public void BankCardPositive()
        {
            GameEntry.Image.GetImage((tex) =>
            {
                m_Type = 4;
                WebUtility.SendToOss( tex.EncodeToJPG(), m_Type.ToString());
                m_Texture2D = tex;
                GameEntry.UI.OpenLoading();
            });
        }
    }

    /// <summary>
    /// List item holding name, date and money as strings; each value sits in a
    /// Property&lt;string&gt; exposed both as that property, for binding, and as a plain string.
    /// </summary>
    public class T1SettlementItem:ItemContext
    {
        private readonly Property<string> _privateNameProperty = new Property<string>();
        public Property<string> NameProperty
        {
            get { return _privateNameProperty; }
        }
        public string Name
        {
            get { return _privateNameProperty.GetValue(); }
            set { _privateNameProperty.SetValue(value); }
        }
        
        private readonly Property<string> _privateDateProperty = new Property<string>();
        public Property<string> DateProperty
        {
            get { return _privateDateProperty; }
        }
        public string Date
        {
            get { return _privateDateProperty.GetValue(); }
            set { _privateDateProperty.SetValue(value); }
        }
        
        
        private readonly Property<string> _privateMoneyProperty = new Property<string>();
        public Property<string> MoneyProperty
        {
            get { return _privateMoneyProperty; }
        }

        public string Money
        {
            get { return _privateMoneyProperty.GetValue(); }
            set { _privateMoneyProperty.SetValue(value); }
        }
    }
}
