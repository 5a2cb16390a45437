/*
 * Drives the account pages end to end through their page models, as a person would: registration,
 * login, password reset, the main tabs, logout and account deletion. Each test starts at the login
 * page through the Users helpers and takes a fresh phone number from NewPhone. Verification codes
 * are read off the captured console with App.LastPrinted. App.RunUntil, App.Frames and App.Wait
 * advance the player so that server replies and timed page changes have landed before each assert.
 */
using System;
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using Xunit;
using static StarForce.Tests.Users;

namespace StarForce.Tests
{
    /// <summary>
    /// The account jobs through the pages, as a person drives them, against the server stand-in.
    /// </summary>
    public class AccountTests
    {
        /// <summary>
        /// Register checks the fields in a fixed order, so each call fixes one field and expects
        /// the next tip: empty name, illegal name, mismatched passwords, then the unticked
        /// agreement.
        /// </summary>
        [Fact]
        public void RegisterChecksEachFieldAndTheCodes()
        {
            LoginPage login = StartAtLogin();
            string phone = NewPhone();
            login.Model.Register();
            RegisterPage register = App.Page<RegisterPage>();
            register.Model.Register();
            ExpectTip("用户名不能为空");
            register.Model.UserName = "官方shop";
            register.Model.Register();
            ExpectTip("用户名不合法");
            // An illegal user name is also cleared from the model, not just reported.
            Assert.Equal(string.Empty, register.Model.UserName);
            register.Model.UserName = "shop";
            register.Model.Tel = phone;
            register.Model.Password = "abc123";
            register.Model.ConfirmPassword = "abc124";
            register.Model.Register();
            ExpectTip("两次密码不相同");
            register.Model.ConfirmPassword = "abc123";
            register.Model.CodeNum = "1";
            register.Model.Register();
            ExpectTip("请同意用户协议与隐私政策");

            // Clearing the captured output means the image code matched below can only come from
            // this request.
            App.ClearPrinted();
            register.Model.GetCode();
            // Both conditions are needed: the code must be printed and the loading page gone
            // before the image code page is driven.
            App.RunUntil(() => App.LastPrinted("image code for " + phone + ": (\\d+)") != null && App.Page<LoadingPage>() == null);
            App.Page<ImageCodePage>().Model.Calculation = "x";
            App.Page<ImageCodePage>().Model.Next();
            ExpectTip("图形验证码错误");
            // A wrong image answer closes the image code page instead of offering another try.
            Assert.Null(App.Page<ImageCodePage>());
            App.Frames(181);

            register.Model.AgreeBtn();
            PassImageCode(phone, register.Model.GetCode);
            register.Model.CodeNum = "000000";
            register.Model.Register();
            ExpectTip("短信验证码错误");
            // The SMS code is taken from the last console line printed for this phone, as a person
            // would read the text message.
            register.Model.CodeNum = App.LastPrinted("SMS code for " + phone + ": (\\d+)");
            register.Model.Register();
            ExpectTip("注册成功");
            // The register page closes a little after the success tip, so a tenth of a second of
            // frames runs before checking.
            App.Frames(0.1f);
            Assert.Null(App.Page<RegisterPage>());
            // A successful registration fills the login form with the new phone and password but
            // stores no PassWord setting.
            Assert.Equal(phone, login.Model.UserName);
            Assert.Equal("abc123", login.Model.Password);
            Assert.False(GameEntry.Setting.HasSetting("PassWord"));
        }

        [Fact]
        public void LogInOpensTheMerchantsAndListensForPushes()
        {
            LoginPage login = StartAtLogin();
            string phone = NewPhone();
            Register(login, phone, "abc123");
            login.Model.Password = "wrong";
            login.Model.Login();
            ExpectTip("密码错误");

            string received = null;
            // Keeps the message of the ReceiveEvent, so the push published below can be seen
            // arriving through the event pool.
            GameEntry.Event.Subscribe(ReceiveEvent.EventId, (sender, e) => received = ((ReceiveEvent)e).Message);
            LogIn(login, phone, "abc123");
            // After login exactly two pages are loaded: the merchant list first, then the main
            // page.
            Assert.Equal(new[] { "MerchantPage", "MainPage" }, Array.ConvertAll(App.Pages, page => page.GetType().Name));
            Assert.True(App.Page<MerchantPage>().Model.MerchantEmpty);
            Assert.Equal(phone, GameEntry.Setting.GetString("NameID"));
            Assert.False(GameEntry.Setting.HasSetting("PassWord"));
            // The push is published only after the client prints that it has connected on this
            // user's topic.
            App.RunUntil(() => App.LastPrinted("(MQTT connected, topic user/" + GameEntry.UserInfoData.UserId + ")") != null);
            App.Server.PublishAsync(GameEntry.UserInfoData.UserId.ToString(), "新订单").GetAwaiter().GetResult();
            App.RunUntil(() => received != null);
            Assert.Equal("新订单", received);
        }

        [Fact]
        public void ResetPasswordReplacesTheOldOne()
        {
            LoginPage login = StartAtLogin();
            string phone = NewPhone();
            Register(login, phone, "abc123");
            login.Model.ForgetPwd();
            ForgetPasswordPage forget = App.Page<ForgetPasswordPage>();
            forget.Model.Tel = phone;
            PassImageCode(phone, forget.Model.GetImageCode);
            forget.Model.Code = App.LastPrinted("SMS code for " + phone + ": (\\d+)");
            forget.Model.Password = "new456";
            forget.Model.ConfirmPassword = "new456";
            forget.Model.ChangePassword();
            ExpectTip("修改密码成功");
            // After the reset the success page is the top page.
            Assert.IsType<ChangePasswordSuccessPage>(App.Pages[0]);

            // The old password is now refused and the new one is accepted.
            login.Model.UserName = phone;
            login.Model.Password = "abc123";
            login.Model.Login();
            ExpectTip("密码错误");
            LogIn(login, phone, "new456");
        }

        [Fact]
        public void MainTabsSwapTheSection()
        {
            LoginPage login = StartAtLogin();
            string phone = NewPhone();
            Register(login, phone, "abc123");
            LogIn(login, phone, "abc123");
            MainPage main = App.Page<MainPage>();
            // The service and merchant tabs each wait for their loading page to close, and then
            // only that section and MainPage are loaded.
            main.Model.ServiceProvider();
            App.RunUntil(() => App.Page<LoadingPage>() == null);
            Assert.Equal(new[] { "ServiceProviderPage", "MainPage" }, Array.ConvertAll(App.Pages, page => page.GetType().Name));
            main.Model.UserHome();
            // The filtered Assert.Single checks that the user centre is the only page open besides
            // the main one.
            UserCenterPage user = Assert.IsType<UserCenterPage>(Assert.Single(App.Pages, page => page != main));
            Assert.Equal("ID：" + GameEntry.UserInfoData.UserId, user.Model.UserId);
            Assert.Equal("shop", user.Model.Account);
            main.Model.Merchant();
            App.RunUntil(() => App.Page<LoadingPage>() == null);
            Assert.Equal(new[] { "MerchantPage", "MainPage" }, Array.ConvertAll(App.Pages, page => page.GetType().Name));
        }

        [Fact]
        public void LogOutAsksFirstAndEndsTheSign()
        {
            LoginPage login = StartAtLogin();
            string phone = NewPhone();
            Register(login, phone, "abc123");
            LogIn(login, phone, "abc123");
            App.Page<MainPage>().Model.UserHome();
            App.Page<UserCenterPage>().Model.LoginOut();
            // Cancelling the confirmation dialog leaves the user centre and the main page open.
            App.Page<DialogPage>().Model.Canel();
            Assert.Equal(new[] { "UserCenterPage", "MainPage" }, Array.ConvertAll(App.Pages, page => page.GetType().Name));

            // The sign is saved before logout so it can be put back afterwards to test it against
            // the server.
            string sign = WebUtility.Sign;
            App.Page<UserCenterPage>().Model.LoginOut();
            App.Page<DialogPage>().Model.Sure();
            ExpectTip("登出成功");
            App.Frames(0.1f);
            Assert.IsType<LoginPage>(Assert.Single(App.Pages));
            WebUtility.Sign = sign;
            // Even with the old sign restored, a signed request no longer gets code 200, so logout
            // ended that sign on the server.
            Assert.NotEqual(200, (int)Reply(() => WebUtility.Post(null, "canDeleteAccount"), "canDeleteAccount")["code"]);
        }

        [Fact]
        public void DeleteAccountRefusesLaterLogins()
        {
            LoginPage login = StartAtLogin();
            string phone = NewPhone();
            Register(login, phone, "abc123");
            LogIn(login, phone, "abc123");
            App.Page<MainPage>().Model.UserHome();
            App.Page<UserCenterPage>().Model.OpenSettingPage();
            App.Page<SettingPage>().Model.OpenAgreePage();
            App.Page<AgreementPage>().Model.OnTapClose();
            App.Page<SettingPage>().Model.OpenCancelAccount();
            AccountOutPage accountOut = App.Page<AccountOutPage>();
            accountOut.Model.ApplyBtn();
            accountOut.Model.ApplyBtnSecond();
            // The first ApplyBtnSecond opens a dialog with the contact tip. After cancelling it
            // and waiting half a second of real time, the same button opens the deletion
            // confirmation.
            Assert.Equal("尚有账户信息未处理请联系客服0000-12345678", App.Page<DialogPage>().Model.Content);
            App.Page<DialogPage>().Model.Canel();
            App.Wait(0.5f);
            accountOut.Model.ApplyBtnSecond();
            Assert.Equal("是否注销账号", App.Page<DialogPage>().Model.Content);
            App.Page<DialogPage>().Model.Sure();
            ExpectTip("账号注销成功");
            login = Assert.IsType<LoginPage>(App.Pages[0]);
            // Logging in again after deletion is refused with the missing-account tip.
            login.Model.Login();
            ExpectTip("账号不存在");
        }
    }
}
