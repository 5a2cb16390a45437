using System;
using System.Globalization;
using System.Linq;
using Xunit;
using static StarForce.Tests.Users;

namespace StarForce.Tests
{
    /// <summary>
    /// The settlement-account jobs through the pages, as a person drives them, against the server stand-in;
    /// the platform's side (review, deposit, recharge) through its control endpoints.
    /// </summary>
    public class SettlementTests
    {
        /// <summary>
        /// The text put into the QR code that the licence scan reads; AddEnterprise expects the
        /// licence number at its end to come back as the form's BusinessLicense.
        /// </summary>
        private const string Licence = "http://gsxt.hnaic.example/licence/91430100MA4L1A2B3C";
        /// <summary>
        /// The enterprise name the licence scan is expected to fill in, also typed as the account
        /// name and checked on the activation page.
        /// </summary>
        private const string Company = "长沙星力商贸有限公司";

        /// <summary>
        /// Looked up on each use, so it follows whichever MerchantPage instance is open now,
        /// including one on an app started again.
        /// </summary>
        private static MerchantPageModel Merchant
        {
            get { return App.Page<MerchantPage>().Model; }
        }

        /// <summary>
        /// Does the step once the tips of earlier steps have gone, and waits for its tip and for loading to end.
        /// </summary>
        private static void Step(Action act, string tip)
        {
            // Without this pause, a tip of the same text left by an earlier step would satisfy
            // ExpectTip at once, before this step had its reply.
            App.Frames(2);
            act();
            ExpectTip(tip);
            App.RunUntil(() => App.Page<LoadingPage>() == null);
        }

        /// <summary>
        /// Opens the picture dialog with open and takes a photo (its left button) of a QR code of text, or of none.
        /// </summary>
        private static void Camera(string text, Action open, string tip)
        {
            // The photo is queued before the dialog opens, since the dialog's button takes
            // whatever file Photo left for the phone.
            Photo(text);
            Step(() => { open(); App.Page<DialogPage>().Model.Canel(); }, tip);
        }

        private static string SmsCode(string phone)
        {
            // Reads the code from the server's printed line; it is the capture group of the last
            // match, so a code sent earlier is read unless the printed lines were cleared first.
            return App.LastPrinted("SMS code for " + phone + ": (\\d+)");
        }

        private static string Submitted()
        {
            // Null when no submission was printed since the last ClearPrinted; the tests rely on
            // this to prove a refused send took nothing.
            return App.LastPrinted("settlement account (\\d+) \\([^)]*\\) submitted by user");
        }

        /// <summary>
        /// The settlement tab, fetched again; the row of that account.
        /// </summary>
        private static SettlementItem Row(string account)
        {
            Merchant.Settlement();
            App.RunUntil(() => App.Page<LoadingPage>() == null);
            // Single throws when the account has no row or more than one, so a missing or
            // duplicated account fails the test here.
            return Merchant.SettlementItem.Items.Single(row => row.Account == account);
        }

        /// <summary>
        /// The personal form filled from the ID card's picture, the photos, the branch and the phone, with the SMS code sent.
        /// </summary>
        private static PersonalAccountPageModel FillPersonal(string phone)
        {
            // An open form is reused, so a test can call this on the form AddSettlement opened
            // without opening a second one.
            if (App.Page<PersonalAccountPage>() == null)
            {
                Merchant.AddSettlement();
            }
            PersonalAccountPageModel form = App.Page<PersonalAccountPage>().Model;
            Camera(IdCard("张三"), form.GetImage, "上传成功");
            Assert.Equal("张三", form.Name);
            Assert.Equal(IdNo, form.ID);
            Camera(null, form.IDPositive, "上传成功");
            Camera(null, form.IDBack, "上传成功");
            form.BankCard = "6217000012345678";
            form.Bank = "中国银行";
            form.Branch = "长沙";
            // The branch list fills from a search after Bank and Branch are typed; picking its
            // first entry is what marks a branch as chosen.
            App.RunUntil(() => form.BankNameItem.Count > 0);
            Assert.Equal("中国银行长沙分行营业部", form.BankNameItem.GetItem(0).Text);
            form.BankNameItem.GetItem(0).Click();
            form.Phone = phone;
            // Cleared just before GetCode, so SmsCode finds the code of this send and not one sent
            // on an earlier form.
            App.ClearPrinted();
            Step(form.GetCode, "发送成功");
            return form;
        }

        /// <summary>
        /// A personal account submitted for review; its number.
        /// </summary>
        private static string AddPersonal(string phone)
        {
            PersonalAccountPageModel form = FillPersonal(phone);
            form.Verification = SmsCode(phone);
            Step(form.Submission, "添加账户成功");
            // The number is read only once the page holding the form has closed, after the server
            // has printed its line.
            App.RunUntil(() => App.Page<AddSettlementAccountPage>() == null);
            return Submitted();
        }

        /// <summary>
        /// An enterprise account submitted for review, its licence scanned from the QR code; its number. filled, when
        /// given, acts on the form once it is filled, before it is sent.
        /// </summary>
        private static string AddEnterprise(Action<EnterpriseAccountPageModel> filled = null)
        {
            if (App.Page<EnterpriseAccountPage>() == null)
            {
                Merchant.AddSettlement();
                App.Page<AddSettlementAccountPage>().Model.Enterprise();
            }
            EnterpriseAccountPageModel form = App.Page<EnterpriseAccountPage>().Model;
            Photo(Licence);
            form.BusinessLicenseId();
            App.Page<DialogPage>().Model.Sure();
            // Recognition fills the form on its own; this wait, and not the tip, shows that the
            // scan finished.
            App.RunUntil(() => form.EnterpriseName == Company);
            Assert.Equal("91430100MA4L1A2B3C", form.BusinessLicense);
            Assert.Equal("王建国", form.LegalPersonName);
            Assert.Equal("企业", form.EnterpriseBodyStyle);
            Assert.Equal("营业执照", form.DocumentType);
            form.EnterpriseDocumentTypeBtn();
            // The second entry of the drop-down list is picked; the wait below proves it set the
            // document type.
            App.Page<DownPage>().Model.DownItem.GetItem(1).Click();
            App.RunUntil(() => form.EnterpriseDocumentType == "三证合一");
            form.AccountOpeningPermit = "J5510001234501";
            form.EnterprisePhone = "0731-88886666";
            form.LegalPersonID = "430104198001011234";
            form.AccountName = Company;
            form.BankAccount = "6227000012345678901";
            form.SubbranchName = "建设银行 长沙";
            App.RunUntil(() => form.BankNameItem.Count > 0);
            form.BankNameItem.GetItem(0).Click();
            form.Provinces();
            RoomStyleAndType.Instance.Choose("湖南省", "长沙市");
            App.RunUntil(() => form.Province == "湖南省 长沙市");
            // Cleared so that the wait below passes only once the ID-card scan has filled the name
            // again, not on a value left from before.
            form.TransactorName = null;
            Photo(IdCard("张三"));
            form.Operator();
            App.Page<DialogPage>().Model.Canel();
            App.RunUntil(() => form.TransactorName == "张三" && App.Page<LoadingPage>() == null);
            Assert.Equal(IdNo, form.TransactorID);
            form.TransactorTel = "13900000000";
            form.TransactorEmail = "zhangsan@example.com";
            // All six pictures go through Camera, each waiting for its own upload tip before the
            // next begins.
            foreach (Action image in new Action[] { form.Image1, form.Image2, form.Image3, form.Image4, form.Image5, form.Image6 })
            {
                Camera(null, image, "上传成功");
            }
            // Runs after every field is set and before the printed lines are cleared, so any send
            // the hook makes cannot be mistaken for the final submission.
            filled?.Invoke(form);
            App.ClearPrinted();
            Step(form.Send, "添加账户成功");
            App.RunUntil(() => App.Page<AddSettlementAccountPage>() == null);
            return Submitted();
        }

        /// <summary>
        /// The rewrite form that a rejected account's row opens (its record page showing msg), filled from the stored submission.
        /// </summary>
        private static EnterpriseAccountPageModel Rewrite(SettlementItem row, string msg)
        {
            row.Click();
            App.RunUntil(() => App.Page<RecordExaminePage>().Model.Msg == msg);
            App.Page<RecordExaminePage>().Model.Modify();
            App.RunUntil(() => App.Page<EnterpriseAccountPage>() != null && App.Page<LoadingPage>() == null);
            // After loading ends the app runs a little longer before the form is handed back.
            App.Frames(0.2f);
            return App.Page<EnterpriseAccountPage>().Model;
        }

        private static SettlementAccountMsgPageModel OpenAccount(string account)
        {
            Row(account).Click();
            // Both conditions are needed: the page may appear before the account details have
            // loaded.
            App.RunUntil(() => App.Page<SettlementAccountMsgPage>() != null && App.Page<LoadingPage>() == null);
            return App.Page<SettlementAccountMsgPage>().Model;
        }

        private static void CloseAccount()
        {
            App.Page<SettlementAccountMsgPage>().Model.OnTapClose();
            App.Frames(0.1f);
        }

        /// <summary>
        /// The records page that open opens, once count of its rows is rows.
        /// </summary>
        private static AccountNoPageModel Records(Action open, Func<AccountNoPageModel, int> count, int rows)
        {
            // The count selector lets one helper wait on either list, recharges or withdrawals,
            // until it holds the expected rows.
            open();
            AccountNoPageModel records = App.Page<AccountNoPage>().Model;
            App.RunUntil(() => count(records) == rows && App.Page<LoadingPage>() == null);
            return records;
        }

        private static void Withdraw(AccountNoPageModel withdrawal, string amount, string tip)
        {
            withdrawal.InputAmount = amount;
            Step(withdrawal.GetWithdraw, tip);
        }

        [Fact]
        public void PersonalAccountIsSubmittedForReview()
        {
            string phone = SignedIn();
            Merchant.AddSettlement();
            // The form closes on its own, then the page that holds it.
            App.Page<PersonalAccountPage>().Model.OnTapClose();
            App.Page<AddSettlementAccountPage>().Model.OnTapClose();
            App.RunUntil(() => App.Page<AddSettlementAccountPage>() == null);
            Merchant.AddSettlement();
            // An empty form is refused on its first field, and no account is created.
            Step(App.Page<PersonalAccountPage>().Model.Submission, "姓名不能为空");
            string first = AddPersonal(phone);
            SettlementItem row = Row(first);
            Assert.Equal(0, row.Type);
            Assert.Equal(1, row.MerchantType);
            Assert.Equal("张三", row.Name);

            string second = AddPersonal(phone);
            // A second submission from the same user gets its own number, and the list then holds
            // both rows.
            Assert.NotEqual(first, second);
            Assert.Equal(0, Row(second).Type);
            Assert.Equal(2, Merchant.SettlementItem.Count);
        }

        [Fact]
        public void EnterpriseAccountIsSubmittedForReview()
        {
            SignedIn();
            Merchant.AddSettlement();
            App.Page<AddSettlementAccountPage>().Model.Enterprise();
            // Switching to the enterprise tab closes the personal form.
            Assert.Null(App.Page<PersonalAccountPage>());
            Step(App.Page<EnterpriseAccountPage>().Model.Send, "企业名称不能为空");
            string account = AddEnterprise(form =>
            {
                // The branch name edited after the pick: the search's branch is to be picked again.
                form.SubbranchName = "工商银行 长沙";
                App.RunUntil(() => form.BankNameItem.Count == 1 && form.BankNameItem.GetItem(0).Text == "中国工商银行长沙五一路支行");
                // A branch name typed after the pick, not picked again, makes the send fail;
                // picking the searched entry below lets the final send pass.
                Step(form.Send, "请选择开户行支行");
                form.BankNameItem.GetItem(0).Click();
            });
            SettlementItem row = Row(account);
            Assert.Equal(0, row.Type);
            Assert.Equal(2, row.MerchantType);
            // The list shows the enterprise name cut short, ending in an ellipsis.
            Assert.Equal("长沙星力商贸有限...", row.Name);
        }

        [Fact]
        public void RejectedEnterpriseAccountIsRewrittenForReviewAgain()
        {
            string phone = SignedIn();
            string account = AddEnterprise();
            // The reason is escaped because it is not ASCII; a review with a reason rejects the
            // account.
            Assert.Equal(200, Control("/_review?account=" + account + "&reason=" + Uri.EscapeDataString("开户许可证照片不清晰")).Status);
            // On a freshly started app, so that only the stored submission fills the form.
            LogIn(StartAtLogin(), phone, "abc123");
            SettlementItem row = Row(account);
            // A rejected account's row reads Type 6, and its record page shows the reason after a
            // fixed prefix.
            Assert.Equal(6, row.Type);
            EnterpriseAccountPageModel form = Rewrite(row, "错误原因：开户许可证照片不清晰");
            Assert.Equal(Company, form.EnterpriseName);
            Assert.Equal("J5510001234501", form.AccountOpeningPermit);
            Assert.Equal("湖南省 长沙市", form.Province);
            // The rewrite goes back to review, so the row returns to Type 0, as after a first
            // submission.
            Step(form.Send, "重新入户申请成功");
            Assert.Null(App.Page<EnterpriseAccountPage>());
            Assert.Equal(0, Row(account).Type);
        }

        [Fact]
        public void EnterpriseAccountIsActivatedWithTheDeposit()
        {
            SignedIn();
            string account = AddEnterprise();
            Assert.Equal(200, Control("/_review?account=" + account).Status);
            // The server prints the verification deposit when it approves an enterprise account;
            // it is parsed with the invariant culture to match the printed dot.
            decimal deposit = decimal.Parse(App.LastPrinted("verification deposit for account " + account + ": ([0-9.]+)"), CultureInfo.InvariantCulture);
            SettlementItem row = Row(account);
            Assert.Equal(3, row.Type);
            row.Click();
            ActiveAccountPageModel active = App.Page<ActiveAccountPage>().Model;
            Assert.Equal(Company, active.Name);

            // One fen off the deposit, on whichever side stays a deposit.
            active.Amount = (deposit == 0.99m ? deposit - 0.01m : deposit + 0.01m).ToString("0.00", CultureInfo.InvariantCulture);
            Step(active.Send, "打款金额不正确");
            // A wrong amount leaves the account waiting for the deposit, at Type 3.
            Assert.Equal(3, Row(account).Type);
            active.Amount = deposit.ToString("0.00", CultureInfo.InvariantCulture);
            Step(active.Send, "成功");
            Assert.Null(App.Page<ActiveAccountPage>());
            // The right amount activates the account, and the row then reads Type 4.
            Assert.Equal(4, Row(account).Type);
        }

        [Fact]
        public void ActiveAccountShowsItsRecordsAndWithdraws()
        {
            string phone = SignedIn();
            string account = AddPersonal(phone);
            Assert.Equal(200, Control("/_review?account=" + account).Status);
            Assert.Equal(200, Control("/_recharge?account=" + account + "&amount=500.00").Status);
            SettlementAccountMsgPageModel details = OpenAccount(account);
            Assert.Equal("张三", details.name);
            Assert.Equal("中国银行", details.bank_name);
            Assert.StartsWith("8800", details.extra_account_no);
            // The recharge of 500.00 made through Control shows as the balance.
            Assert.Equal("500.00", details.Money);

            AccountNoPageModel recharges = Records(details.CashOut, records => records.CashOutRecordItem.Count, 1);
            Assert.Equal("充值记录", recharges.Text);
            Assert.Equal("￥500.00", recharges.CashOutRecordItem.GetItem(0).Money);
            recharges.OnTapClose();
            details.Withdrawal();
            AccountNoPageModel withdrawal = App.Page<AccountNoPage>().Model;
            Assert.Equal("500.00", withdrawal.availableAmount);
            // After 120 is withdrawn, the balance read on reopening is 500.00 − 120 = 380.00.
            Withdraw(withdrawal, "120", "提现成功");
            withdrawal.OnTapClose();
            CloseAccount();

            details = OpenAccount(account);
            Assert.Equal("380.00", details.Money);
            AccountNoPageModel withdrawals = Records(details.Order, records => records.CollectionItem.Count, 1);
            Assert.Equal("提现记录", withdrawals.Text);
            Assert.Equal("￥120.00", withdrawals.CollectionItem.GetItem(0).Money);
        }

        [Fact]
        public void OnlyAnAccountUnderReviewIsReviewed()
        {
            string phone = SignedIn();
            string approved = AddPersonal(phone);
            string rejected = AddPersonal(phone);
            // An account number the server does not know is refused with status 400.
            Assert.Equal(400, Control("/_review?account=59999999").Status);

            Assert.Equal(200, Control("/_review?account=" + approved).Status);
            Assert.Equal(4, Row(approved).Type);
            // Once approved, an account cannot be reviewed again either way, and its Type stays 4.
            Assert.Equal(400, Control("/_review?account=" + approved).Status);
            Assert.Equal(400, Control("/_review?account=" + approved + "&reason=late").Status);
            Assert.Equal(4, Row(approved).Type);

            Assert.Equal(200, Control("/_review?account=" + rejected + "&reason=late").Status);
            // A rejected account cannot be approved afterwards; it stays at Type 6.
            Assert.Equal(400, Control("/_review?account=" + rejected).Status);
            Assert.Equal(6, Row(rejected).Type);
        }

        [Fact]
        public void OnlyARejectedAccountIsRewritten()
        {
            SignedIn();
            string account = AddEnterprise();
            Assert.Equal(200, Control("/_review?account=" + account + "&reason=late").Status);
            // The row as it stays in a list not fetched again since, as on another phone.
            SettlementItem stale = Row(account);
            // Cleared so that the two LastPrinted checks below count only the resubmissions made
            // from here on.
            App.ClearPrinted();
            Step(Rewrite(stale, "错误原因：late").Send, "重新入户申请成功");
            Assert.Equal(0, Row(account).Type);

            // The stale row still opens the rewrite form, but the account is under review again,
            // so the record page shows the prefix with no reason and the server refuses the send,
            // leaving the form open.
            Step(Rewrite(stale, "错误原因：").Send, "该账户不在可修改的状态");
            Assert.NotNull(App.Page<EnterpriseAccountPage>());
            Assert.NotNull(App.LastPrinted("settlement account " + account + " \\([^)]*\\) (submitted again)"));
            // This pattern matches only if two resubmission lines were printed; its null shows the
            // refused send was not taken.
            Assert.Null(App.LastPrinted("submitted again(?s:.*)(submitted again)"));
            Assert.Equal(0, Row(account).Type);
        }

        [Fact]
        public void PersonalSubmissionNeedsTheSmsCodeSentToItsPhone()
        {
            string phone = SignedIn();
            PersonalAccountPageModel form = FillPersonal(phone);
            string code = SmsCode(phone);
            // Any code other than the one sent: "000001" when the real code is "000000", and
            // "000000" otherwise.
            form.Verification = code == "000000" ? "000001" : "000000";
            Step(form.Submission, "短信验证码错误");
            form.Verification = code;
            // The right code with another phone number is refused too, so a code holds only for
            // the phone it was sent to.
            form.Phone = NewPhone();
            Step(form.Submission, "短信验证码错误");
            Assert.Null(Submitted());
            Assert.NotNull(App.Page<PersonalAccountPage>());

            form.Phone = phone;
            Step(form.Submission, "添加账户成功");
            Assert.NotNull(Submitted());
        }

        [Fact]
        public void PersonalSubmissionNeedsTheBranchPicked()
        {
            string phone = SignedIn();
            PersonalAccountPageModel form = FillPersonal(phone);
            form.Verification = SmsCode(phone);
            // A branch name typed over the picked one, and not picked from the list.
            form.Branch = "长沙";
            App.RunUntil(() => form.BankNameItem.Count == 1 && form.BankNameItem.GetItem(0).Text == "中国银行长沙分行营业部");
            // The typed branch name brings back a matching entry, yet the send is refused until
            // that entry is clicked.
            Step(form.Submission, "请选择分行");
            Assert.Null(Submitted());

            form.BankNameItem.GetItem(0).Click();
            Step(form.Submission, "添加账户成功");
            Assert.NotNull(Submitted());
        }

        [Fact]
        public void RecognitionRefusesAPictureWithoutItsCode()
        {
            SignedIn();
            Merchant.AddSettlement();
            PersonalAccountPageModel person = App.Page<PersonalAccountPage>().Model;
            Camera(null, person.GetImage, "未能识别身份证，请重新拍摄");
            Assert.True(string.IsNullOrEmpty(person.Name));

            App.Page<AddSettlementAccountPage>().Model.Enterprise();
            EnterpriseAccountPageModel company = App.Page<EnterpriseAccountPage>().Model;
            Camera(null, company.BusinessLicenseId, "未能识别营业执照，请重新拍摄");
            // A readable QR code that is not a licence is refused with the same tip as a picture
            // with no code.
            Camera(IdCard("张三"), company.BusinessLicenseId, "未能识别营业执照，请重新拍摄");
            Photo("http://shop.example/licence/91430100MA4L1A2B3C");
            // The same licence path under a different host is read but refused with a tip of its
            // own, and no field is filled.
            Step(() => { company.BusinessLicenseId(); App.Page<DialogPage>().Model.Sure(); }, "上传的不是可识别的营业执照二维码");
            Assert.True(string.IsNullOrEmpty(company.EnterpriseName));
            Assert.True(string.IsNullOrEmpty(company.LegalPersonName));
        }

        [Fact]
        public void WithdrawalIsBoundByTheBalance()
        {
            string phone = SignedIn();
            string account = AddPersonal(phone);
            Control("/_review?account=" + account);
            Assert.Equal(200, Control("/_recharge?account=" + account + "&amount=500.00").Status);
            SettlementAccountMsgPageModel details = OpenAccount(account);
            details.Withdrawal();
            AccountNoPageModel withdrawal = App.Page<AccountNoPage>().Model;
            Withdraw(withdrawal, "", "请输入金额");
            Withdraw(withdrawal, "abc", "请输入正确金额");
            // An amount above the 500.00 balance is refused, as are an empty and a non-numeric
            // amount, and none of these changes the balance.
            Withdraw(withdrawal, "501", "可用余额不足");
            withdrawal.OnTapClose();
            CloseAccount();

            details = OpenAccount(account);
            Assert.Equal("500.00", details.Money);
            details.Withdrawal();
            // The whole balance can be withdrawn, leaving it at 0.00.
            Withdraw(App.Page<AccountNoPage>().Model, "500", "提现成功");
            App.Page<AccountNoPage>().Model.OnTapClose();
            CloseAccount();
            Assert.Equal("0.00", OpenAccount(account).Money);
        }
    }
}
