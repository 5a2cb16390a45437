// Stand-in for the payment backend's API actions (POST http://api.pay.example/<action>), written from the app's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StarForce.Server
{
    // One request: its fields (JSON, form or multipart), uploaded files, and the sign it carried.
    public sealed class Req
    {
        public Dictionary<string, JToken> Fields = new Dictionary<string, JToken>();
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public string Sign;

        // A field as trimmed text, "" when missing or null.
        public string this[string name] =>
            Fields.TryGetValue(name, out var t) && t != null && t.Type != JTokenType.Null ? t.ToString().Trim() : "";
    }

    public static partial class Endpoints
    {
        public delegate JObject Handler(Store store, Req req);
        public delegate JObject SignedHandler(Store store, Req req, User user);

        // action → handler: the account actions here, the others from the files beside this one.
        public static readonly Dictionary<string, Handler> Handlers = WithUserCenterActions(WithProviderActions(WithMerchantHomeActions(WithMerchantActions(WithSettlementActions(new Dictionary<string, Handler>
        {
            ["makeImageAuth"] = MakeImageAuth,
            ["getTelephoneSign"] = (s, r) => SendSms(s, r, "register"),
            ["getPasswordTelephoneSign"] = (s, r) => SendSms(s, r, "password"),
            ["register"] = Register,
            ["login"] = Login,
            ["updatePassword"] = UpdatePassword,
            ["loginOut"] = Signed((s, r, u) => { s.Signs.Remove(r.Sign); return Ok(null, "登出成功"); }),
            ["canDeleteAccount"] = Signed((s, r, u) => Ok(new JObject
            {
                ["isXftAccount"] = u.Accounts.Count > 0, ["isMerchant"] = u.Merchants.Count > 0, ["isService"] = u.Service != null,
            })),
            ["deleteAccount"] = Signed(DeleteAccount),
        })))));

        public static JObject Ok(JToken data, string message = "成功") =>
            new JObject { ["code"] = 200, ["message"] = message, ["data"] = data ?? JValue.CreateNull() };

        public static JObject Fail(int code, string message) =>
            new JObject { ["code"] = code, ["message"] = message, ["data"] = JValue.CreateNull() };

        public static Handler Signed(SignedHandler handler) => (s, r) =>
        {
            var user = s.BySign(r.Sign);
            return user == null ? Fail(401, "登录已失效，请重新登录") : handler(s, r, user);
        };

        static JObject MakeImageAuth(Store s, Req r)
        {
            string tel = r["telephone"];
            if (tel == "") return Fail(400, "手机号不能为空");
            s.NewImageCode(tel);
            return Ok($"http://images.example/imageAuth/code/{Uri.EscapeDataString(tel)}.png");
        }

        // purpose "register" needs a new number, "password" a registered one.
        static JObject SendSms(Store s, Req r, string purpose)
        {
            string tel = r["telephone"];
            if (tel == "") return Fail(400, "手机号不能为空");
            if (!s.CheckImageCode(tel, r["imageAuth"])) return Fail(400, "图形验证码错误");
            bool known = s.Users.ContainsKey(tel);
            if (purpose == "register" && known) return Fail(400, "该手机号已注册");
            if (purpose == "password" && !known) return Fail(400, "该手机号未注册");
            s.SendSms(purpose, tel);
            return Ok(null, "发送成功");
        }

        static JObject Register(Store s, Req r)
        {
            string account = r["account"], tel = r["telephone"], password = r["password"];
            if (account == "" || tel == "" || password == "") return Fail(400, "用户名、手机号和密码不能为空");
            if (s.Users.ContainsKey(tel)) return Fail(400, "该手机号已注册");
            int.TryParse(r["referee_id"], out int referee);
            if (referee != 0 && !s.Users.Values.Any(u => u.UserId == referee)) return Fail(400, "推荐人不存在");
            if (!s.UseSms("register", tel, r["yzm"])) return Fail(400, "短信验证码错误");
            var user = s.AddUser(account, tel, password);
            user.RefereeId = referee;
            return Ok(new JObject { ["user_id"] = user.UserId }, "注册成功");
        }

        static JObject Login(Store s, Req r)
        {
            if (!s.Users.TryGetValue(r["telephone"], out var user)) return Fail(400, "账号不存在");
            if (user.Password != r["password"]) return Fail(400, "密码错误");
            return Ok(new JObject
            {
                ["sign"] = s.NewSign(user),
                ["user"] = new JObject { ["account"] = user.Account, ["telephone"] = user.Telephone, ["user_id"] = user.UserId },
                // The page tests service.ToString() != "": "" for a user who is not a provider.
                ["service"] = user.Service != null ? (JToken)user.Service.DeepClone() : "",
            }, "登录成功");
        }

        static JObject UpdatePassword(Store s, Req r)
        {
            string tel = r["telephone"], password = r["password"];
            if (password == "") return Fail(400, "密码不能为空");
            if (password != r["password1"]) return Fail(400, "两次密码不相同");
            if (!s.Users.TryGetValue(tel, out var user)) return Fail(400, "该手机号未注册");
            if (!s.UseSms("password", tel, r["yzm"])) return Fail(400, "短信验证码错误");
            user.Password = password;
            return Ok(null, "修改密码成功");
        }

        static JObject DeleteAccount(Store s, Req r, User u)
        {
            if (u.Accounts.Count > 0 || u.Merchants.Count > 0 || u.Service != null) return Fail(400, "尚有账户信息未处理");
            s.RemoveUser(u);
            return Ok(null, "账号注销成功");
        }
    }
}
