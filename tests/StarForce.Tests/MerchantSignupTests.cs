/*
 * Drives merchant sign-up through the pages: choosing personal, enterprise or micro, filling each
 * form from photographed ID cards and licences, uploading photos, then submitting and signing.
 * Each test then checks the application's row in the merchant list and the signed agreement
 * document written to the OSS storage folder. Reviews go through the server's /_review control
 * route, a rejected application is modified and approved, and direct posts show the server's own
 * refusals. The private helpers chain into the tests: Choose opens a form, FillDetails and
 * UploadPhotos fill it, Row reloads the list, and Document finds the uploaded .docx by the contact
 * mobile.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using Xunit;
using static StarForce.Tests.Users;

namespace StarForce.Tests
{
    /// <summary>
    /// Issue 7, merchant sign-up: choosing the kind, the personal, enterprise and micro forms, the review and
    /// the modification of a rejected application, through the pages as a person drives them.
    /// </summary>
    public class MerchantSignupTests
    {
        [Fact]
        public void ChooseOpensTheFormOfTheKindWithTheChosenAccount()
        {
            string phone = SignedIn();
            string account = ActivePersonalAccount(phone, "李小明");
            App.Page<MerchantPage>().Model.AddMerchant();
            SelectAddMerchantPageModel choose = App.Page<SelectAddMerchantPage>().Model;
            // The kind chooser starts at 3. Determine on that goes straight to the micro form,
            // with no account list.
            Assert.Equal(3, choose.Type);
            choose.Determine();
            Assert.IsType<SmallAccountPage>(App.Pages[0]);
            App.Page<SmallAccountPage>().Model.Return();

            // This user has no enterprise account, so that list is empty. The personal list holds
            // the one account opened above.
            choose.Enterprise();
            Reply(choose.Determine, "selectMyOpenList");
            SelectAccountPage select = App.Page<SelectAccountPage>();
            Assert.Empty(select.Model.AccountItem.Items);
            select.Model.OnTapClose();

            choose.Personal();
            Reply(choose.Determine, "selectMyOpenList");
            AccountItem row = Assert.Single(select.Model.AccountItem.Items);
            Assert.Equal(account, row.AccountNo);
            Assert.Equal(0, row.State);
            // Clicking the row marks it chosen, State going from 0 to 1. The form then opens with
            // HasAccount set.
            row.Click();
            Assert.Equal(1, row.State);
            select.Model.MerchantAccount();
            PersonMerchantAccountPageModel form = Assert.IsType<PersonMerchantAccountPage>(App.Pages[0]).Model;
            Assert.True(form.HasAccount);
        }

        [Fact]
        public void PersonalMerchantSignsUpOnItsAccount()
        {
            string phone = SignedIn();
            string account = ActivePersonalAccount(phone, "李小明");
            PersonMerchantAccountPageModel form = Choose<PersonMerchantAccountPage>(1, account).Model;
            string mobile = UniqueMobile();
            // Scanning the licence QR link fills the legal name and the business address on the
            // form.
            FillDetails(form, "李小明", "http://gsxt.hnaic.example/licence/92430104MA4M5N6P7Q", true, mobile);
            Assert.Equal("李小明", form.legal_name);
            Assert.Equal("湖南省长沙市岳麓区桐梓坡路8号", form.address);
            UploadPhotos(form);
            form.Next();
            // Next loads the bank of the chosen account, and the test waits until that name shows.
            App.RunUntil(() => form.BankName == "Z银行");

            // With no next photo file, the signature step fails with a red tip and the form stays
            // open for another try.
            UnityEngine.Phone.NextPhotoFile = null;
            Check("获取签名失败", form.Send);
            Assert.Equal(" (red)", Colour("获取签名失败"));
            // The failed attempt's loading page must close before the form is sent again.
            App.RunUntil(() => App.Page<LoadingPage>() == null);
            string no = Submit(form.Send, "长沙市岳麓区小李便利店");
            Assert.Equal(new[] { "MerchantPage", "MainPage" }, Array.ConvertAll(App.Pages, page => page.GetType().Name));
            Assert.Equal(1, Row(no).Type);

            // The agreement is found by its unique contact mobile. Each filled field and today's
            // date must appear in it, with no { placeholder left behind.
            string xml = Document(mobile).Xml;
            foreach (string line in new[] { "商户名称：长沙市岳麓区小李便利店", "营业执照编号：92430104MA4M5N6P7Q", "法人/负责人：李小明",
                "经营地址：湖南省长沙市岳麓区桐梓坡路8号", "联系电话：" + mobile, "结算账号：" + form.AccountNo, "开户银行：Z银行", "账户名称：李小明",
                "日期：" + DateTime.Now.Year + "年" + DateTime.Now.Month + "月" + DateTime.Now.Day + "日" })
            {
                Assert.Contains(line, xml);
            }
            Assert.DoesNotContain("{", xml);
        }

        [Fact]
        public void EnterpriseMerchantSignsUpWithANewBankAccountAndItsSeal()
        {
            SignedIn();
            // Kind 2 with no account takes the new-account path, so the form starts without one.
            EnterpriseMerchantAccountPageModel form = Choose<EnterpriseMerchantAccountPage>(2, null).Model;
            Assert.False(form.HasAccount);
            string mobile = UniqueMobile();
            FillDetails(form, "王建国", "http://gsxt.hnaic.example/licence/91430100MA4L1A2B3C", true, mobile);
            Assert.Equal("湖南省长沙市岳麓区麓谷大道100号", form.address);
            UploadPhotos(form);
            // Sending before the seal photo is taken stops at the empty-seal tip.
            Check("公章不能为空", form.Send);
            Photo(null);
            form.OfficialSeal();
            App.Page<DialogPage>().Model.Canel();
            form.Next();
            form.BankName = "中国建设银行";
            form.BranchName = "长沙";
            // Typing the bank and branch names searches the branches. The test waits for the
            // single match and picks it.
            App.RunUntil(() => form.BankNameItem.Count == 1 && form.BankNameItem.GetItem(0).Text == "中国建设银行长沙芙蓉支行");
            form.BankNameItem.GetItem(0).Click();
            form.AccountNo = "6217002710001234567";

            string no = Submit(form.Send, "长沙星力商贸有限公司");
            Assert.Equal(1, Row(no).Type);
            (string xml, string file) = Document(mobile);
            Assert.Contains("开户银行：中国建设银行", xml);
            Assert.Contains("结算账号：6217002710001234567", xml);
            Assert.Contains("法人/负责人：王建国", xml);
            using (ZipArchive zip = ZipFile.OpenRead(file))
            using (BinaryReader seal = new BinaryReader(zip.GetEntry("word/media/image2.png").Open()))
            {
                // In a PNG header, width and height are big-endian 32-bit integers at bytes 16 and
                // 20. Reading 24 bytes therefore checks that the seal embedded as image2 is 1730
                // by 1231.
                byte[] header = seal.ReadBytes(24);
                Assert.Equal((1730, 1231), (BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(20))));
            }
        }

        [Fact]
        public void MicroMerchantSignsUpWithItsBankCard()
        {
            SignedIn();
            string mobile = UniqueMobile();
            string no = SignUpMicro(mobile);
            Assert.Equal(1, Row(no).Type);
            (string xml, string file) = Document(mobile);
            // Micro agreements are stored under imageAuth/XiaoWei.
            Assert.Contains(Path.Combine("imageAuth", "XiaoWei"), file);
            foreach (string line in new[] { "商户名称：张三", "经营地址：湖南省长沙市雨花区韶山路18号", "结算账号：6228480010001234567", "开户银行：农业银行", "账户名称：张三" })
            {
                Assert.Contains(line, xml);
            }
            Assert.DoesNotContain("{", xml);
        }

        [Fact]
        public void RejectedApplicationIsModifiedAndThenApproved()
        {
            string phone = SignedIn();
            string mobile = UniqueMobile();
            string no = SignUpMicro(mobile);
            // Rejects the application with a reason through the control route; status 200 confirms
            // the rejection.
            Assert.Equal(200, Control("/_review?merchant=" + no + "&reason=" + Uri.EscapeDataString("门头照不清晰")).Status);

            // Later, on the app started again.
            LogIn(StartAtLogin(), phone, "abc123");
            MerchantItem row = Row(no);
            // The row types seen here are 0 for rejected, 1 while under review and 2 once
            // approved.
            Assert.Equal(0, row.Type);
            row.Click();
            RecordExaminePage examine = App.Page<RecordExaminePage>();
            Assert.Equal("错误原因：门头照不清晰", examine.Model.Msg);
            examine.Model.Modify();
            SmallAccountPageModel form = Assert.IsType<SmallAccountPage>(App.Pages[0]).Model;
            // Modify reloads the earlier application. The mobile arriving marks the load as done,
            // and the other fields must come back as they were submitted.
            App.RunUntil(() => form.Phone == mobile);
            Assert.Equal(("张三", IdNo, "湖南省长沙市雨花区韶山路18号", "6228480010001234567"), (form.Name, form.ID, form.address, form.BankCard));
            PickCategory(form);
            PickMicroBranch(form);
            Upload(form.Indoor);
            // The resubmission keeps the same order number, and the form closes.
            Assert.Equal(no, Submit(form.Submission, "张三", true));
            Assert.Null(App.Page<SmallAccountPage>());
            Assert.Equal(1, Row(no).Type);

            (int status, string text) = Control("/_review?merchant=" + no);
            Assert.Equal(200, status);
            // Approval without a reason answers with text ending in the new merchant code, and the
            // merchant home page must show that code.
            string code = Regex.Match(text, "merchant (M\\d+)$").Groups[1].Value;
            row = Row(no);
            Assert.Equal(2, row.Type);
            row.Click();
            MerchantHomePage home = App.Page<MerchantHomePage>();
            Assert.Equal(("张三", code), (home.Model.MerchantName, home.Model.MerchantCode));
        }

        [Fact]
        public void FormChecksStopAtTheFirstGapInOrder()
        {
            SignedIn();
            PersonMerchantAccountPageModel form = Choose<PersonMerchantAccountPage>(1, null).Model;
            // With nothing filled in, the first check to fail is the licence number.
            Check("营业执照编号不能为空", form.Send);
            // Photographing a JSON licence instead of scanning one fills the credit code and full
            // name from its fields.
            string licence = "{\"socialCreditCode\":\"91430100MA4L1A2B3C\",\"fullName\":\"长沙星力商贸有限公司\",\"legalName\":\"王建国\"}";
            FillDetails(form, "王建国", licence, false, "13900001111", email: "bad-mail", category: false);
            Assert.Equal(("91430100MA4L1A2B3C", "长沙星力商贸有限公司"), (form.social_credit_code, form.full_name));
            form.address = "湖南省长沙市岳麓区麓谷大道100号";
            form.Next();
            Check("联系人邮箱有误", form.Send);
            // The failed email check leaves the form's Type at 1.
            Assert.Equal(1, form.Type);
            form.contact_email = "shop@example.com";
            Check("经营类目不能为空", form.Send);

            // The category list opens with three first-level items. Picking the second moves to
            // level 2 and shows its name, but no category is chosen yet, so sending still stops
            // there.
            form.SelectMerchantCategory();
            App.RunUntil(() => form.ManagementItem1.Count == 3);
            form.ManagementItem1.GetItem(1).Click();
            App.RunUntil(() => form.DownType == 2);
            Assert.Equal("零售百货", form.MerchantName);
            Check("经营类目不能为空", form.Send);
            // ReturnFirst goes back to level 1 and the prompt text.
            form.ReturnFirst();
            Assert.Equal((1, "请选择一个类目"), (form.DownType, form.MerchantName));
            PickCategory(form);
            // With a category picked, the next gap is the licence photo, and Type is now 3.
            Check("营业执照不能为空", form.Send);
            Assert.Equal(3, form.Type);
        }

        [Fact]
        public void ApplicationsAreRefusedWhenIncompleteOrOutOfTurn()
        {
            SignedIn();
            string mobile = UniqueMobile();
            string no = SignUpMicro(mobile);
            // Builds the paths the app would send, relative to storage with forward slashes: the
            // folder of the stored agreement and the newest stored photo.
            string storage = Aliyun.OSS.OssClient.StoragePath;
            string document = Path.GetRelativePath(storage, Path.GetDirectoryName(Document(mobile).File)).Replace('\\', '/');
            string photo = Path.GetRelativePath(storage, Directory.GetFiles(Path.Combine(storage, "imageAuth", "Image")).OrderByDescending(File.GetLastWriteTimeUtc).First()).Replace('\\', '/');
            // An unknown category code is refused first. A folder with no signed agreement is
            // refused next.
            Assert.Equal("经营类目不正确", Post("MerchantSignin", MicroApplication(document, photo, "20"))["message"]);
            Assert.Equal("缺少签名的商户协议", Post("MerchantSignin", MicroApplication("imageAuth/Image", photo, "5499"))["message"]);

            Dictionary<string, object> again = MicroApplication(document, photo, "5499");
            again["out_trade_no"] = no;
            // A resubmission under an existing order number is refused while that application is
            // under review.
            Assert.Equal("该申请不在可修改的状态", Post("ReInsertMerchantSignin", again)["message"]);
            // Walks the review states: rejecting succeeds, and approving a rejected application
            // gives 400. Resubmitting is then accepted and approval succeeds. A second approval, a
            // late rejection and a further resubmit are all refused.
            Assert.Equal(200, Control("/_review?merchant=" + no + "&reason=" + Uri.EscapeDataString("照片不清晰")).Status);
            Assert.Equal(400, Control("/_review?merchant=" + no).Status);
            Assert.Equal(200, (int)Post("ReInsertMerchantSignin", again)["code"]);
            Assert.Equal(200, Control("/_review?merchant=" + no).Status);
            Assert.Equal(400, Control("/_review?merchant=" + no).Status);
            Assert.Equal(400, Control("/_review?merchant=" + no + "&reason=late").Status);
            Assert.Equal("该申请不在可修改的状态", Post("ReInsertMerchantSignin", again)["message"]);
            Assert.Equal(2, Row(no).Type);
            // An unknown merchant number also gets 400.
            Assert.Equal(400, Control("/_review?merchant=SH0").Status);
        }

        // --- what the person does, step by step ---

        /// <summary>
        /// Adds a merchant of that kind (1 personal, 2 enterprise) on that account, or on a new one when null; the form.
        /// </summary>
        private static T Choose<T>(int kind, string account) where T : UGuiFormPage
        {
            App.Page<MerchantPage>().Model.AddMerchant();
            SelectAddMerchantPageModel choose = App.Page<SelectAddMerchantPage>().Model;
            // Any kind other than 1 picks enterprise.
            if (kind == 1)
            {
                choose.Personal();
            }
            else
            {
                choose.Enterprise();
            }
            SelectAccountPage select = null;
            // select is assigned inside the lambda because Reply takes an action for the
            // selectMyOpenList request.
            Reply(() =>
            {
                choose.Determine();
                select = App.Page<SelectAccountPage>();
            }, "selectMyOpenList");
            // A null account means Select, the new-account path. Otherwise the row with that
            // number is clicked, and Single fails if it is missing or duplicated.
            if (account == null)
            {
                select.Model.Select();
            }
            else
            {
                select.Model.AccountItem.Items.Single(item => item.AccountNo == account).Click();
            }
            select.Model.MerchantAccount();
            // The opened form is the top page, index 0 in App.Pages.
            return Assert.IsType<T>(App.Pages[0]);
        }

        /// <summary>
        /// The details of the personal or enterprise form: the ID card, the licence (its QR code scanned, or
        /// photographed), the contact and, when category, the business category.
        /// </summary>
        private static void FillDetails(dynamic form, string legalName, string licence, bool scan, string mobile, string email = "shop@example.com", bool category = true)
        {
            // The ID photo goes in through LegalPerson. The wait ends once the ID number is read
            // and loading has closed.
            Photo(IdCard(legalName));
            form.LegalPerson();
            App.Page<DialogPage>().Model.Canel();
            App.RunUntil(() => (string)form.legal_certification_no == IdNo && App.Page<LoadingPage>() == null);
            Photo(licence);
            form.BusinessLicenseId();
            if (scan)
            {
                App.Page<DialogPage>().Model.Sure();
            }
            else
            {
                App.Page<DialogPage>().Model.Canel();
            }
            // The wait also covers the QR page, which has to close after a scan before the name is
            // checked.
            App.RunUntil(() => !string.IsNullOrEmpty((string)form.social_credit_code) && App.Page<LoadingPage>() == null && App.Page<ShowQRCodePage>() == null);
            Assert.Equal(legalName, (string)form.legal_name);
            form.name = "星力";
            form.contact_mobile = mobile;
            form.contact_email = email;
            if (category)
            {
                PickCategory(form);
            }
        }

        private static void UploadPhotos(dynamic form)
        {
            // Lambdas are used because members of a dynamic form cannot be converted to method
            // groups. Each of the seven image buttons is uploaded in turn.
            foreach (Action button in new Action[] { () => form.Image1(), () => form.Image2(), () => form.Image3(), () => form.Image4(), () => form.Image5(), () => form.Image6(), () => form.Image7() })
            {
                Upload(button);
            }
        }

        /// <summary>
        /// The merchant list's row of that application, reloaded.
        /// </summary>
        private static MerchantItem Row(string outTradeNo)
        {
            MerchantPage merchants = App.Page<MerchantPage>();
            // Management reloads the list through findMerchantSigninList. Single fails if the
            // order number is missing or appears twice.
            Reply(merchants.Model.Management, "findMerchantSigninList");
            return merchants.Model.MerchantItem.Items.Single(item => item.OutTradeNo == outTradeNo);
        }

        /// <summary>
        /// The uploaded document whose text holds marker: its word/document.xml and its file in storage.
        /// </summary>
        private static (string Xml, string File) Document(string marker)
        {
            // Files are checked newest first, so the latest document holding the marker wins.
            foreach (string file in Directory.GetFiles(Path.Combine(Aliyun.OSS.OssClient.StoragePath, "imageAuth"), "*.docx", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc))
            {
                string xml;
                try
                {
                    using (ZipArchive zip = ZipFile.OpenRead(file))
                    using (StreamReader body = new StreamReader(zip.GetEntry("word/document.xml").Open()))
                    {
                        xml = body.ReadToEnd();
                    }
                }
                catch (Exception e) when (e is IOException || e is InvalidDataException || e is NullReferenceException)
                {
                    continue; // another run's document, still being written
                }
                if (xml.Contains(marker))
                {
                    return (xml, file);
                }
            }
            // Fails the test when no stored document holds the marker.
            throw new Xunit.Sdk.XunitException("no uploaded document holds " + marker);
        }

        /// <summary>
        /// A micro application as the app sends it, on the stored document's folder and a stored photo.
        /// </summary>
        private static Dictionary<string, object> MicroApplication(string documentFolder, string photo, string mcc)
        {
            // Every photo field points at the same stored photo, and the five additional pages
            // point at numbered jpg files in the given folder. This lets the caller vary only the
            // folder or the category code.
            string url = "http://images.example/" + photo;
            return new Dictionary<string, object>
            {
                ["contact_name"] = "张三", ["contact_certification_no"] = IdNo, ["contact_mobile"] = UniqueMobile(), ["address"] = "湖南省长沙市雨花区韶山路18号",
                ["mcc"] = mcc, ["bank_account_no"] = "6228480010001234567", ["bank_code"] = "103551000017", ["bank_name"] = "张三", ["merchant_types"] = "5",
                ["legal_certification_front_photo_oss"] = url, ["legal_certification_back_photo_oss"] = url, ["bank_card_front_photo_oss"] = url, ["door_head_photo_oss"] = url,
                ["additional_photo"] = Enumerable.Range(1, 5).Select(i => new { name = "第" + i + "页", url = "http://images.example/" + documentFolder + "/" + i + ".jpg", oss = "" }).ToArray(),
            };
        }

        /// <summary>
        /// The colour behind the tip of that text on screen.
        /// </summary>
        private static string Colour(string tip)
        {
            // First throws if no visible tip has that exact text.
            return Player.Program.TipColour(Player.Program.VisibleTips().First(tips => Player.Program.TipText(tips) == tip));
        }

        private static JObject Post(string action, Dictionary<string, object> fields)
        {
            // Posts straight to the server without going through the pages, so the server's own
            // checks are what answer.
            return Reply(() => WebUtility.Post(fields, action, true), action);
        }
    }
}
