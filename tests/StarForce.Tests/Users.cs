using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace StarForce.Tests
{
    /// <summary>
    /// What a person does before the jobs: registering, logging in; the pictures the camera sees; and the
    /// platform's side, through the server stand-in's control endpoints.
    /// </summary>
    public static class Users
    {
        public const string IdNo = "430104199001011234";

        public static int s_Phone;

        public static string NewPhone()
        {
            return "138" + (++s_Phone).ToString("00000000");
        }

        public static LoginPage StartAtLogin()
        {
            App.Launch();
            App.Frames(2.1f);
            App.Page<FristShowPage>().Model.Agree();
            return App.Page<LoginPage>();
        }

        public static void ExpectTip(string tip)
        {
            App.RunUntil(() => Array.IndexOf(App.Tips, tip) >= 0);
        }

        /// <summary>
        /// The image-code step that open starts: types the code the server printed and sends the SMS.
        /// </summary>
        public static void PassImageCode(string phone, Action open)
        {
            App.ClearPrinted();
            open();
            App.RunUntil(() => App.LastPrinted("image code for " + phone + ": (\\d+)") != null && App.Page<LoadingPage>() == null);
            ImageCodePage imageCode = App.Page<ImageCodePage>();
            imageCode.Model.Calculation = App.LastPrinted("image code for " + phone + ": (\\d+)");
            imageCode.Model.Next();
            App.RunUntil(() => App.LastPrinted("SMS code for " + phone + ": (\\d+)") != null);
            ExpectTip("手机验证码发送成功");
            // The loading overlay keeps a person from tapping on until the reply has closed the page.
            App.RunUntil(() => App.Page<ImageCodePage>() == null && App.Page<LoadingPage>() == null);
        }

        public static RegisterPage FillRegister(LoginPage login, string phone, string password, string refereeId = null)
        {
            login.Model.Register();
            RegisterPage register = App.Page<RegisterPage>();
            register.Model.UserName = "shop";
            register.Model.Tel = phone;
            register.Model.Password = password;
            register.Model.ConfirmPassword = password;
            register.Model.RefereeId = refereeId;
            register.Model.AgreeBtn();
            return register;
        }

        public static void Register(LoginPage login, string phone, string password, string refereeId = null)
        {
            RegisterPage register = FillRegister(login, phone, password, refereeId);
            PassImageCode(phone, register.Model.GetCode);
            register.Model.CodeNum = App.LastPrinted("SMS code for " + phone + ": (\\d+)");
            register.Model.Register();
            ExpectTip("注册成功");
            App.Frames(0.1f);
        }

        public static void LogIn(LoginPage login, string phone, string password)
        {
            login.Model.UserName = phone;
            login.Model.Password = password;
            login.Model.Login();
            App.RunUntil(() => App.Page<MerchantPage>() != null && App.Page<LoadingPage>() == null);
        }

        /// <summary>
        /// A new user, registered and logged in on a freshly started app; the user's phone number.
        /// </summary>
        public static string SignedIn(string refereeId = null)
        {
            LoginPage login = StartAtLogin();
            string phone = NewPhone();
            Register(login, phone, "abc123", refereeId);
            LogIn(login, phone, "abc123");
            return phone;
        }

        /// <summary>
        /// What the camera and the photo library give next: a picture holding a QR code of that text, or
        /// none when text is null.
        /// </summary>
        public static void Photo(string text)
        {
            Texture2D picture = new Texture2D(400, 300);
            Color[] paper = new Color[400 * 300];
            Array.Fill(paper, new Color(0.95f, 0.95f, 0.9f, 1));
            picture.SetPixels(paper);
            if (text != null)
            {
                picture = QRCodeUtility.MixImageAndQRCode(picture, QRCodeUtility.GenerateQRImageConstantSize(text), 72, 22);
            }
            string file = Path.Combine(Path.GetTempPath(), "starforce-tests", Guid.NewGuid().ToString("N") + ".png");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, picture.EncodeToPNG());
            Phone.NextPhotoFile = file;
        }

        /// <summary>
        /// Posts to a control endpoint of the server stand-in; its status and its line of text.
        /// </summary>
        public static (int Status, string Text) Control(string pathAndQuery)
        {
            using (HttpClient client = new HttpClient())
            using (HttpResponseMessage response = client.PostAsync(App.Server.Url + pathAndQuery, new ByteArrayContent(new byte[0])).GetAwaiter().GetResult())
            {
                return ((int)response.StatusCode, response.Content.ReadAsStringAsync().GetAwaiter().GetResult().Trim());
            }
        }

        /// <summary>
        /// Does act (waiting for the replies to those actions) once no tip of that text shows any more, and waits for the tip.
        /// </summary>
        public static void Check(string tip, Action act, params string[] actions)
        {
            App.RunUntil(() => Array.IndexOf(App.Tips, tip) < 0);
            if (actions.Length == 0)
            {
                act();
            }
            else
            {
                Reply(act, actions);
            }
            ExpectTip(tip);
        }

        /// <summary>
        /// Does send and waits for the replies to all those actions; the first one's.
        /// </summary>
        public static JObject Reply(Action send, params string[] actions)
        {
            Dictionary<string, JObject> replies = new Dictionary<string, JObject>();
            EventHandler<GameEventArgs> handler = (sender, e) =>
            {
                WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
                if (Array.IndexOf(actions, ne.UserData.ToString()) >= 0)
                {
                    replies[ne.UserData.ToString()] = WebUtility.GetResponseJson(ne.GetWebResponseBytes());
                }
            };
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, handler);
            send();
            App.RunUntil(() => replies.Count == actions.Length);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, handler);
            return replies[actions[0]];
        }

        /// <summary>
        /// The text of the QR code in the picture, read as a phone's scanner reads it.
        /// </summary>
        public static string Decode(Texture texture)
        {
            Texture2D picture = (Texture2D)texture;
            byte[] rgb = new byte[picture.width * picture.height * 3];
            for (int row = 0; row < picture.height; row++)
            {
                for (int x = 0; x < picture.width; x++)
                {
                    Color c = picture.GetPixel(x, picture.height - 1 - row);
                    int i = (row * picture.width + x) * 3;
                    (rgb[i], rgb[i + 1], rgb[i + 2]) = ((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255));
                }
            }
            ZXing.LuminanceSource source = new ZXing.RGBLuminanceSource(rgb, picture.width, picture.height, ZXing.RGBLuminanceSource.BitmapFormat.RGB24);
            ZXing.Result result = new ZXing.BarcodeReaderGeneric().Decode(source) ?? new ZXing.BarcodeReaderGeneric { Options = { PureBarcode = true } }.Decode(source);
            return result?.Text;
        }

        /// <summary>
        /// Signs the logged-in user up as a micro merchant, which the platform approves; its merchant code.
        /// </summary>
        public static string ApprovedMerchant()
        {
            return Approve(SignUpMicro(UniqueMobile()));
        }

        /// <summary>
        /// The platform approves the merchant application; the merchant code it gets.
        /// </summary>
        public static string Approve(string application)
        {
            return Regex.Match(Control("/_review?merchant=" + application).Text, "approved: merchant (M\\d+)$").Groups[1].Value;
        }

        public static string IdCard(string name)
        {
            return "{\"legalName\":\"" + name + "\",\"legalCertificationNo\":\"" + IdNo + "\"}";
        }

        public static string UniqueMobile()
        {
            return "139" + Random.Shared.Next(10000000, 100000000);
        }

        /// <summary>
        /// A plain photo taken for that button, waited for until it is uploaded.
        /// </summary>
        public static void Upload(Action button)
        {
            Photo(null);
            App.RunUntil(() => Array.IndexOf(App.Tips, "上传成功") < 0);
            button();
            App.Page<DialogPage>().Model.Canel();
            App.RunUntil(() => App.Page<LoadingPage>() == null && Array.IndexOf(App.Tips, "上传成功") >= 0);
        }

        /// <summary>
        /// Adds a personal settlement account in that name, which the platform then makes active; its number.
        /// </summary>
        public static string ActivePersonalAccount(string phone, string name)
        {
            App.Page<MerchantPage>().Model.AddSettlement();
            PersonalAccountPageModel page = App.Page<PersonalAccountPage>().Model;
            Photo(IdCard(name));
            page.GetImage();
            App.Page<DialogPage>().Model.Canel();
            App.RunUntil(() => page.ID == IdNo && App.Page<LoadingPage>() == null);
            Upload(page.IDPositive);
            Upload(page.IDBack);
            page.BankCard = "6217000012345678";
            page.Bank = "中国银行";
            page.Branch = "长沙";
            App.RunUntil(() => page.BankNameItem.Count > 0);
            page.BankNameItem.GetItem(0).Click();
            page.Phone = phone;
            App.ClearPrinted();
            page.GetCode();
            App.RunUntil(() => App.LastPrinted("SMS code for " + phone + ": (\\d+)") != null);
            page.Verification = App.LastPrinted("SMS code for " + phone + ": (\\d+)");
            page.Submission();
            ExpectTip("添加账户成功");
            App.RunUntil(() => App.Page<AddSettlementAccountPage>() == null && App.Page<LoadingPage>() == null);
            string account = App.LastPrinted("settlement account (\\d+) \\(" + name + "\\) submitted");
            Assert.Equal(200, Control("/_review?account=" + account).Status);
            return account;
        }

        public static void PickCategory(dynamic form)
        {
            form.SelectMerchantCategory();
            App.RunUntil(() => (int)form.ManagementItem1.Count == 3);
            form.ManagementItem1.GetItem(1).Click();
            App.RunUntil(() => (int)form.DownType == 2 && (int)form.ManagementItem2.Count == 2);
            form.ManagementItem2.GetItem(1).Click();
            App.RunUntil(() => (string)form.MerchantCategory == "零售百货/便利店");
        }

        public static void PickMicroBranch(SmallAccountPageModel form)
        {
            form.Bank = "农业银行";
            form.Branch = "长沙";
            App.RunUntil(() => form.BankNameItem.Count == 1 && form.BankNameItem.GetItem(0).Text == "中国农业银行长沙雨花支行");
            form.BankNameItem.GetItem(0).Click();
        }

        /// <summary>
        /// Signs (the pad gives a plain picture) and sends, until the merchant list has reloaded; the number of
        /// the application that the server took, or took again.
        /// </summary>
        public static string Submit(Action send, string name, bool again = false)
        {
            string pattern = "merchant application (SH\\d+) \\(" + Regex.Escape(name) + "\\) submitted " + (again ? "again" : "by");
            Photo(null);
            App.ClearPrinted();
            Reply(send, "findMerchantSigninList");
            ExpectTip("开通商户成功");
            return App.LastPrinted(pattern);
        }

        /// <summary>
        /// Signs the logged-in user up as a micro merchant with that mobile; the number of its application.
        /// </summary>
        public static string SignUpMicro(string mobile)
        {
            App.Page<MerchantPage>().Model.AddMerchant();
            App.Page<SelectAddMerchantPage>().Model.Determine();
            SmallAccountPageModel form = App.Page<SmallAccountPage>().Model;
            Photo(IdCard("张三"));
            form.GetImage();
            App.Page<DialogPage>().Model.Canel();
            App.RunUntil(() => form.ID == IdNo && App.Page<LoadingPage>() == null);
            form.Phone = mobile;
            form.address = "湖南省长沙市雨花区韶山路18号";
            PickCategory(form);
            form.BankCard = "6228480010001234567";
            PickMicroBranch(form);
            Upload(form.IDPositive);
            Upload(form.IDBack);
            Upload(form.Indoor);
            Upload(form.BankCardPositive);
            return Submit(form.Submission, "张三");
        }

        /// <summary>
        /// A customer's payment at that pay code or URL; the platform's answer.
        /// </summary>
        public static string Pay(string payCode, string amount, string product = null)
        {
            (int status, string text) = Control("/_pay?code=" + Uri.EscapeDataString(payCode) + (amount == "" ? "" : "&amount=" + amount) + (product == null ? "" : "&product=" + product));
            Assert.True(status == 200, text);
            return text;
        }

        /// <summary>
        /// A new user registered on an app started for that; the user's phone.
        /// </summary>
        public static string Registered()
        {
            string phone = NewPhone();
            Register(StartAtLogin(), phone, "abc123");
            return phone;
        }

        /// <summary>
        /// The merchant's home, opened afresh from the merchant list once its info and totals came.
        /// </summary>
        public static MerchantHomePageModel Home(string code)
        {
            App.Page<MerchantHomePage>()?.Model.Swich();
            MerchantPage merchants = App.Page<MerchantPage>();
            Reply(merchants.Model.Management, "findMerchantSigninList");
            Reply(merchants.Model.MerchantItem.Items.Single(item => item.MerchantCode == code).Click, "selectMerchantInfo", "selectMerchantTotalInfo");
            return App.Page<MerchantHomePage>().Model;
        }
    }
}
