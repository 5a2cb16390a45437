using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static StarForce.Tests.Users;

namespace StarForce.Tests
{
    /// <summary>
    /// Issue 8, the merchant's own pages: its home, pay codes, managers, limits, commission, income and withdrawals,
    /// and transaction records, through the pages as a person drives them, with customers paying through _pay.
    /// </summary>
    public class MerchantHomeTests
    {
        /// <summary>
        /// A pay code is this address plus its code. The T1 and T0 prefixes on the merchant code
        /// pick T+1 or T+0 settlement.
        /// </summary>
        private const string PayUrl = "https://pay.shop.example/pay?code=";

        [Fact]
        public void HomeShowsTheMerchantItsRatesAndTakings()
        {
            SignedIn();
            string code = ApprovedMerchant();
            // 100.00 at T+1 pays a 3.8‰ fee of 0.38, leaving 99.62. 50.00 at T+0 pays 6‰, 0.30,
            // leaving 49.70. The two pools are shown apart, per day and per month.
            Pay("T1" + code, "100.00");
            Pay("T0" + code, "50.00");
            MerchantHomePageModel home = Home(code);
            Assert.Equal(("张三", code, true), (home.MerchantName, home.MerchantCode, home.IsOwner));
            Assert.Equal(("3.8", "6", true), (home.T1Rate, home.T0Rate, home.TRateActive));
            Assert.Equal(("5000.00", "50000.00"), (home.Single, home.Day));
            Assert.Equal(("99.62", "99.62", "99.62"), (home.SeparateAccounts, home.DayProfit, home.MonthProfit));
            Assert.Equal(("49.70", "49.70", "49.70"), (home.SelfCollection, home.DaySelf, home.MonthSelf));
        }

        [Fact]
        public void QRCodesPageShowsTheT1AndT0PayCodes()
        {
            SignedIn();
            string code = ApprovedMerchant();
            MerchantHomePageModel home = Home(code);
            Reply(home.MerchantQRCode, "getMerchantPayCode");
            MerchantQRCodePage page = App.Page<MerchantQRCodePage>();
            // The first image shows the T+1 code. Type3 redraws the same image with the T+0 one.
            RawImage image = page.GetComponentsInChildren<RawImage>().Single(i => i.name == "m_Image1");
            Assert.Equal(PayUrl + "T1" + code, Decode(image.texture));
            page.Model.Type3();
            string t0 = Decode(image.texture);
            Assert.Equal(PayUrl + "T0" + code, t0);
            Assert.Matches("paid to merchant " + code + " \\(T\\+0\\)", Pay(t0, "10.00"));
        }

        [Fact]
        public void PayCodeIsBoundToAMerchantAfterConfirming()
        {
            SignedIn();
            string code = ApprovedMerchant();
            PaymentCodePageModel page = PayCodes();
            CodeItem row = page.CodeItemList.Items.Single();
            Assert.Equal(("张三", code, false), (row.ShopName, row.merchant_code, row.BindActive));
            // With no photo the scanner finds nothing and stays open.
            Photo(null);
            row.Click();
            ShowQRCodePage scanner = App.Page<ShowQRCodePage>();
            // Two turns leave the frame at 60°, within 2°.
            scanner.Model.ChangeRotation();
            scanner.Model.ChangeRotation();
            Assert.Equal(60f, scanner.GetComponentsInChildren<RectTransform>().Single(t => t.name == "m_Test").rotation.eulerAngles.z, 2);
            scanner.Model.ClosePage();
            string payCode = "PC" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Photo(PayUrl + payCode);
            // A cancelled bind leaves the code unknown, so paying to it is refused with 400.
            Scan(row).Canel();
            Assert.Equal(400, Control("/_pay?code=" + payCode + "&amount=1.00").Status);
            Scan(row).Sure();
            ExpectTip("添加成功");
            // The row shows as bound only after the list comes back, so the test waits for it.
            App.RunUntil(() => row.BindActive);
            // A bound pay code settles at T+1.
            Assert.Matches("paid to merchant " + code + " \\(T\\+1\\)", Pay(payCode, "1.00"));
        }

        [Fact]
        public void ManagersAreAddedByPhoneAndDeleted()
        {
            string other = SignedInBeside();
            string code = ApprovedMerchant();
            Reply(Home(code).Setting, "findAdminList");
            SetManagerPageModel page = App.Page<SetManagerPage>().Model;
            page.AddManager();
            page.Tel = "13700000000";
            // A phone that is not registered is refused, and the list stays empty.
            page.Add();
            ExpectTip("该手机号未注册");
            Assert.Equal(0, page.ManagerItem.Count);
            page.Tel = other;
            Reply(page.Add, "addAdmin", "findAdminList");
            ExpectTip("添加管理员成功");
            ManagerItem row = page.ManagerItem.Items.Single();
            Assert.Equal(("shop", other, 1), (row.Name, row.Tel, page.Type));
            Reply(row.Click, "deleteAdminList", "findAdminList");
            ExpectTip("删除管理员成功");
            Assert.Equal(0, page.ManagerItem.Count);
        }

        [Fact]
        public void HigherLimitsAreAskedForOnce()
        {
            SignedIn();
            string code = ApprovedMerchant();
            MerchantHomePageModel home = Home(code);
            Reply(home.UpgradeLimit, "selectPromoteQuota");
            UpgradeLimitPage page = App.Page<UpgradeLimitPage>();
            // A merchant starts at 5000.00 single and 50000.00 daily and may ask for more.
            Assert.Equal(("5000.00", "50000.00", true), (page.Model.quota, page.Model.day_quota, page.Model.can_promote_uota));
            // Cleared so the printed request read below is this one.
            App.ClearPrinted();
            Reply(page.Model.OnSend, "promoteQuota");
            Assert.Equal("single 5000.00, daily 50000.00", App.LastPrinted("merchant " + code + " asks for limits: (.*)"));
            page.Model.OnTapClose();
            // Reopened after one request, the page no longer offers another.
            Reply(home.UpgradeLimit, "selectPromoteQuota");
            Assert.False(App.Page<UpgradeLimitPage>().Model.can_promote_uota);
        }

        [Fact]
        public void CommissionShowsTheTiersAndTodaysReward()
        {
            SignedIn();
            string code = ApprovedMerchant();
            Pay("T1" + code, "100.00");
            Pay("T0" + code, "50.00");
            MerchantHomePageModel home = Home(code);
            CommissionActivitiesPage page = Commission(home);
            // Each tier is the day's takings from which a rate in percent applies. 150.00 is under
            // 10000.00, so 0.1% gives 0.15.
            Assert.Equal(new[] { ("0", "0.1"), ("10000.00", "0.3"), ("50000.00", "0.5") }, page.Model.RateItem.Items.Select(r => (r.amount, r.rate)));
            Assert.True(page.Model.redPoint);
            Assert.Equal("0.15", page.Model.Money);
            // The calendar keys days as yyyy-MM-dd and months as yyyy-MM.
            SpringGUI.Calendar calendar = page.GetComponentInChildren<SpringGUI.Calendar>();
            Assert.Equal("0.15", calendar.m_Day[DateTime.Today.ToString("yyyy-MM-dd")]);
            Assert.Contains(DateTime.Today.Day + "日 0.15", calendar.Cells);
            Reply(calendar.ChangeType, "selectFreesList");
            Assert.Equal((false, 1, "0.15"), (page.Model.IsDay, page.Model.MoneyType, page.Model.Money));
            Assert.Equal("0.15", calendar.m_Month[DateTime.Today.ToString("yyyy-MM")]);

            Reply(page.Model.Message, "selectMerchantFreesInfoList");
            MessageItem message = App.Page<MessageListPage>().Model.MessageItem.Items.Single();
            Assert.Equal(("获得当日流水150.00*0.1%的奖励¥", "0.15", false), (message.amount, message.frees, message.is_read));
            SuperScrollRect list = App.Page<MessageListPage>().GetComponentInChildren<SuperScrollRect>();
            // Moved 10 units down, each of the two drag ends reloads the list. The one message is
            // replaced, not repeated.
            list.content.anchoredPosition = new Vector2(0, -10);
            Replies(() => { list.OnEndDrag(null); list.OnEndDrag(null); }, "selectMerchantFreesInfoList", 2);
            Assert.Equal("0.15", App.Page<MessageListPage>().Model.MessageItem.Items.Single().frees);
            App.Page<MessageListPage>().Model.OnTapClose();
            page.Model.OnTapClose();
            // Opening the messages clears the red point on the next visit.
            Assert.False(Commission(home).Model.redPoint);
        }

        [Fact]
        public void IncomeIsWithdrawnToTheBank()
        {
            SignedIn();
            string code = ApprovedMerchant();
            Pay("T1" + code, "100.00");
            Pay("T0" + code, "50.00");
            MerchantHomePageModel home = Home(code);
            Reply(home.Profit1, "balance");
            // Available is the T+1 pool, 99.62. The task amount is the 0.15 commission.
            Assert.Equal(("99.62", "0.15"), (App.Page<ProfitPage>().Model.available_amount, App.Page<ProfitPage>().Model.task_amount));
            // Money reads its text as cents, so 17058389 becomes 170583.89.
            Assert.Equal(("170583.89", "170583.89"), (App.Page<ProfitPage>().Money("17058389"), App.Page<MerchantHomePage>().Money("17058389")));
            App.Page<ProfitPage>().Model.OnTapClose();
            SplitIncomePageModel income = Income(home);
            Assert.Equal(("99.62", 2), (income.availableAmount, income.Type));
            // Withdrawing 20 from 99.62 leaves 79.62.
            income.InputAmount = "20";
            Reply(income.GetWithdraw, "merchantWithdraw", "balance");
            ExpectTip("提现成功");
            Assert.Equal("79.62", income.availableAmount);

            income.CashOutOrder();
            CashOutOrderPageModel orders = App.Page<CashOutOrderPage>().Model;
            App.RunUntil(() => orders.CashOutRecordItem.Count == 1);
            CashOutRecordItem row = orders.CashOutRecordItem.Items.Single();
            // The row names the bank and the account the money went to.
            Assert.Matches("^提现-到.+\\(6228480010001234567\\)$", row.Name);
            Assert.Equal("￥20.00", row.Money);
            Reply(row.Click, "findMerchantWithdrawInfo");
            CashOutDetailPageModel detail = App.Page<CashOutDetailPage>().Model;
            Assert.Equal(("¥20.00", row.OutTradeNo, "提现到--张三账户"), (detail.amount, detail.out_trade_no, detail.name));
        }

        [Fact]
        public void TransactionRecordsListThePaymentsAndTheirDetails()
        {
            SignedIn();
            string code = ApprovedMerchant();
            Pay("T1" + code, "100.00");
            Pay("T0" + code, "50.00", "ALIPAY");
            OrderRecordPage page = Records(Home(code));
            // Newest first: 50.00 at 6‰ comes before 100.00 at 3.8‰.
            Assert.Equal(new[] { ("￥50.00", "￥0.30", "￥49.70"), ("￥100.00", "￥0.38", "￥99.62") },
                page.Model.GetLiRecordItem.Items.Select(r => (r.TotalMoney, r.FormalitiesMoney, r.RealMoney)));
            GetLiRecordItem row = page.Model.GetLiRecordItem.GetItem(1);
            Assert.Equal("支付成功", row.NowState);
            row.Click();
            OrderMsgPageModel detail = App.Page<OrderMsgPage>().Model;
            // A payment made without naming a method shows as a WeChat scan.
            Assert.Equal(("￥100.00", "￥0.38", "￥99.62", "3.8‰", "支付成功", "微信扫码支付"),
                (detail.Amount, detail.Fees, detail.RealMoney, detail.rate, detail.NowState, detail.PayStyle));
            detail.GetBack();
            page.Model.GetLiRecordItem.GetItem(0).Click();
            Assert.Equal(("6‰", "支付宝扫码支付"), (App.Page<OrderMsgPage>().Model.rate, App.Page<OrderMsgPage>().Model.PayStyle));
        }

        [Fact]
        public void ProviderIsAddedByItsIdAndItsSwitchIsKept()
        {
            string other = SignedInBeside();
            string code = ApprovedMerchant();
            // The control call makes the other user a service provider and prints its ID.
            string provider = Regex.Match(Control("/_review?provider=" + other).Text, "service provider (\\d+)$").Groups[1].Value;
            MerchantHomePageModel home = Home(code);
            home.Add();
            home.SureAdd();
            ExpectTip("ID不能为空");
            // An ID that is not a provider is accepted by the request but adds nothing to the
            // list.
            home.AddInput = "1";
            Reply(home.SureAdd, "insertAcquiringInfo");
            Reply(home.ServiceProvider, "selectAcquiringList");
            Assert.Equal(0, home.SerMerchantItem.Count);
            home.AddInput = provider;
            Reply(home.SureAdd, "insertAcquiringInfo");
            // A payment after adding the provider shows 0.05 earned on its row.
            Pay("T1" + code, "50.00");
            Reply(home.ServiceProvider, "selectAcquiringList");
            SerMerchantItem row = home.SerMerchantItem.Items.Single();
            Assert.Equal(("shop", provider, true, "0.05"), (row.Name, row.Id, row.FlagActive, row.Money));
            // Tapping the row switches the provider off. Reopening the list shows the server kept
            // it off.
            Reply(row.Click, "openAcquiring");
            Assert.False(row.FlagActive);
            home.CloseMerchant();
            Reply(home.ServiceProvider, "selectAcquiringList");
            Assert.False(home.SerMerchantItem.Items.Single().FlagActive);
        }

        [Fact]
        public void FeesAreRoundedAtTheRateIntoTheCodesPool()
        {
            SignedIn();
            string code = ApprovedMerchant();
            // 75.00 × 3.8‰ = 0.285, rounded up to 0.29. 7.50 × 6‰ = 0.045 becomes 0.05, and 1.00 ×
            // 3.8‰ = 0.0038 becomes 0.00. The T+1 pool is 74.71 + 1.00 = 75.71; the T+0 pool is
            // 7.45.
            Assert.EndsWith("(T+1), fee 0.29", Pay("T1" + code, "75.00"));
            Assert.EndsWith("(T+0), fee 0.05", Pay("T0" + code, "7.50"));
            Assert.EndsWith("(T+1), fee 0.00", Pay("T1" + code, "1.00"));
            MerchantHomePageModel home = Home(code);
            Assert.Equal(("75.71", "7.45"), (home.SeparateAccounts, home.SelfCollection));
        }

        [Fact]
        public void WithdrawalsAreCheckedAgainstTheirOwnPool()
        {
            SignedIn();
            string code = ApprovedMerchant();
            Pay("T1" + code, "100.00");
            Pay("T0" + code, "50.00");
            MerchantHomePageModel home = Home(code);
            SplitIncomePageModel income = Income(home);
            // Empty input and text that is not a number get their tips with no request named. 100
            // is over the 99.62 pool.
            Check("请输入金额", income.GetWithdraw);
            income.InputAmount = "1a";
            Check("请输入正确金额", income.GetWithdraw);
            income.InputAmount = "100";
            Check("可用余额不足", income.GetWithdraw, "merchantWithdraw");

            // The single view lists the 50.00 payment with its 49.70 after fees. 50 is more than
            // that, while 49 fits and leaves 0.70.
            Reply(income.T1_1, "singleBalance");
            Assert.Equal(("49.70", "￥50.00"), (income.availableAmount, income.T1singleSettlementItem.Items.Single().TotalMoney));
            income.InputAmount = "50";
            Check("可用余额不足", income.SingleGetWithdraw, "singleWithdraw");
            income.InputAmount = "49";
            Check("提现成功", income.SingleGetWithdraw, "singleWithdraw", "singleBalance");
            // The payment row stays listed after a partial withdrawal.
            Assert.Equal(("0.70", 1), (income.availableAmount, income.T1singleSettlementItem.Count));
            // Switching back shows the T+1 pool untouched at 99.62.
            Reply(income.T0, "balance");
            Assert.Equal("99.62", income.availableAmount);

            income.CashOutOrder();
            // Each pool keeps its own withdrawal records: the main list is empty, and the single
            // one holds the 49.00.
            App.RunUntil(() => App.Page<CashOutOrderPage>().Model.IsHasNall);
            App.Page<CashOutOrderPage>().Model.getBack();
            income.SingeCashOutOrder();
            App.RunUntil(() => App.Page<CashOutOrderPage>().Model.CashOutRecordItem.Count == 1);
            Assert.Equal("￥49.00", App.Page<CashOutOrderPage>().Model.CashOutRecordItem.GetItem(0).Money);
        }

        [Fact]
        public void WithdrawalRecordsAreFoundByOrderNumberAndDate()
        {
            SignedIn();
            string code = ApprovedMerchant();
            Pay("T1" + code, "100.00");
            SplitIncomePageModel income = Income(Home(code));
            foreach (string amount in new[] { "20", "10" })
            {
                income.InputAmount = amount;
                Reply(income.GetWithdraw, "merchantWithdraw", "balance");
            }
            income.CashOutOrder();
            CashOutOrderPageModel page = App.Page<CashOutOrderPage>().Model;
            App.RunUntil(() => page.CashOutRecordItem.Count == 2);
            // Newest first, so the first withdrawal, 20.00, is the second row.
            Assert.Equal(new[] { "￥10.00", "￥20.00" }, page.CashOutRecordItem.Items.Select(r => r.Money));
            string first = page.CashOutRecordItem.GetItem(1).OutTradeNo;

            page.SerachOrderID = "nothing";
            Reply(page.SearchOrderNumber, "findMerchantWithdrawInfo");
            Assert.Equal((0, true), (page.CashOutRecordItem.Count, page.IsHasNall));
            page.SerachOrderID = first;
            Reply(page.SearchOrderNumber, "findMerchantWithdrawInfo");
            Assert.Equal(first, page.CashOutRecordItem.Items.Single().OutTradeNo);

            page.OpenChoicePanel();
            page.ReastChioce();
            // Yesterday and tomorrow both leave out today's withdrawals.
            foreach (int day in new[] { -1, 1 })
            {
                PickDates(page.StartTime, page.EndTime, page.SureChoiceTime, DateTime.Today.AddDays(day));
                Reply(page.SureChoice, "findMerchantWithdrawInfo");
                Assert.Equal((0, true), (page.CashOutRecordItem.Count, page.IsHasNall));
            }
            PickDates(page.StartTime, page.EndTime, page.SureChoiceTime, DateTime.Today);
            Reply(page.SureChoice, "findMerchantWithdrawInfo");
            Assert.Equal(2, page.CashOutRecordItem.Count);
            DroppedDatesNoLongerFilter(page, page.SureChoice, "findMerchantWithdrawInfo", () => page.CashOutRecordItem.Count, 2);
        }

        [Fact]
        public void RecordListsPageOnUnderTheirFilterAndEndOnAFullPage()
        {
            SignedIn();
            string code = ApprovedMerchant();
            for (int i = 1; i <= 7; i++)
            {
                Pay("T1" + code, i + ".00");
            }
            MerchantHomePageModel home = Home(code);
            OrderRecordPage records = Records(home);
            // Seven rows fill the first page exactly. The next page is empty and ends the list.
            Scroll(records, "selectMerchantInfo2");
            Assert.Equal((7, false, true), (records.Model.GetLiRecordItem.Count, records.Model.IsHasNall, records.Model.End));
            records.Model.GetBack();

            SplitIncomePageModel income = Income(home);
            // Eight withdrawals fill the first page, and dragging on ends the list. One more makes
            // nine, with the ninth on the second page.
            CashOutOrderPageModel page = Withdrawals(income, 8);
            Assert.Equal((8, false, true), (page.CashOutRecordItem.Count, page.IsHasNall, page.End));
            page.getBack();
            page = Withdrawals(income, 1);
            Assert.Equal((9, false, true), (page.CashOutRecordItem.Count, page.IsHasNall, page.End));
            // A filter chosen at the end of the list still pages on, and its later pages keep it.
            page.OpenChoicePanel();
            PickDates(page.StartTime, page.EndTime, page.SureChoiceTime, DateTime.Today);
            Reply(page.SureChoice, "findMerchantWithdrawInfo");
            Assert.Equal((8, DateTime.Today.ToString("yyyy-MM-dd")), (page.CashOutRecordItem.Count, page.StartTimeValue));
            Scroll(App.Page<CashOutOrderPage>(), "findMerchantWithdrawInfo");
            Assert.Equal((9, DateTime.Today.ToString("yyyy-MM-dd")), (page.CashOutRecordItem.Count, page.StartTimeValue));
        }

        [Fact]
        public void TransactionRecordsArePagedAndFiltered()
        {
            SignedIn();
            string code = ApprovedMerchant();
            // Each payment reply starts "order <number>:", and the number is kept to search for
            // later.
            string[] orders = Enumerable.Range(1, 9).Select(i => Regex.Match(Pay("T1" + code, i + ".00"), "^order (\\w+):").Groups[1].Value).ToArray();
            OrderRecordPage page = Records(Home(code));
            OrderRecordPageModel model = page.Model;
            // Newest first, seven to a page.
            Assert.Equal(("￥9.00", 7, false), (model.GetLiRecordItem.GetItem(0).TotalMoney, model.GetLiRecordItem.Count, model.End));
            Scroll(page, "selectMerchantInfo2");
            Assert.Equal(("￥1.00", 9, true), (model.GetLiRecordItem.GetItem(8).TotalMoney, model.GetLiRecordItem.Count, model.End));

            model.OpenChoicePanel();
            // Every payment succeeded, so the failure filter finds none.
            model.ChoiceTransactionFail();
            Reply(model.Sure, "selectMerchantInfo2");
            Assert.Equal((0, true), (model.GetLiRecordItem.Count, model.IsHasNall));
            model.ChoiseTransactionSuccess();
            foreach (int day in new[] { -1, 1 })
            {
                PickDates(model.StartTime, model.EndTime, model.SureChoiceTime, DateTime.Today.AddDays(day));
                Reply(model.Sure, "selectMerchantInfo2");
                Assert.Equal((0, true), (model.GetLiRecordItem.Count, model.IsHasNall));
            }
            PickDates(model.StartTime, model.EndTime, model.SureChoiceTime, DateTime.Today);
            Reply(model.Sure, "selectMerchantInfo2");
            Assert.Equal(7, model.GetLiRecordItem.Count);
            model.SerachOrderID = orders[4];
            Reply(model.SearchOrderNumber, "selectMerchantInfo2");
            GetLiRecordItem found = model.GetLiRecordItem.Items.Single();
            Assert.Equal(("￥5.00", orders[4]), (found.TotalMoney, found.outTradeNo));

            DroppedDatesNoLongerFilter(model, model.Sure, "selectMerchantInfo2", () => model.GetLiRecordItem.Count, 7);
        }

        [Fact]
        public void PayCodeOfOneMerchantIsRefusedToAnother()
        {
            SignedIn();
            string code = ApprovedMerchant();
            string second = SecondMerchant();
            PaymentCodePageModel page = PayCodes();
            CodeItem first = page.CodeItemList.Items.Single(r => r.merchant_code == code), other = page.CodeItemList.Items.Single(r => r.merchant_code == second);
            string payCode = "PC" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Photo(PayUrl + payCode);
            Check("添加成功", Scan(first).Sure, "bindMerchantPayCode", "findMerchantPayCodeList");
            Assert.True(first.BindActive);
            // The second merchant is refused both a code bound to the first and the first
            // merchant's own T+1 code.
            foreach (string bound in new[] { payCode, "T1" + code })
            {
                Photo(PayUrl + bound);
                Check("该收款码已绑定其他商户", Scan(other).Sure, "bindMerchantPayCode");
            }
            Assert.False(other.BindActive);
            Assert.Matches("paid to merchant " + code + " \\(T\\+1\\)", Pay(payCode, "1.00"));
        }

        [Fact]
        public void PaymentsOverTheCapsAreRefusedAndTheDaysTakingsEarnTheirTier()
        {
            SignedIn();
            string code = ApprovedMerchant();
            // 5000.01 is over the 5000.00 single limit.
            Assert.Equal(400, Control("/_pay?code=T1" + code + "&amount=5000.01").Status);
            // Nine T+1 payments and one T+0 payment of 5000.00 reach the 50000.00 daily cap
            // exactly, so even 0.01 more is refused. T+1 gives 9 × (5000 − 19.00) = 44829.00 and
            // T+0 gives 5000 − 30.00 = 4970.00. 50000.00 reaches the 0.5% tier, giving 250.00.
            for (int i = 0; i < 10; i++)
            {
                Pay((i == 9 ? "T0" : "T1") + code, "5000.00");
            }
            Assert.Equal(400, Control("/_pay?code=T0" + code + "&amount=0.01").Status);
            MerchantHomePageModel home = Home(code);
            Assert.Equal(("44829.00", "4970.00"), (home.DayProfit, home.DaySelf));
            Assert.Equal("250.00", Commission(home).Model.Money);
        }

        // --- what the person does, step by step ---

        /// <summary>
        /// Registers another user first, on the app started once for that (the user's phone), then a user who is
        /// left logged in on the app started again.
        /// </summary>
        private static string SignedInBeside()
        {
            // The other user is registered first, because SignedIn starts the app again and leaves
            // its own user logged in.
            string other = Registered();
            SignedIn();
            return other;
        }

        /// <summary>
        /// The date picker's day chosen as the start and as the end of the range.
        /// </summary>
        private static void PickDates(Action start, Action end, Action sure, DateTime day)
        {
            foreach (Action open in new[] { start, end })
            {
                open();
                // The day is set on the picker's static field between opening the picker and
                // confirming it.
                DatePickerGroup._selectTime = day;
                sure();
            }
        }

        /// <summary>
        /// On a record list's filter (the withdrawal or the transaction records): a date cleared by the reset (with any order
        /// number), or cancelled on the picker, no longer filters, so search lists all the rows again.
        /// </summary>
        private static void DroppedDatesNoLongerFilter(dynamic filter, Action search, string action, Func<int> rows, int all)
        {
            // Both record filters have these members, so the filter is taken as dynamic.
            Action start = () => filter.StartTime(), end = () => filter.EndTime(), sure = () => filter.SureChoiceTime();
            PickDates(start, end, sure, DateTime.Today.AddDays(1));
            filter.ReastChioce();
            Reply(search, action);
            Assert.Equal(all, rows());
            PickDates(start, end, sure, DateTime.Today.AddDays(1));
            // Opening each picker and closing it without confirming drops its date.
            start();
            filter.CloseChoiceTime();
            end();
            filter.CloseChoiceTime();
            Reply(search, action);
            Assert.Equal(all, rows());
        }

        /// <summary>
        /// A second micro merchant of the user's, applied for directly on the papers already in storage, and approved.
        /// </summary>
        private static string SecondMerchant()
        {
            // Reuses the newest photo and document pages uploaded into local storage.
            string storage = Aliyun.OSS.OssClient.StoragePath;
            // Paths are turned to '/' because they are joined into URLs.
            string Newest(string folder, string pattern) => Path.GetRelativePath(storage, Directory.GetFiles(Path.Combine(storage, folder), pattern, SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First()).Replace('\\', '/');
            string photo = "http://images.example/" + Newest(Path.Combine("imageAuth", "Image"), "*");
            string document = Path.GetDirectoryName(Newest("imageAuth", "*.docx")).Replace('\\', '/');
            Dictionary<string, object> fields = new Dictionary<string, object>
            {
                ["contact_name"] = "李四", ["contact_certification_no"] = IdNo, ["contact_mobile"] = UniqueMobile(),
                ["address"] = "湖南省长沙市雨花区韶山路18号", ["mcc"] = "5499", ["bank_account_no"] = "6228480010007654321", ["bank_code"] = "103551000017",
                ["bank_name"] = "李四", ["merchant_types"] = "5", ["legal_certification_front_photo_oss"] = photo, ["legal_certification_back_photo_oss"] = photo,
                ["bank_card_front_photo_oss"] = photo, ["door_head_photo_oss"] = photo,
                ["additional_photo"] = Enumerable.Range(1, 5).Select(i => new { name = "第" + i + "页", url = "http://images.example/" + document + "/" + i + ".jpg", oss = "" }).ToArray(),
            };
            // Cleared so the application number read below is this one's.
            App.ClearPrinted();
            Assert.Equal(200, (int)Reply(() => WebUtility.Post(fields, "MerchantSignin", true), "MerchantSignin")["code"]);
            return Approve(App.LastPrinted("merchant application (SH\\d+) \\(李四\\) submitted by"));
        }

        private static PaymentCodePageModel PayCodes()
        {
            App.Page<MainPage>().Model.UserHome();
            Reply(App.Page<UserCenterPage>().Model.OpenPaymentCodePage, "findMerchantPayCodeList");
            return App.Page<PaymentCodePage>().Model;
        }

        /// <summary>
        /// Taps the row, and the scanner reads the photo; the dialog that asks to bind.
        /// </summary>
        private static DialogPageModel Scan(CodeItem row)
        {
            row.Click();
            // The bind dialog appears once the scanner has read the photo and closed.
            App.RunUntil(() => App.Page<DialogPage>() != null && App.Page<ShowQRCodePage>() == null);
            Assert.Equal(("提示", "确认绑定该收款码?"), (App.Page<DialogPage>().Model.Title, App.Page<DialogPage>().Model.Content));
            return App.Page<DialogPage>().Model;
        }

        /// <summary>
        /// Does act and waits for that many replies to the action.
        /// </summary>
        private static void Replies(Action act, string action, int count)
        {
            int replies = 0;
            // Only replies whose user data names the action count. The handler is removed
            // afterwards, so later waits start from zero.
            EventHandler<GameEventArgs> handler = (sender, e) => replies += ((WebRequestSuccessEventArgs)e).UserData.ToString() == action ? 1 : 0;
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, handler);
            act();
            App.RunUntil(() => replies == count);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, handler);
        }

        private static CommissionActivitiesPage Commission(MerchantHomePageModel home)
        {
            Reply(home.CommissionActivities, "selectRateList", "selectFreesList");
            return App.Page<CommissionActivitiesPage>();
        }

        private static SplitIncomePageModel Income(MerchantHomePageModel home)
        {
            Reply(home.Withdraw, "balance");
            return App.Page<SplitIncomePage>().Model;
        }

        private static OrderRecordPage Records(MerchantHomePageModel home)
        {
            Reply(home.OrderRecord, "selectMerchantInfo2");
            return App.Page<OrderRecordPage>();
        }

        /// <summary>
        /// Withdraws 1.00 that many times, opens the withdrawal list and drags it to its next page.
        /// </summary>
        private static CashOutOrderPageModel Withdrawals(SplitIncomePageModel income, int times)
        {
            for (int i = 0; i < times; i++)
            {
                income.InputAmount = "1";
                Reply(income.GetWithdraw, "merchantWithdraw", "balance");
            }
            income.CashOutOrder();
            CashOutOrderPage page = App.Page<CashOutOrderPage>();
            // The first page shows eight rows.
            App.RunUntil(() => page.Model.CashOutRecordItem.Count == 8);
            Scroll(page, "findMerchantWithdrawInfo");
            return page.Model;
        }

        /// <summary>
        /// Drags the page's list past its end and waits for the next page.
        /// </summary>
        private static void Scroll(UGuiFormPage page, string action)
        {
            ScrollRect scroll = page.GetComponentInChildren<ScrollRect>();
            // A scroll position just past the end asks for the next page.
            Reply(() => scroll.onValueChanged.Invoke(new Vector2(0, -0.01f)), action);
        }
    }
}
