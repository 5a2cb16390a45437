/*
 * Drives a form for opening or resubmitting an enterprise settlement account: it gathers
 * enterprise, bank, city and transactor fields into Model, uploads six document photos and posts
 * the full set. A photo picked with Image goes to object storage; OnSendOssSuccess shows it and
 * fetches a processed copy, whose bytes the "oss" branch forwards to the bank under "UpLoad", and
 * that reply stores a file_id. Every server reply passes through OnWebRequestSuccess and is
 * dispatched on its UserData tag. m_Type and m_IDType carry the slot or recognition kind between a
 * request and its reply, so only the latest pick is tracked.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using GameFramework.Event;
using GameFramework;

namespace StarForce
{
    /// <summary>
    /// Model holds the bound form values; the page's own fields hold what the model does not: the
    /// chosen dropdown entries, the branch with its codes, the region codes and the photo URLs.
    /// </summary>
    public class EnterpriseAccountPage : UGuiFormPage<EnterpriseAccountPage, EnterpriseAccountPageModel>
    {
        /// <summary>
        /// Enterprise body types for the dropdown. Id is sent as merchantType and is matched
        /// against merchantType when prefilling. The first entry, Id -1, is the placeholder whose
        /// Id also tags this list in OnDownClick.
        /// </summary>
        private List<DownMessage> m_BodyStyleList = new List<DownMessage>()
        {
            new DownMessage(-1,"选择",null),
            new DownMessage(1,"个体工商户",null),
            new DownMessage(2,"企业",null)
        };

        /// <summary>
        /// Enterprise document types, sent as merchant_id_type, with placeholder Id -2. Real
        /// entries use 0 and 2, so a prefilled merchant_id_type of 1 matches nothing and leaves
        /// m_EnterpriseDocumentType as it was.
        /// </summary>
        private List<DownMessage> m_EnterpriseDocumentTypeList = new List<DownMessage>()
        {
            new DownMessage(-2,"选择",null),
            new DownMessage(0,"个体工商户",null),
            new DownMessage(2,"三证合一",null),
        };

        /// <summary>
        /// Document types, sent as id_type, with placeholder Id -3. The SweepQR reply builds its
        /// own entry with the same Id 1 and Text rather than taking it from this list.
        /// </summary>
        private List<DownMessage> m_DocumentTypeList = new List<DownMessage>()
        {
            new DownMessage(-3,"选择",null),
            new DownMessage(1,"营业执照", null),
        };

        /// <summary>
        /// Chosen entries from the three lists. OnDownClick, the selectOpenCompany prefill or the
        /// SweepQR reply can set them; Send treats an empty Text as not chosen.
        /// </summary>
        private DownMessage m_BodyStyle;
        private DownMessage m_EnterpriseDocumentType;
        private DownMessage m_DocumentType;

        /// <summary>
        /// Last picked photo, held while it uploads. SetImage shows it only after storage reports
        /// success, so a failed upload leaves the slot as it was.
        /// </summary>
        private Texture2D m_Texture2D;

        /// <summary>
        /// Six photo slots. Each is enabled whenever a texture is assigned to it, either by
        /// SetImage after an upload or by an OssPicImg reply during the prefill.
        /// </summary>
        [SerializeField]
        private RawImage m_BusinessLicense;//营业执照
        [SerializeField]
        private RawImage m_AccountOpeningPermit;//开户许可证核准号
        [SerializeField]
        private RawImage m_LegalPersonPositive;//法人身份证正面
        [SerializeField]
        private RawImage m_LegalPersonBack;//法人身份证反面
        [SerializeField]
        private RawImage m_OperatorPositive;//经办人身份证正面
        [SerializeField]
        private RawImage m_OperatorBack;//经办人身份证反面

        /// <summary>
        /// Each photo has two values. The plain field gets the file_id from the UpLoad reply
        /// through SetImageUrl, and the _oss field gets the storage URL through SetImage. The
        /// selectOpenCompany prefill sets both; Send requires every _oss value but none of the
        /// plain ones.
        /// </summary>
        private string license_photo_url;
        private string license_photo_url_oss;
        private string open_acct_photo_url;
        private string open_acct_photo_url_oss;
        private string legal_id_front_url;
        private string legal_id_front_url_oss;
        private string legal_id_back_url;
        private string legal_id_back_url_oss;
        private string transactor_id_front_url;
        private string transactor_id_front_url_oss;
        private string transactor_id_back_url;
        private string transactor_id_back_url_oss;

        /// <summary>
        /// Photo slot of the upload in flight: 1 license, 2 account permit, 3 and 4 legal ID front
        /// and back, 5 and 6 transactor ID front and back. Any other value makes SetImage and
        /// SetImageUrl do nothing.
        /// </summary>
        private int m_Type = 0;//判断照片类型

        /// <summary>
        /// Expected recognition reply: 1 transactor ID, 2 legal ID, 3 business license. It is set
        /// when the image is picked and read when merchantLicenseCode returns, so a second pick
        /// before the first reply sends that reply's fields by the newer kind.
        /// </summary>
        private int m_IDType = 0;//判断识别图片类型

        /// <summary>
        /// Region codes written only by OnProvinces; for example, Code "4101" gives province
        /// "410000" and city "410100". Both stay null until that handler runs, and Send stops while
        /// m_CityId is empty.
        /// </summary>
        private string m_ProvinceId;
        private string m_CityId;

        /// <summary>
        /// Branch with its codes, set only by Select or by the rewrite prefill. Branch resets it to
        /// default once the typed name differs from its Name, and Send then asks for a branch to be
        /// picked.
        /// </summary>
        private BranchBank m_Subbranch;

        /// <summary>
        /// It also chooses the endpoint in SendMessage and holds back the Branch subscription until
        /// the prefill reply arrives.
        /// </summary>
        private bool m_Rewrite;//判断是重写企业还是新企业

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            // Placeholder text, kept until OnProvinces writes the chosen province and city.
            Model.Province = "选择省 选择市";
            
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            // A non-null userData is read as the license number of an account to resubmit. Its
            // stored data is fetched with selectOpenCompany, and that reply closes the loading
            // view whatever its code.
            if(userData!=null)
            {
                m_Rewrite = true;
                Model.BusinessLicense = userData as string;

                Dictionary<string ,object> dic= new Dictionary<string, object>();
                dic.Add("license_no", Model.BusinessLicense);
                WebUtility.Post(dic,"selectOpenCompany",false);
                GameEntry.UI.OpenLoading();
            }
            else
            {
                m_Rewrite = false;
                // In new mode the branch search is live at once. In rewrite mode the subscription
                // is made in the selectOpenCompany reply, after the branch name has been filled.
                Model.SubbranchNameProperty.OnValueChange += Branch;
            }
            // OnClose removes each of these handlers, so the page reacts to these events only
            // while it is open.
            Model.Down = false;
            GameEntry.Event.Subscribe(OnDownClickEvent.EventId,OnDownClick);
            GameEntry.Event.Subscribe(ProvincesEvent.EventId, OnProvinces);
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Subscribe(SweepQrCodeEvent.EventId, OnSweepQR);
            GameEntry.Event.Subscribe(SendOssSuccessEvent.EventId, OnSendOssSuccess);
        }

        //图片上传阿里云成功
        private void OnSendOssSuccess(object sender, GameEventArgs e)
        {
            // A failed storage upload only closes the loading view: the picked texture is not
            // shown and no URL is stored.
            SendOssSuccessEvent ne = e as SendOssSuccessEvent;
            if (ne == null)
            {
                return;
            }

            if (ne.Success)
            {
                // The address is built from the Guid the event returns and saved in the _oss field
                // of the current m_Type. A processed copy (auto-oriented, fitted to width 1080, as
                // JPEG) is then requested under "oss", and its bytes go on to the bank upload. The
                // loading view stays open until the UpLoad reply.
                string oss = Utility.Text.Format("http://images.example/imageAuth/Image/{0}.png", ne.Guid);
                SetImage(oss);
                GameEntry.WebRequest.AddWebRequest(Utility.Text.Format("{0}?x-oss-process=image/auto-orient,1/resize,m_lfit,w_1080/format,jpg", oss), "oss");
            }
            else
            {
                GameEntry.UI.CloseLoading(null);
            }
        }

        //上传图片在页面上显示
        private void SetImage(string oss)
        {
            // Routes by m_Type as set in Image, so the texture and URL go to the slot of the
            // latest pick.
            switch(m_Type)
            {
                case 1:
                    m_BusinessLicense.enabled = true;
                    m_BusinessLicense.texture = m_Texture2D;
                    license_photo_url_oss = oss;
                    break;
                case 2:
                    m_AccountOpeningPermit.enabled = true;
                    m_AccountOpeningPermit.texture = m_Texture2D;
                    open_acct_photo_url_oss = oss;
                    break;
                case 3:
                    m_LegalPersonPositive.enabled = true;
                    m_LegalPersonPositive.texture = m_Texture2D;
                    legal_id_front_url_oss = oss;
                    break;
                case 4:
                    m_LegalPersonBack.enabled = true;
                    m_LegalPersonBack.texture = m_Texture2D;
                    legal_id_back_url_oss = oss;
                    break;
                case 5:
                    m_OperatorPositive.enabled = true;
                    m_OperatorPositive.texture = m_Texture2D;
                    transactor_id_front_url_oss = oss;
                    break;
                case 6:
                    m_OperatorBack.enabled = true;
                    m_OperatorBack.texture = m_Texture2D;
                    transactor_id_back_url_oss = oss;
                    break;
            }
        }

        private void SetImageUrl(string url)
        {
            // Stores the bank's file_id in the plain URL field of the slot in m_Type. It is called
            // from the UpLoad reply, so m_Type must still name that upload's slot.
            switch(m_Type)
            {
                case 1:

                    license_photo_url = url;
                    break;
                case 2:
                    open_acct_photo_url = url;
                    break;
                case 3:
                    legal_id_front_url = url;
                    break;
                case 4:
                    legal_id_back_url = url;
                    break;
                case 5:
                    transactor_id_front_url = url;
                    break;
                case 6:
                    transactor_id_back_url = url;
                    break;
            }
        }

        private void OnSweepQR(object sender ,GameEventArgs e)
        {
            SweepQrCodeEvent ne= e as SweepQrCodeEvent;
            if(ne==null)
            {
                return;
            }

            if (ne.Result.Length < 17 || ne.Result.Substring(7, 10) != "gsxt.hnaic")
            {
                GameEntry.UI.OpenTipPage("上传的不是可识别的营业执照二维码", TipType.Failure);
                return;
            }

            GameEntry.WebRequest.AddWebRequest(ne.Result, "SweepQR");
        }

        /// <summary>
        /// Runs on every change to the branch name. A name other than the chosen branch's clears
        /// that branch. A non-empty name opens the dropdown and searches branches. An empty name
        /// closes it and clears the chosen branch.
        /// </summary>
        private void Branch()
        {
            if (Model.SubbranchName != m_Subbranch.Name)
            {
                m_Subbranch = default;
            }
            if (Model.SubbranchName.Length > 0)
            {
                Model.Down = true;
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("sign", WebUtility.Sign);
                dic.Add("bankName", "  " + Model.SubbranchName);
                WebUtility.Post(dic, "getBankNo", false);

            }
            else
            {
                Model.Down = false;
                m_Subbranch = default;
            }
        }

        //网络请求成功
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            // This handler gets success events for every web request, so the cast is unchecked.
            // Each block below tests its own UserData tag, and a tag not listed matches no block.
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;

            if (ne.UserData.ToString() == "merchantLicenseCode")//识别图片
            {
                // Recognition reply: the loading view closes whatever the code. On success the
                // fields are filled by m_IDType: an ID card gives a name and number, and the
                // license gives the credit code, legal name and enterprise name.
                JObject data = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                GameEntry.UI.CloseLoading(this);
                if ((int)data["code"] == Constant.request_success)
                {
                    switch (m_IDType)
                    {
                        case 1://操作人身份证
                            Model.TransactorName = data["data"]["legalName"].ToString();
                            Model.TransactorID = data["data"]["legalCertificationNo"].ToString();

                        break;

                        case 2://法人身份证
                            Model.LegalPersonName = data["data"]["legalName"].ToString();
                            Model.LegalPersonID = data["data"]["legalCertificationNo"].ToString();

                        break;

                        case 3://营业执照
                            Model.BusinessLicense = data["data"]["socialCreditCode"].ToString();
                            Model.LegalPersonName = data["data"]["legalName"].ToString();
                            Model.EnterpriseName= data["data"]["fullName"].ToString();

                        break;

                    }
                }
                else
                {
                    GameEntry.UI.OpenTipPage(data["message"].ToString(), TipType.Failure);
                }
                
            }

            if (ne.UserData.ToString() == "getBankNo")
            {
                // getBankNo reply. Its data value is parsed again as JSON, and the branches are
                // read from data.data.rows.
                JObject json = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)json["code"] == Constant.request_success)
                {
                    JObject data = (JObject)JsonConvert.DeserializeObject(json["data"].ToString());
                    // Clearing first makes each reply replace the previous results. An empty rows
                    // array leaves the list empty. Every row becomes an item whose click runs
                    // Select.
                    Model.BankNameItem.Clear();
                    for (int i = 0; i < data["data"]["rows"].Count(); i++)
                    {
                        BankNameItem item = new BankNameItem();
                        item.BranchBank = new BranchBank(data["data"]["rows"][i]["name"].ToString(), data["data"]["rows"][i]["code"].ToString(), data["data"]["rows"][i]["license_code"].ToString());
                        item.Text = item.BranchBank.Name;
                        item.OnItemClick += Select;
                        Model.BankNameItem.Add(item);
                    }
                }
                else
                {
                    GameEntry.UI.OpenTipPage(json["message"].ToString(), TipType.Failure);

                }
            }

            if(ne.UserData.ToString()=="UpLoad")//单独上传图片
            {
                JObject json = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                GameEntry.UI.CloseLoading(null);
                // The file_id is stored and the success tip shown only when "result" is true;
                // otherwise the reply's message is shown.
                if ((bool)json["result"])
                {
                    GameEntry.UI.OpenTipPage("上传成功",TipType.Success);
                    SetImageUrl(json["data"]["file_id"].ToString());
                }
                else
                {
                    GameEntry.UI.OpenTipPage(json["message"].ToString(), TipType.Failure);
                }
            }
            
            if(ne.UserData.ToString()=="selectOpenCompany")//重写企业账户
            {
                // Prefill reply for rewrite mode. Each dropdown value is found by comparing an
                // entry's Id, as text, with the reply's field; for example, merchantType "2" picks
                // the entry with Id 2. With no match, the chosen entry and the model text stay as
                // they were.
                JObject json = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                GameEntry.UI.CloseLoading(null);
                if ((int)json["code"] == Constant.request_success)
                {
                    Model.EnterpriseName = json["data"]["name"].ToString();
                    foreach(var m_Value in m_BodyStyleList)
                    {
                        if(m_Value.Id.ToString()==json["data"]["merchantType"].ToString())
                        {
                            m_BodyStyle = m_Value;
                            Model.EnterpriseBodyStyle = m_Value.Text;
                        }
                    }

                    foreach (var m_Value in m_EnterpriseDocumentTypeList)
                    {
                        if (m_Value.Id.ToString() == json["data"]["merchant_id_type"].ToString())
                        {
                            m_EnterpriseDocumentType = m_Value;
                            Model.EnterpriseDocumentType = m_Value.Text;
                        }
                    }

                    foreach (var m_Value in m_DocumentTypeList)
                    {
                        if (m_Value.Id.ToString() == json["data"]["id_type"].ToString())
                        {
                            m_DocumentType = m_Value;
                            Model.DocumentType = m_Value.Text;
                        }
                    }
                    Model.AccountOpeningPermit = json["data"]["open_acct_license_no"].ToString();
                    Model.LegalPersonName = json["data"]["legal_name"].ToString();
                    Model.LegalPersonID = json["data"]["legal_id_no"].ToString();
                    Model.LegalPersonName = json["data"]["legal_name"].ToString();
                    Model.EnterprisePhone = json["data"]["service_phone"].ToString();
                    Model.AccountName = json["data"]["bank_account_name"].ToString();
                    Model.SubbranchName = json["data"]["bank_name"].ToString();
                    Model.BankAccount = json["data"]["bank_account_no"].ToString();
                    Model.EnterprisePhone = json["data"]["service_phone"].ToString();
                    // Built from the stored bank fields, so the saved branch takes the place of
                    // one picked from the search. Branch is not subscribed yet, so assigning
                    // SubbranchName above does not clear it.
                    m_Subbranch= new BranchBank(Model.SubbranchName,json["data"]["bank_no"].ToString(),json["data"]["bank_id"].ToString());
                    // Only the first four characters of city_code are passed; for example,
                    // "410100" becomes "4101". m_CityId and m_ProvinceId are set only in
                    // OnProvinces, so Send still stops for a missing city until that handler runs.
                    RoomStyleAndType.Instance.GetCode(json["data"]["city_code"].ToString().Substring(0,4));
                    Model.TransactorName = json["data"]["transactor_name"].ToString();
                    Model.TransactorTel= json["data"]["transactor_mobile"].ToString();
                    Model.TransactorID = json["data"]["transactor_id_no"].ToString();
                    Model.TransactorEmail= json["data"]["transactor_email"].ToString();

                    legal_id_back_url = json["data"]["legal_id_back_url"].ToString();
                    legal_id_back_url_oss= json["data"]["legal_id_back_url_oss"].ToString();
                    legal_id_front_url= json["data"]["legal_id_front_url"].ToString();
                    legal_id_front_url_oss= json["data"]["legal_id_front_url_oss"].ToString();
                    license_photo_url= json["data"]["license_photo_url"].ToString();
                    license_photo_url_oss= json["data"]["license_photo_url_oss"].ToString();
                    open_acct_photo_url= json["data"]["open_acct_photo_url"].ToString();
                    open_acct_photo_url_oss= json["data"]["open_acct_photo_url_oss"].ToString();
                    transactor_id_back_url= json["data"]["transactor_id_back_url"].ToString();
                    transactor_id_back_url_oss= json["data"]["transactor_id_back_url_oss"].ToString();
                    transactor_id_front_url= json["data"]["transactor_id_front_url"].ToString();
                    transactor_id_front_url_oss= json["data"]["transactor_id_front_url_oss"].ToString();
                    // Each stored image with a storage URL is downloaded under its own tag. The
                    // tag numbers follow the order of these checks, not m_Type; for example,
                    // OssPicImg1 is the legal ID back, which is m_Type 4.
                    if (!string.IsNullOrEmpty(legal_id_back_url_oss))
                    {
                        GameEntry.WebRequest.AddWebRequest(legal_id_back_url_oss, "OssPicImg1");
                    }
                    if (!string.IsNullOrEmpty(legal_id_front_url_oss))
                    {
                        GameEntry.WebRequest.AddWebRequest(legal_id_front_url_oss, "OssPicImg2");
                    }
                    if (!string.IsNullOrEmpty(license_photo_url_oss))
                    {
                        GameEntry.WebRequest.AddWebRequest(license_photo_url_oss, "OssPicImg3");
                    }
                    if (!string.IsNullOrEmpty(open_acct_photo_url_oss))
                    {
                        GameEntry.WebRequest.AddWebRequest(open_acct_photo_url_oss, "OssPicImg4");
                    }
                    if (!string.IsNullOrEmpty(transactor_id_back_url_oss))
                    {
                        GameEntry.WebRequest.AddWebRequest(transactor_id_back_url_oss, "OssPicImg5");
                    }
                    if (!string.IsNullOrEmpty(transactor_id_front_url_oss))
                    {
                        GameEntry.WebRequest.AddWebRequest(transactor_id_front_url_oss, "OssPicImg6");
                    }
                    
                }
                else
                {
                    GameEntry.UI.OpenTipPage(json["message"].ToString(), TipType.Failure);
                }
                // Subscribed here whether or not the prefill succeeded, so branch search works in
                // rewrite mode from this point on; OnClose removes it.
                Model.SubbranchNameProperty.OnValueChange += Branch;

            }

            if(ne.UserData.ToString()=="OssPicImg1")
            {
                byte[] bytes = ne.GetWebResponseBytes();
                // LoadImage replaces the 10 by 10 starting size with the downloaded image's own
                // size.
                Texture2D texture = new Texture2D(10, 10);
                texture.LoadImage(bytes);
                m_LegalPersonBack.texture = texture;
                m_LegalPersonBack.enabled = true;

            }

            if(ne.UserData.ToString()=="OssPicImg2")
            {
                byte[] bytes = ne.GetWebResponseBytes();
                Texture2D texture = new Texture2D(10, 10);
                texture.LoadImage(bytes);
                m_LegalPersonPositive.texture = texture;
                m_LegalPersonPositive.enabled = true;

            }

            if (ne.UserData.ToString() == "OssPicImg3")
            {
                byte[] bytes = ne.GetWebResponseBytes();
                Texture2D texture = new Texture2D(10, 10);
                texture.LoadImage(bytes);
                m_BusinessLicense.texture = texture;
                m_BusinessLicense.enabled = true;

            }

            if (ne.UserData.ToString() == "OssPicImg4")
            {
                byte[] bytes = ne.GetWebResponseBytes();
                Texture2D texture = new Texture2D(10, 10);
                texture.LoadImage(bytes);
                m_AccountOpeningPermit.texture = texture;
                m_AccountOpeningPermit.enabled = true;

            }

            if (ne.UserData.ToString() == "OssPicImg5")
            {
                byte[] bytes = ne.GetWebResponseBytes();
                Texture2D texture = new Texture2D(10, 10);
                texture.LoadImage(bytes);
                m_OperatorBack.texture = texture;
                m_OperatorBack.enabled = true;

            }

            if (ne.UserData.ToString() == "OssPicImg6")
            {
                byte[] bytes = ne.GetWebResponseBytes();
                Texture2D texture = new Texture2D(10, 10);
                texture.LoadImage(bytes);
                m_OperatorPositive.texture = texture;
                m_OperatorPositive.enabled = true;

            }

            if (ne.UserData.ToString()== "openCompany")//提交企业账户
            {
                // Reply to a new-account submission. On success the page closes, a CloseUIEvent
                // also closes AddSettlementAccountPage, and a tip and a push message confirm. On
                // failure the page stays open and shows the server message.
                GameEntry.UI.CloseLoading(this);
                JObject json = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)json["code"] == Constant.request_success)
                {
                    Close();
                    GameEntry.Event.Fire(this, ReferencePool.Acquire<CloseUIEvent>().Fill(typeof(AddSettlementAccountPage)));
                    GameEntry.UI.OpenTipPage("添加账户成功", TipType.Success);
                    GameEntry.NotificationTest.MessagePush("提交成功", "您的开户申请已经提交", 3);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(json["message"].ToString(), TipType.Failure);
                }
            }

            if (ne.UserData.ToString()=="openCompanyAgain")//重写企业账户
            {
                // Same flow as openCompany, for a resubmitted account; only the texts shown
                // differ.
                GameEntry.UI.CloseLoading(this);
                JObject json = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)json["code"] == Constant.request_success)
                {
                    Close();
                    GameEntry.Event.Fire(this, ReferencePool.Acquire<CloseUIEvent>().Fill(typeof(AddSettlementAccountPage)));
                    GameEntry.UI.OpenTipPage("重新入户申请成功", TipType.Success);
                    GameEntry.NotificationTest.MessagePush("提交成功", "您的重新入户申请已经提交", 3);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(json["message"].ToString(), TipType.Failure);
                }
            }

            if(ne.UserData.ToString()=="SweepQR")
            {
                // The reply is the web page behind the scanned code, read as text, and each value
                // is taken with GameEntry.Doc.GetValueAnd using a start and an end marker. A type
                // field containing "公司" makes the body 企业 (Id 2) and takes the legal
                // representative's name; anything else makes it 个体工商户 (Id 1) and takes the
                // operator's name. The enterprise document type is not set here.
                string m_Value = Utility.Converter.GetString(ne.GetWebResponseBytes());
                if(GameEntry.Doc.GetValueAnd("<td>·&nbsp;类型：<i>", "</i></td>", m_Value).Contains("公司"))
                {
                    m_BodyStyle = new DownMessage(2, "企业", null);
                    Model.EnterpriseBodyStyle = m_BodyStyle.Text;
                    Model.LegalPersonName = GameEntry.Doc.GetValueAnd("<td>·&nbsp;法定代表人：<i>", "</i></td>", m_Value);
                }
                else
                {
                    m_BodyStyle = new DownMessage(1, "个体工商户", null);
                    Model.EnterpriseBodyStyle = m_BodyStyle.Text;
                    Model.LegalPersonName = GameEntry.Doc.GetValueAnd("<td>·&nbsp;经营者：<i>", "</i></td>", m_Value);
                }
                m_DocumentType = new DownMessage(1, "营业执照", null);
                Model.DocumentType = m_DocumentType.Text;
                Model.BusinessLicense = GameEntry.Doc.GetValueAnd("<li class=\"icon1\">统一社会信用代码：<span>", "</span></li>", m_Value);
                Model.EnterpriseName = GameEntry.Doc.GetValueAnd("<td>·&nbsp;企业名称：<i>", "</i></td>", m_Value);
            }

            if(ne.UserData.ToString()=="oss")
            {
                // The processed image bytes from the "oss" request go to the bank tagged "UpLoad";
                // that reply stores the file_id and closes the loading view.
                WebUtility.SendToBank(ne.GetWebResponseBytes(), "UpLoad");
            }
        }

        private void Select(ItemContext obj)
        {
            // Order matters here. m_Subbranch is set before SubbranchName, so when the name change
            // runs Branch the names match and the branch is kept. Branch also opens the list and
            // posts a search for the same name, so Down is set false last to leave the dropdown
            // closed.
            BankNameItem item = obj as BankNameItem;
            m_Subbranch = item.BranchBank;
            Model.SubbranchName = item.Text;
            Model.Down = false;
        }

        public void Image(int i)
        {
            // i is the photo slot, 1 to 6, as listed at m_Type. m_Type and m_Texture2D are written
            // inside the callback, so they change only when GetImage delivers a texture. The slot
            // number also goes to SendToOss as text.
            GameEntry.Image.GetImage(
                delegate (Texture2D tex)
                {
                    m_Type = i;
                    WebUtility.SendToOss(tex.EncodeToJPG(), m_Type.ToString());
                    m_Texture2D = tex;
                    GameEntry.UI.OpenLoading();
                });
        }

        //省市选择
        private void OnProvinces(object sender,GameEventArgs e)
        {
            ProvincesEvent ne = e as ProvincesEvent;
            if (ne == null)
            {
                return;
            }
            // The province code keeps the first two characters of Code and pads them with four
            // zeros; the city code pads the whole Code with two.
            Model.Province = Utility.Text.Format("{0} {1}", ne.Province, ne.City);
            m_ProvinceId = ne.Code.Substring(0, 2) + "0000";
            m_CityId = ne.Code + "00";
            Model.ProvincesActive = false;

        }

        //响应选择请求
        private void OnDownClick(object sender, GameEventArgs e)
        {
            OnDownClickEvent ne = e as OnDownClickEvent;
            if (ne == null)
            {
                return;
            }
            // ReturnId is the placeholder id of the list that opened the dropdown. ItemId carries
            // the Id of the chosen entry.
            switch (ne.ReturnId)
            {
                // The loop does not stop at the first match, and an ItemId not in the list leaves
                // the chosen entry unchanged.
                case -1:
                    for (int i = 0; i < m_BodyStyleList.Count; i++)
                    {
                        if (ne.ItemId == m_BodyStyleList[i].Id)
                        {
                            m_BodyStyle = m_BodyStyleList[i];
                            Model.EnterpriseBodyStyle = m_BodyStyle.Text;
                        }
                    }
                    break;

                case -2:
                    for (int i = 0; i < m_EnterpriseDocumentTypeList.Count; i++)
                    {
                        if (ne.ItemId == m_EnterpriseDocumentTypeList[i].Id)
                        {
                            m_EnterpriseDocumentType = m_EnterpriseDocumentTypeList[i];
                            Model.EnterpriseDocumentType = m_EnterpriseDocumentType.Text;
                        }
                    }
                    break;

                case -3:
                    for (int i = 0; i < m_DocumentTypeList.Count; i++)
                    {
                        if (ne.ItemId == m_DocumentTypeList[i].Id)
                        {
                            m_DocumentType = m_DocumentTypeList[i];
                            Model.DocumentType = m_DocumentType.Text;
                        }
                    }
                    break;



            }
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            Model.SubbranchNameProperty.OnValueChange -= Branch;
            GameEntry.Event.Unsubscribe(OnDownClickEvent.EventId, OnDownClick);
            GameEntry.Event.Unsubscribe(ProvincesEvent.EventId, OnProvinces);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Unsubscribe(SweepQrCodeEvent.EventId, OnSweepQR);
            GameEntry.Event.Unsubscribe(SendOssSuccessEvent.EventId, OnSendOssSuccess);
        }

        #region 选择项触发
        
        public void BodyStyleBtn()
        {

            // DownPage receives the list itself, and the choice comes back through OnDownClick
            // under case -1.
            GameEntry.UI.OpenUIForm(UIFormId.DownPage, m_BodyStyleList);
        }

        public void EnterpriseDocumentTypeBtn()
        {
            // The choice comes back under case -2.
            GameEntry.UI.OpenUIForm(UIFormId.DownPage, m_EnterpriseDocumentTypeList);
        }

        public void DocumentTypeBtn()
        {
            // The choice comes back under case -3.
            GameEntry.UI.OpenUIForm(UIFormId.DownPage, m_DocumentTypeList);
        }

        #endregion

        #region 识别图片触发

        public void Operator()
        {
            // The request carries the JPEG bytes and type "certification"; m_IDType 1 makes the
            // reply fill the transactor's name and ID number.
            Dictionary<string ,object> dic = new Dictionary<string ,object>();
            GameEntry.Image.GetImage(
                delegate (Texture2D tex)
                {
     
                    m_IDType = 1;
                    byte[] datas = tex.EncodeToJPG();
                    dic.Add("type", "certification");
                    WebUtility.Post(dic, datas, "merchantLicenseCode", false);
                    GameEntry.UI.OpenLoading();
                    

                });
        }
        
        public void LegalPerson()
        {
            // Like Operator, but m_IDType 2 sends the recognized name and number to the legal
            // person fields.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            GameEntry.Image.GetImage(
                delegate (Texture2D tex)
                {
     
                    m_IDType = 2;
                    byte[] datas = tex.EncodeToJPG();
                    dic.Add("type", "certification");
                    WebUtility.Post(dic, datas, "merchantLicenseCode", false);
                    GameEntry.UI.OpenLoading();
                });
        }

        public void BusinessLicenseId()
        {
            // Uses GetBusiness rather than GetImage, and type "license"; m_IDType 3 makes the
            // reply fill the credit code, legal name and enterprise name.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            GameEntry.Image.GetBusiness(
                delegate (Texture2D tex)
                {
     
                    m_IDType = 3;
                    byte[] datas = tex.EncodeToJPG();
                    dic.Add("type", "license");
                    WebUtility.Post(dic, datas, "merchantLicenseCode", false);
                    GameEntry.UI.OpenLoading();
                    
                });
        }

        #endregion
        
        //发出请求
        public void Send()
        {
            // Checks run in form order and stop at the first failure. Each shows a tip and sets
            // Model.Type to the group of the failing field: 0 enterprise details, 1 bank account
            // and city, 2 transactor, 3 photos.
            if (string.IsNullOrEmpty(Model.EnterpriseName))
            {
                GameEntry.UI.OpenTipPage("企业名称不能为空", TipType.Failure);
                Model.Type = 0;
                return;
            }
            // Chosen entries are checked by their Text, which OnDownClick, the prefill and the
            // SweepQR reply all fill.
            if (string.IsNullOrEmpty(m_BodyStyle.Text))
            {
                GameEntry.UI.OpenTipPage("企业主体类型不能为空", TipType.Failure);
                Model.Type = 0;
                return;
            }
            if (string.IsNullOrEmpty(m_EnterpriseDocumentType.Text))
            {
                GameEntry.UI.OpenTipPage("企业证件类型不能为空", TipType.Failure);
                Model.Type = 0;
                return;
            }
            if (string.IsNullOrEmpty(m_DocumentType.Text))
            {
                GameEntry.UI.OpenTipPage("证件类型不能为空", TipType.Failure);
                Model.Type = 0;
                return;
            }
            if (string.IsNullOrEmpty(Model.BusinessLicense))
            {
                GameEntry.UI.OpenTipPage("营业执照号不能为空", TipType.Failure);
                Model.Type = 0;
                return;
            }
            if (string.IsNullOrEmpty(Model.AccountOpeningPermit))
            {
                GameEntry.UI.OpenTipPage("开户许可证核准号不能为空", TipType.Failure);
                Model.Type = 0;
                return;
            }
            if (string.IsNullOrEmpty(Model.EnterprisePhone))
            {
                GameEntry.UI.OpenTipPage("企业联系电话", TipType.Failure);
                Model.Type = 0;
                return;
            }
            if (string.IsNullOrEmpty(Model.LegalPersonName))
            {
                GameEntry.UI.OpenTipPage("企业法人姓名不能为空", TipType.Failure);
                Model.Type = 0;
                return;
            }
            if (string.IsNullOrEmpty(Model.LegalPersonID))
            {
                GameEntry.UI.OpenTipPage("企业法人身份证号不能为空", TipType.Failure);
                Model.Type = 0;
                return;
            }
            if (string.IsNullOrEmpty(Model.AccountName))
            {
                GameEntry.UI.OpenTipPage("账户名称不能为空", TipType.Failure);
                Model.Type = 1;
                return;
            }
            if (string.IsNullOrEmpty(Model.SubbranchName))
            {
                GameEntry.UI.OpenTipPage("开户行支行名称不能为空", TipType.Failure);
                Model.Type = 1;
                return;
            }
            // A typed branch name that was never picked from the search has no codes to send.
            if (string.IsNullOrEmpty(m_Subbranch.ID))
            {
                GameEntry.UI.OpenTipPage("请选择开户行支行", TipType.Failure);
                Model.Type = 1;
                return;
            }
            if (string.IsNullOrEmpty(Model.BankAccount))
            {
                GameEntry.UI.OpenTipPage("银行账号不能为空", TipType.Failure);
                Model.Type = 1;
                return;
            }
            if (string.IsNullOrEmpty(m_CityId))
            {
                GameEntry.UI.OpenTipPage("必须选择所在城市", TipType.Failure);
                Model.Type = 1;
                return;
            }
            if (string.IsNullOrEmpty(Model.TransactorName))
            {
                GameEntry.UI.OpenTipPage("经办人姓名不能为空", TipType.Failure);
                Model.Type = 2;
                return;
            }
            if (string.IsNullOrEmpty(Model.TransactorTel))
            {
                GameEntry.UI.OpenTipPage("经办人手机号码不能为空", TipType.Failure);
                Model.Type = 2;
                return;
            }
            if (string.IsNullOrEmpty(Model.TransactorID))
            {
                GameEntry.UI.OpenTipPage("经办人身份证不能为空", TipType.Failure);
                Model.Type = 2;
                return;
            }
            if (string.IsNullOrEmpty(Model.TransactorEmail))
            {
                GameEntry.UI.OpenTipPage("经办人邮箱不能为空", TipType.Failure);
                Model.Type = 2;
                return;
            }
            // The format check through EmailUtility runs only after the non-empty check has
            // passed.
            if (!EmailUtility.judgeEmailAddress(Model.TransactorEmail))
            {
                GameEntry.UI.OpenTipPage("经办人邮箱有误", TipType.Failure);
                Model.Type = 2;
                return;
            }
            // Only the storage URLs are required; the file_id fields from the UpLoad reply are not
            // checked and are sent as they stand.
            if (string.IsNullOrEmpty(license_photo_url_oss))
            {
                GameEntry.UI.OpenTipPage("营业执照不能为空", TipType.Failure);
                Model.Type = 3;
                return;
            }
            if (string.IsNullOrEmpty(open_acct_photo_url_oss))
            {
                GameEntry.UI.OpenTipPage("开户许可证不能为空", TipType.Failure);
                Model.Type = 3;
                return;
            }
            if (string.IsNullOrEmpty(legal_id_front_url_oss))
            {
                GameEntry.UI.OpenTipPage("法人身份证正面不能为空", TipType.Failure);
                Model.Type = 3;
                return;
            }
            if (string.IsNullOrEmpty(legal_id_back_url_oss))
            {
                GameEntry.UI.OpenTipPage("法人身份证反面不能为空", TipType.Failure);
                Model.Type = 3;
                return;
            }

            if (string.IsNullOrEmpty(transactor_id_front_url_oss))
            {
                GameEntry.UI.OpenTipPage("经办人（联系人）身份证正面不能为空", TipType.Failure);
                Model.Type = 3;
                return;
            }
            if (string.IsNullOrEmpty(transactor_id_back_url_oss))
            {
                GameEntry.UI.OpenTipPage("经办人（联系人）身份证反面不能为空", TipType.Failure);
                Model.Type = 3;
                return;
            }
            // The loading view opened here is closed by the openCompany or openCompanyAgain reply.
            GameEntry.UI.OpenLoading();
            SendMessage();
        }

        //发出请求
        private void SendMessage()
        {
            // Dropdown choices go out as their Ids in text; for example, the body type 企业 is sent
            // as "2". Both license numbers are upper-cased. The region codes come from OnProvinces
            // and the bank codes from m_Subbranch.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("name", Model.EnterpriseName);
            dic.Add("merchantType", m_BodyStyle.Id.ToString());
            dic.Add("merchant_id_type", m_EnterpriseDocumentType.Id.ToString());
            dic.Add("id_type", m_DocumentType.Id.ToString());
            dic.Add("license_no", Model.BusinessLicense.ToUpper());
            dic.Add("open_acct_license_no", Model.AccountOpeningPermit.ToUpper());
            dic.Add("legal_name", Model.LegalPersonName);
            dic.Add("legal_id_no", Model.LegalPersonID);
            dic.Add("service_phone", Model.EnterprisePhone);
            dic.Add("bank_account_name", Model.AccountName);
            dic.Add("bank_name", Model.SubbranchName);
            dic.Add("bank_id", m_Subbranch.ID);
            dic.Add("bank_no", m_Subbranch.No);
            dic.Add("bank_account_no", Model.BankAccount);
            dic.Add("province_code", m_ProvinceId);
            dic.Add("city_code", m_CityId);
            dic.Add("transactor_name", Model.TransactorName);
            dic.Add("transactor_mobile", Model.TransactorTel);
            dic.Add("transactor_id_no", Model.TransactorID);
            dic.Add("transactor_email", Model.TransactorEmail);
            dic.Add("legal_id_back_url", legal_id_back_url);
            dic.Add("legal_id_back_url_oss", legal_id_back_url_oss);
            dic.Add("legal_id_front_url", legal_id_front_url);
            dic.Add("legal_id_front_url_oss", legal_id_front_url_oss);
            dic.Add("license_photo_url", license_photo_url);
            dic.Add("license_photo_url_oss", license_photo_url_oss);
            dic.Add("open_acct_photo_url", open_acct_photo_url);
            dic.Add("open_acct_photo_url_oss", open_acct_photo_url_oss);
            dic.Add("transactor_id_back_url", transactor_id_back_url);
            dic.Add("transactor_id_back_url_oss", transactor_id_back_url_oss);
            dic.Add("transactor_id_front_url", transactor_id_front_url);
            dic.Add("transactor_id_front_url_oss", transactor_id_front_url_oss);
            
            // Rewrite mode posts to openCompanyAgain and new mode to openCompany;
            // OnWebRequestSuccess handles the replies under those same tags.
            WebUtility.Post(dic, m_Rewrite ? "openCompanyAgain" : "openCompany", true);
        }
        
    }
}
