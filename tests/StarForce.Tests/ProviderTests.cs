/*
 * These xUnit tests drive the service-provider, cloud-speaker and referral pages through their
 * page models, the way a person taps through them. Platform-side steps such as approving a
 * provider or paying an order go through `Control` and `Pay`. Each test builds its own users and
 * merchants with the helpers at the bottom and the static `Users` helpers, then asserts on the
 * values the models expose. Steps that should reach the server name the requests they expect in
 * `Reply` or `Check`. The tests rely on pages being fetched afresh with `App.Page<T>()` after each
 * step, so a helper often waits for an old page to close before it opens a new one.
 */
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
    /// Issue 9: the service provider's pages, cloud speakers and the referral, driven as a person drives them;
    /// customers and the platform through the controls.
    /// </summary>
    public class ProviderTests
    {
        /// <summary>
        /// Prefix of the speaker-order payment URL; `Buy` appends the order id printed by the
        /// server to rebuild the URL the QR code must show.
        /// </summary>
        private const string PayUrl = "https://pay.shop.example/pay?code=";

        /// <summary>
        /// Read through `App.Page` on every access, so each use gets the main page that is
        /// currently open rather than a model cached from an earlier login.
        /// </summary>
        private static MainPageModel Main
        {
            get { return App.Page<MainPage>().Model; }
        }

        [Fact]
        public void ProviderHomeShowsItsMerchantsAndTheirIncome()
        {
            // Before the user is a provider, opening the provider entry is expected to fetch only
            // the promotion info and show the not-a-provider state.
            string phone = SignedIn();
            Reply(Main.ServiceProvider, "selectPromoteServiceInfo");
            Assert.True(App.Page<ServiceProviderPage>().Model.IsNotServer);
            string id = MakeProvider(phone);
            LogOut();
            // After the platform approves the provider, a fresh login is needed before the home
            // shows provider data.
            LogIn(App.Page<LoginPage>(), phone, "abc123");
            ServiceProviderPageModel page = ProviderHome();
            // A new provider has its ID prefixed, a 0.1% rate and no merchants yet.
            Assert.Equal(("ID:" + id, "0.1%", "0", true), (page.facilitator_id, page.rate, page.serviceNum, page.IsNotServer));

            string code = MerchantWithProvider(id);
            LogIn(StartAtLogin(), phone, "abc123");
            page = ProviderHome();
            // One merchant paid 2000.00 at the 0.1% rate, so income is 2000 × 0.001 = 2.00, and
            // every income figure below shows 2.
            Assert.Equal(("1", false, "2000.00", "2.00"), (page.serviceNum, page.IsNotServer, page.total, page.income));
            Assert.Equal(("￥2", "￥2", "￥2", "￥2"), (page.available_amount, page.todayIncome, page.monthIncome, page.totalIncome));
            Reply(page.OpenList, "selectMyMerchantList");
            SerMerchantItem row = page.SerMerchantItem.Items.Single();
            Assert.Equal(("张三", code, "￥2.00", true), (row.Name, row.Id, row.Money, row.FlagActive));
            // Toggling the merchant row is expected to switch it off and clear its active flag.
            Reply(row.Click, "serviceOpenMerchant");
            ExpectTip("操作成功");
            Assert.False(row.FlagActive);
        }

        [Fact]
        public void ApiSettingsAreCopiedAndTheCallbackIsChanged()
        {
            string phone = Registered();
            string id = MakeProvider(phone);
            LogIn(App.Page<LoginPage>(), phone, "abc123");
            ProviderAPIPageModel api = Api(ProviderHome());
            // The app id is the provider id with an "app" prefix, and the callback starts empty.
            Assert.Equal(("app" + id, ""), (api.app_id, api.callback_url));
            api.CpoyAppId();
            ExpectTip("已复制到粘贴板");
            Assert.Equal("app" + id, GUIUtility.systemCopyBuffer);
            api.CopyPublicKey();
            Assert.False(string.IsNullOrEmpty(api.public_key));
            Assert.Equal(api.public_key, GUIUtility.systemCopyBuffer);

            // Opening the callback panel leaves the input empty, so the first confirm equals the
            // stored empty value and is rejected as unchanged.
            api.Sure();
            Assert.Equal((true, ""), (api.CallBackPanelActive, api.InputCallBackUrl));
            Check("输入内容与原有内容一致", api.EnterCallBack);
            // Text that is not a URL gets the format tip; only a well-formed address reaches the
            // confirmation dialog.
            api.InputCallBackUrl = "notaurl";
            Check("请填写正确的URl", api.EnterCallBack);
            api.InputCallBackUrl = "https://shop.example/notify";
            api.EnterCallBack();
            Assert.Equal("确认修改回调地址吗?", App.Page<DialogPage>().Model.Content);
            // Cancelling the dialog must leave the stored callback untouched.
            App.Page<DialogPage>().Model.Canel();
            Assert.Equal("", api.callback_url);
            api.EnterCallBack();
            Reply(App.Page<DialogPage>().Model.Sure, "updateServiceOpenerUrl");
            ExpectTip("修改成功");
            Assert.Equal(("https://shop.example/notify", false), (api.callback_url, api.CallBackPanelActive));
            api.GetBack();
            // Reopening the API page after going back shows the new address, so it was stored by
            // the server and not only held on the page.
            api = Api(App.Page<ServiceProviderPage>().Model);
            Assert.Equal("https://shop.example/notify", api.callback_url);
            api.CopyCallBackUrl();
            Assert.Equal("https://shop.example/notify", GUIUtility.systemCopyBuffer);
        }

        [Fact]
        public void ProviderWithdrawsItsIncomeAndListsItsMerchantsOrders()
        {
            string phone = Registered();
            MerchantWithProvider(MakeProvider(phone));
            LogIn(StartAtLogin(), phone, "abc123");
            // A settlement account must exist before a withdrawal can pick one.
            ActiveAccount(phone);
            CashOutPageModel cash = CashOut(ProviderHome());
            Assert.Equal("2.00", cash.availableAmount);
            cash.ChooseAcountItem.GetItem(0).Click();
            Assert.Equal("张三", cash.SettlementAccount);
            cash.InputAmount = "1";
            // Withdrawing 1 of the 2.00 income leaves 1 available.
            Check("提现成功", cash.GetWithdraw, "serviceWithdraw");
            Assert.Equal("1", cash.availableAmount);

            cash.OpenCashOutRecord();
            CashOutOrderPageModel records = App.Page<CashOutOrderPage>().Model;
            // The record list fills in asynchronously, so the test waits for its single row.
            App.RunUntil(() => records.CashOutRecordItem.Count == 1);
            CashOutRecordItem record = records.CashOutRecordItem.Items.Single();
            Assert.Equal(("￥1.00", "提现-到中国银行(6217000012345678)"), (record.Money, record.Name));
            Reply(record.Click, "findUserWithdrawInfo");
            Assert.Equal(("¥1.00", record.OutTradeNo), (App.Page<CashOutDetailPage>().Model.amount, App.Page<CashOutDetailPage>().Model.out_trade_no));
            App.Page<CashOutDetailPage>().Model.OnTapClose();
            records.getBack();
            cash.GetBack();

            Reply(App.Page<ServiceProviderPage>().Model.openMore, "selectServiceInfo2");
            GetLiRecordItem order = App.Page<OrderRecordPage>().Model.GetLiRecordItem.Items.Single();
            // The order fee is 2000.00 × 3.8‰ = 7.60, the rate the detail page shows next.
            Assert.Equal(("￥2000.00", "￥7.60", "支付成功"), (order.TotalMoney, order.FormalitiesMoney, order.NowState));
            order.Click();
            OrderMsgPageModel detail = App.Page<OrderMsgPage>().Model;
            Assert.Equal(("￥2000.00", "3.8‰", "微信扫码支付", order.outTradeNo), (detail.Amount, detail.rate, detail.PayStyle, detail.OutradeNo));
        }

        [Fact]
        public void ProviderCannotOverdrawAndASwitchedOffMerchantEarnsItNothing()
        {
            string phone = Registered();
            string code = MerchantWithProvider(MakeProvider(phone));
            LogIn(StartAtLogin(), phone, "abc123");
            ActiveAccount(phone);
            ServiceProviderPageModel page = ProviderHome();
            CashOutPageModel cash = CashOut(page);
            cash.ChooseAcountItem.GetItem(0).Click();
            cash.InputAmount = "3";
            // 3 exceeds the 2.00 available, and the server is expected to refuse it.
            Check("可用余额不足", cash.GetWithdraw, "serviceWithdraw");
            cash.GetBack();
            // Reopening the cash-out page clears the chosen account, so the next withdrawal fails
            // locally until an account is picked again.
            cash = CashOut(page);
            Assert.Equal(("2.00", ""), (cash.availableAmount, cash.SettlementAccount));
            cash.InputAmount = "1";
            Check("请选择结算账户", cash.GetWithdraw);
            cash.ChooseAcountItem.GetItem(0).Click();
            // Both an empty amount and "1.5" are expected to be refused before any request is
            // sent.
            foreach (string amount in new[] { "", "1.5" })
            {
                cash.InputAmount = amount;
                Check("请输入正确金额", cash.GetWithdraw);
            }
            cash.GetBack();

            Reply(page.OpenList, "selectMyMerchantList");
            // Switching the merchant off here means the next 2000.00 payment raises the total to
            // 4000.00 but adds nothing to income.
            Reply(page.SerMerchantItem.GetItem(0).Click, "serviceOpenMerchant");
            Pay("T1" + code, "2000.00");
            page = ProviderHome();
            Assert.Equal(("4000.00", "2.00", "￥2"), (page.total, page.income, page.available_amount));
            Reply(page.OpenList, "selectMyMerchantList");
            Assert.Equal(("￥2.00", false), (page.SerMerchantItem.GetItem(0).Money, page.SerMerchantItem.GetItem(0).FlagActive));
            cash = CashOut(page);
            cash.ChooseAcountItem.GetItem(0).Click();
            cash.InputAmount = "3";
            Check("可用余额不足", cash.GetWithdraw, "serviceWithdraw");
            // With 2.00 still available, 3 is refused and 2 succeeds, leaving 0.00.
            cash.InputAmount = "2";
            Check("提现成功", cash.GetWithdraw, "serviceWithdraw");
            cash.GetBack();
            Assert.Equal("0.00", CashOut(page).availableAmount);
        }

        [Fact]
        public void ProviderTogglesTwoMerchantsAtOnceAndItsListComesBackToItsPlace()
        {
            string phone = Registered();
            string id = MakeProvider(phone);
            MerchantWithProvider(id);
            MerchantWithProvider(id);
            LogIn(StartAtLogin(), phone, "abc123");
            ServiceProviderPageModel page = ProviderHome();
            // The list's height, as the page's layout gives it; then the page is left twice without opening the list.
            RectTransform list = App.Page<ServiceProviderPage>().GetComponentsInChildren<RectTransform>().Single(t => t.name == "m_List");
            list.sizeDelta = new Vector2(750, 900);
            ProviderHome();
            page = ProviderHome();
            Reply(page.OpenList, "selectMyMerchantList");
            App.Frames(0.5f);
            // After half a second of frames the list is expected back at its resting place, y = 0.
            Assert.Equal(0, list.localPosition.y);

            SerMerchantItem[] rows = page.SerMerchantItem.Items.ToArray();
            // Both rows are clicked within one step, so two toggle requests are in flight together
            // and each row must end switched off.
            Reply(() => { rows[0].Click(); rows[1].Click(); }, "serviceOpenMerchant");
            App.RunUntil(() => !rows[0].FlagActive && !rows[1].FlagActive);
        }

        [Fact]
        public void SpeakersAreBoughtPaidAndBound()
        {
            SignedIn();
            string code = ApprovedMerchant();
            CloudBroadcastPageModel list = Speakers();
            BroadItem row = list.BroadItemList.Items.Single();
            Assert.Equal(("张三", code, true, false), (row.ShopName, row.merchant_code, row.NoActive, row.BindActive));
            row.PayToBind();
            CloudPayPageModel pay = App.Page<CloudPayPage>().Model;
            // One speaker costs 100, so the count starts at 1 with 100 to pay.
            Assert.Equal((1, "去支付100元"), (pay.PayNum, pay.ShowPayAmount));
            // Reducing at 1 keeps the count at 1, its minimum.
            pay.ReduceNum();
            Assert.Equal(1, pay.PayNum);
            pay.AddNum();
            Assert.Equal((2, "去支付200元"), (pay.PayNum, pay.ShowPayAmount));
            string url = Buy(pay);
            // The first payment of the order settles 200.00 for two speakers, and a second payment
            // of the same URL is answered with status 400.
            Assert.Matches("^speaker order SO\\d+ paid: 200.00 for 2 speakers", Pay(url, ""));
            Assert.Equal(400, Control("/_pay?code=" + Uri.EscapeDataString(url)).Status);
            Reply(pay.ConfirmPay, "findMerchantSoundList");
            pay.OnTapClose();
            row = list.BroadItemList.Items.Single();
            // Once paid, the row offers binding and counts two speakers.
            Assert.Equal((true, 2), (row.BindActive, row.Count));

            string speaker = NewSpeaker();
            // The scanned text is the IMEI followed by "|SPK-V2", and the page keeps only the
            // IMEI.
            BindPageModel bind = Bind(row, speaker + "|SPK-V2");
            Assert.Equal(speaker, bind.IEMECode);
            Check("绑定成功", bind.ConfirmBind, "insertClientId", "findMerchantSoundList");
            row = list.BroadItemList.Items.Single();
            // After one bind the row reports one added speaker, and the bound list holds that IMEI
            // against the merchant code.
            Assert.Equal(("已添加1个云播报", 1, false), (row.BindTxt, row.Count, row.NoActive));
            Assert.Equal((speaker, code), (row.BindMsgItemList.Items.Single().client_id, row.BindMsgItemList.Items.Single().merchant_code));
        }

        [Fact]
        public void SpeakerIsBoundOnlyFromItsCodeToAPaidOrderWithAFreeSpeaker()
        {
            SignedIn();
            string code = ApprovedMerchant();
            CloudBroadcastPageModel list = Speakers();
            list.BroadItemList.GetItem(0).PayToBind();
            CloudPayPageModel pay = App.Page<CloudPayPage>().Model;
            pay.AddNum();
            string url = Buy(pay);
            // The order id is taken from the end of the payment URL so the bind page can be opened
            // for that order directly.
            string order = Regex.Match(url, "code=(SO\\d+)$").Groups[1].Value;
            Reply(pay.ConfirmPay, "findMerchantSoundList");
            pay.OnTapClose();
            // The order is still unpaid, so the row does not offer binding yet.
            Assert.False(list.BroadItemList.GetItem(0).BindActive);

            // The bind page for the order, before it is paid.
            GameEntry.UI.OpenUIForm(UIFormId.BindPage, new BindItemData { merchant_code = code, order_id = order });
            App.RunUntil(() => App.Page<BindPage>() != null);
            BindPageModel bind = App.Page<BindPage>().Model;
            string[] speakers = { NewSpeaker(), NewSpeaker(), NewSpeaker() };
            // Three malformed scans are rejected and leave the IMEI empty: a bare IMEI, an IMEI
            // with an extra digit and a trailing bar, and a 14-digit prefix with a different
            // suffix.
            foreach (string wrong in new[] { speakers[0], speakers[0] + "2|", speakers[0].Substring(0, 14) + "|12" })
            {
                Photo(wrong);
                Check("请选择正确的二维码", bind.SweepQRCode);
                Assert.Equal("", bind.IEMECode);
            }
            Photo(speakers[0] + "|SPK-V2");
            bind.SweepQRCode();
            // The scanner page must close and the IMEI be filled before confirming, or the confirm
            // would use an empty code.
            App.RunUntil(() => bind.IEMECode == speakers[0] && App.Page<ShowQRCodePage>() == null);
            // A well-formed code still fails while the order is unpaid.
            Check("订单不存在或未支付", bind.ConfirmBind, "insertClientId");

            Pay(url, "");
            list = Speakers();
            // This row is kept after it goes stale. Later binds through it show that the server,
            // not the row's cached state, decides.
            BroadItem stale = list.BroadItemList.GetItem(0);
            Assert.Equal((true, 2), (stale.BindActive, stale.Count));
            Check("绑定成功", Bind(stale, speakers[0] + "|SPK-V2").ConfirmBind, "insertClientId", "findMerchantSoundList");
            // Binding the same IMEI again is refused as already bound.
            Check("该云播报已绑定", Bind(list.BroadItemList.GetItem(0), speakers[0] + "|SPK-V2").ConfirmBind, "insertClientId");
            Check("绑定成功", Bind(list.BroadItemList.GetItem(0), speakers[1] + "|SPK-V2").ConfirmBind, "insertClientId", "findMerchantSoundList");
            // With both speakers of the order bound, the row no longer offers binding.
            Assert.False(list.BroadItemList.GetItem(0).BindActive);
            // The stale row still opens a bind page, and the server refuses a third speaker for a
            // two-speaker order.
            Check("该订单的云播报已全部绑定", Bind(stale, speakers[2] + "|SPK-V2").ConfirmBind, "insertClientId");
            App.RunUntil(() => App.Page<BindPage>() == null);
            // The bound list keeps the two IMEIs in the order they were bound.
            Assert.Equal(new[] { speakers[0], speakers[1] }, Speakers().BroadItemList.GetItem(0).BindMsgItemList.Items.Select(i => i.client_id));
        }

        [Fact]
        public void ReferralBindsAnAccountCountsItsRefereeAndCashesOutTheMonth()
        {
            string phone = SignedIn();
            string user = GameEntry.UserInfoData.UserId.ToString();
            ActiveAccount(phone);
            // The merchant belongs to a user who registered with this user as referee.
            string code = ReferredMerchant(user).Code;
            Pay("T1" + code, "1000.00");
            // 1000.00 on WeChat plus 500.00 on Alipay make the 1500 income. At 2‰ that is 3, and
            // with the 10 reward the available amount is 13.00.
            Pay("T1" + code, "500.00", "ALIPAY");
            LogIn(StartAtLogin(), phone, "abc123");
            ExtensionPage page = Referral("promote", "selectMyOpenList");
            ExtensionPageModel referral = page.Model;
            RawImage qr = page.GetComponentsInChildren<RawImage>().Single(i => i.name == "m_QRImage");
            // The share QR code must decode to the registration link carrying this user's ID as
            // referee.
            Assert.Equal("https://pay.shop.example/#/Register?rec_id=" + user, Decode(qr.texture));
            string gallery = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "..", "gallery"));
            // Lists the PNG files in a gallery folder beside the app's persistent data path; the
            // folder may not exist yet.
            string[] Saved() => Directory.Exists(gallery) ? Directory.GetFiles(gallery, "*.png") : new string[0];
            string[] before = Saved();
            referral.SaveShare();
            // Saving the share image must add exactly one new PNG.
            Assert.Single(Saved().Except(before));
            // No settlement account is bound yet, so the referral page is in its inactive state.
            Assert.True(referral.NoActive);
            AccountItem account = referral.AccountItem.Items.Single();
            Assert.Equal(0, account.State);
            account.Click();
            Check("成功", referral.Next, "bandXFTAccount", "promote");
            Assert.Equal((false, "推广码:" + user, "2‰"), (referral.NoActive, referral.code, referral.rate));
            Assert.Equal(("1500元", 1, "10元", "13.00元", "推广注册:1"), (referral.income, referral.amount, referral.promoteIncome, referral.available_amount, referral.refereeNum));
            // One first payment on WeChat and one on Alipay, at 5 each, make the 10 reward.
            Assert.Equal(("1个", "1个", "10元", "5元/个"), Micro(referral));

            Reply(referral.OpenOrderPage, "findUserPromoteInfo");
            OrderPageModel months = App.Page<OrderPage>().Model;
            OrderItem month = months.OrderItemList.Items.Single();
            Assert.Equal(("￥13", true), (month.Money, month.CanTiXian));
            Reply(month.Click, "userBalance");
            Assert.Equal("13", App.Page<ExtensionCashOutPage>().Model.availableAmount);
            Check("提现成功", App.Page<ExtensionCashOutPage>().Model.GetWithdraw, "userWithdraw", "findUserPromoteInfo");
            // After withdrawing the month's 13, that month can no longer be cashed out.
            Assert.False(months.OrderItemList.Items.Single().CanTiXian);
            months.OnTapClose();
            referral.OpenCashOutOrderPage();
            CashOutOrderPageModel withdrawals = App.Page<CashOutOrderPage>().Model;
            App.RunUntil(() => withdrawals.CashOutRecordItem.Count == 1);
            CashOutRecordItem row = withdrawals.CashOutRecordItem.Items.Single();
            Assert.Equal(("￥13.00", "提现-到中国银行(6217000012345678)"), (row.Money, row.Name));
        }

        [Fact]
        public void ReferralCountsOnlyItsRefereesAndEachMerchantsFirstPaymentOnAChannelOnce()
        {
            string phone = SignedIn();
            ActiveAccount(phone);
            string user = GameEntry.UserInfoData.UserId.ToString();
            ExtensionPageModel referral = Referral("promote", "selectMyOpenList").Model;
            referral.AccountItem.GetItem(0).Click();
            // The account is bound first, before any referee exists, so later counts come only
            // from payments.
            Check("成功", referral.Next, "bandXFTAccount", "promote");

            (string code, string referee) = ReferredMerchant(user);
            // This merchant's user was referred by the referee, not by this user, so its payments
            // must not count.
            string other = ReferredMerchant(referee).Code;
            // Each merchant pays twice per channel. All four payments count as income, but only
            // the first per channel counts toward rewards.
            foreach (string merchant in new[] { code, other })
            {
                Pay("T1" + merchant, "1000.00");
                Pay("T0" + merchant, "100.00");
                Pay("T1" + merchant, "500.00", "ALIPAY");
                Pay("T0" + merchant, "50.00", "ALIPAY");
            }
            LogIn(StartAtLogin(), phone, "abc123");
            referral = Referral("promote").Model;
            // The referee's payments total 1000 + 100 + 500 + 50 = 1650. At 2‰ that is 3.3, plus
            // the 10 reward gives 13.30; the other merchant adds nothing.
            Assert.Equal(("1650元", 1, "10元", "13.30元", "推广注册:1"), (referral.income, referral.amount, referral.promoteIncome, referral.available_amount, referral.refereeNum));
            Assert.Equal(("1个", "1个", "10元", "5元/个"), Micro(referral));

            Reply(referral.OpenCaseOutPage, "userBalance");
            Assert.Equal("13.3", App.Page<ExtensionCashOutPage>().Model.availableAmount);
            Check("提现成功", App.Page<ExtensionCashOutPage>().Model.GetWithdraw, "userWithdraw");
            // The withdrawal page closes on success, and waiting for that lets the next open fetch
            // a fresh balance.
            App.RunUntil(() => App.Page<ExtensionCashOutPage>() == null);
            Reply(referral.OpenCaseOutPage, "userBalance");
            // With the month withdrawn, the balance is 0 and a further withdrawal is refused.
            Assert.Equal("0", App.Page<ExtensionCashOutPage>().Model.availableAmount);
            Check("该月没有可提现的收益", App.Page<ExtensionCashOutPage>().Model.GetWithdraw, "userWithdraw");
        }

        // --- what the person does, step by step ---

        /// <summary>
        /// The platform makes the user a service provider; its ID.
        /// </summary>
        private static string MakeProvider(string phone)
        {
            (int status, string text) = Control("/_review?provider=" + phone);
            // A non-200 answer fails the test with the server's text as the message.
            Assert.True(status == 200, text);
            // The provider ID is the run of digits at the end of the control reply.
            return Regex.Match(text, "service provider (\\d+)$").Groups[1].Value;
        }

        private static void LogOut()
        {
            // Logging out is done from the user centre, and the confirmation dialog must be
            // accepted.
            Main.UserHome();
            App.Page<UserCenterPage>().Model.LoginOut();
            App.Page<DialogPage>().Model.Sure();
            // Waits until the login page is up and the main page is gone, so the next login starts
            // from a clean state.
            App.RunUntil(() => App.Page<LoginPage>() != null && App.Page<MainPage>() == null);
        }

        /// <summary>
        /// Another user's approved micro merchant, which adds the provider and takes 2000.00 (WeChat, T+1); its code.
        /// </summary>
        private static string MerchantWithProvider(string provider)
        {
            // Signs in as a new user; the provider's own session is left, so callers log the
            // provider back in afterwards.
            SignedIn();
            string code = ApprovedMerchant();
            Home(code).Add();
            App.Page<MerchantHomePage>().Model.AddInput = provider;
            Reply(App.Page<MerchantHomePage>().Model.SureAdd, "insertAcquiringInfo");
            // The T1 WeChat payment of 2000.00 is what gives the provider its 2.00 income at 0.1%.
            Pay("T1" + code, "2000.00");
            return code;
        }

        /// <summary>
        /// The provider's home, opened afresh once its info and income came.
        /// </summary>
        private static ServiceProviderPageModel ProviderHome()
        {
            // Switches to the merchant tab first, so the provider entry is opened afresh each call
            // and the page model is new.
            Main.Merchant();
            Reply(Main.ServiceProvider, "selectServiceInfo", "selectServiceTotalInfo");
            return App.Page<ServiceProviderPage>().Model;
        }

        private static ProviderAPIPageModel Api(ServiceProviderPageModel home)
        {
            // The API page is read only after its settings request is answered.
            Reply(home.OpenApi, "findServiceOpener");
            return App.Page<ProviderAPIPage>().Model;
        }

        private static CashOutPageModel CashOut(ServiceProviderPageModel home)
        {
            // The cash-out page needs both the balance and the account list before an account item
            // can be clicked.
            Reply(home.Withdraw, "serviceBalance", "selectMyOpenList");
            return App.Page<CashOutPage>().Model;
        }

        /// <summary>
        /// A personal settlement account of the logged-in user's, added on the merchant tab and approved.
        /// </summary>
        private static void ActiveAccount(string phone)
        {
            Main.Merchant();
            // The merchant tab must be open for adding the personal account.
            ActivePersonalAccount(phone, "张三");
        }

        /// <summary>
        /// A user registered with that referee on an app started for that, with an approved micro merchant: its code, the user's ID.
        /// </summary>
        private static (string Code, string User) ReferredMerchant(string referee)
        {
            // The new user registers with the referee, and the user ID is read before creating the
            // merchant.
            SignedIn(referee);
            string user = GameEntry.UserInfoData.UserId.ToString();
            return (ApprovedMerchant(), user);
        }

        private static ExtensionPage Referral(params string[] actions)
        {
            // Opened from the user centre; callers pass the requests the referral page is expected
            // to send, which depend on whether an account is bound.
            Main.UserHome();
            Reply(App.Page<UserCenterPage>().Model.OpenExtensionPage, actions);
            return App.Page<ExtensionPage>();
        }

        /// <summary>
        /// The registration record's micro-merchant tab: WeChat and Alipay first payments, rewards, price each.
        /// </summary>
        private static (string, string, string, string) Micro(ExtensionPageModel referral)
        {
            // The micro-merchant tab is chosen before reading, and the WeChat and Alipay reward
            // prices must match, so only one is returned.
            Reply(referral.OpenInNetRecord, "promoteIncome");
            InNetRecordPageModel record = App.Page<InNetRecordPage>().Model;
            record.ChooseModelSmall();
            Assert.Equal(record.ShowAwardA1Wechat, record.ShowAwardA1Alipay);
            (string, string, string, string) shown = (record.ActiveA2Wechat, record.ActiveA2Alipay, record.ShowGetMoney, record.ShowAwardA1Wechat);
            // The record page is closed so the referral page is on top again for later steps.
            record.OnTapClose();
            return shown;
        }

        /// <summary>
        /// A speaker's IMEI (15 digits), new to the server.
        /// </summary>
        private static string NewSpeaker()
        {
            // 86 followed by a 13-digit random number between 10^12 and 10^13 − 1 gives 15 digits.
            // A fresh value per call keeps runs from colliding with speakers already bound.
            return "86" + System.Random.Shared.NextInt64(1000000000000L, 10000000000000L);
        }

        private static CloudBroadcastPageModel Speakers()
        {
            // Any open speaker list is closed first, so `App.Page` returns the newly opened one
            // and its rows reflect the server.
            App.Page<CloudBroadcastPage>()?.Model.OnTapClose();
            Main.UserHome();
            Reply(App.Page<UserCenterPage>().Model.OpenCloudBroadcastPage, "findMerchantSoundList");
            return App.Page<CloudBroadcastPage>().Model;
        }

        /// <summary>
        /// Orders the speakers; the payment URL, as the page's QR code shows it and the server printed it.
        /// </summary>
        private static string Buy(CloudPayPageModel pay)
        {
            // Earlier output is cleared so the last printed speaker order belongs to this
            // purchase.
            App.ClearPrinted();
            Reply(pay.Pay, "merchantBuySound");
            Assert.True(pay.PayBoxActive);
            RawImage image = App.Page<CloudPayPage>().GetComponentsInChildren<RawImage>().Single(i => i.name == "m_CodeImage");
            // The printed line's groups are the order id, the speaker count, the amount and the
            // payment URL.
            Match printed = Regex.Match(App.LastPrinted("(speaker order .*)"), "^speaker order (SO\\d+): (\\d+) for merchant M\\d+, ([0-9.]+) to pay at (.*)$");
            string url = PayUrl + printed.Groups[1].Value;
            // For two speakers the count is "2" and the amount "200.00", and both the QR code and
            // the printed URL must equal the rebuilt URL.
            Assert.Equal((url, url, pay.PayNum + "", pay.PayNum * 100 + ".00"), (Decode(image.texture), printed.Groups[4].Value, printed.Groups[2].Value, printed.Groups[3].Value));
            return url;
        }

        /// <summary>
        /// The row's bind page, with the scanner having read a QR code of text.
        /// </summary>
        private static BindPageModel Bind(BroadItem row, string text)
        {
            // Waits for any earlier bind page to close so the page fetched next is the one this
            // row opens.
            App.RunUntil(() => App.Page<BindPage>() == null);
            row.Bind();
            BindPageModel bind = App.Page<BindPage>().Model;
            Photo(text);
            bind.SweepQRCode();
            // The scanner page must close and the IMEI be read before callers confirm the bind.
            App.RunUntil(() => App.Page<ShowQRCodePage>() == null && bind.IEMECode != "");
            return bind;
        }
    }
}
