// Stand-in for the backend's merchant sign-up actions, written from the app's calls: the category tree, the
// platform's hand-signature picture, pictures for the application, the applications, their lists and prefill.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StarForce.Server
{
    public static partial class Endpoints
    {
        static readonly string[] s_MerchantPhotos = { "license_code_photo", "legal_certification_front_photo", "legal_certification_back_photo",
                                                      "bank_card_front_photo", "door_head_photo", "indoor_photo", "group_photo" };
        static readonly string[] s_MicroPhotos = { "legal_certification_front_photo", "legal_certification_back_photo", "bank_card_front_photo", "door_head_photo" };
        static readonly string[] s_MerchantFields = { "social_credit_code", "full_name", "name", "address", "contact_mobile", "mcc",
                                                      "legal_name", "legal_certification_no" };
        static readonly string[] s_MicroFields = { "contact_name", "contact_certification_no", "contact_mobile", "address", "mcc" };
        static readonly string[] s_PrefillFields = { "account_no", "bank_name", "bank_account_no", "bank_code", "name", "full_name", "social_credit_code",
                                                     "address", "legal_certification_no", "legal_name", "contact_mobile", "contact_email",
                                                     "contact_name", "contact_certification_no" };

        static Dictionary<string, Handler> WithMerchantActions(Dictionary<string, Handler> h)
        {
            h["GetClassification"] = Signed((s, r, u) => Ok(new JArray(Categories().Where(c => c[1] == (r["id"] == "" ? "0" : r["id"]))
                .Select(c => new JObject { ["id"] = c[0], ["name"] = c[2] }))));
            h["GetOssHand"] = Signed(GetOssHand);
            h["incomingUpload"] = Signed(IncomingUpload);
            h["MerchantSignin"] = Signed((s, r, u) => SignIn(s, r, u, false));
            h["ReInsertMerchantSignin"] = Signed((s, r, u) => SignIn(s, r, u, true));
            h["findMerchantSigninList"] = Signed((s, r, u) => Ok(new JArray(u.Merchants.Select(m => new JObject
            {
                ["full_name"] = m.FullName, ["merchant_code"] = m.MerchantCode, ["state"] = m.State, ["createTime"] = m.CreateTime.ToString(),
                ["out_trade_no"] = m.OutTradeNo, ["msg"] = m.Msg, ["is_commit"] = 1, ["merchant_types"] = m.Types,
            }))));
            h["selectMerchantAll"] = Signed((s, r, u) =>
            {
                if (!s.Applications.TryGetValue(r["out_trade_no"], out Merchant m) || m.Owner != u) return Fail(400, "申请不存在");
                var merchant = new JObject();
                foreach (string k in s_PrefillFields) merchant[k] = m.Fields.Value<string>(k) ?? "";
                var photos = new JObject();
                foreach (string k in s_MerchantPhotos)
                {
                    photos[k] = m.Fields.Value<string>(k) ?? "";
                    photos[k + "_oss"] = m.Fields.Value<string>(k + "_oss") ?? "";
                }
                return Ok(new JObject { ["merchant"] = merchant, ["merchantPhoto"] = photos });
            });
            return h;
        }

        static IEnumerable<string[]> Categories() => DataRows("categories.txt").Where(c => c.Length == 3);

        // The platform's hand-signature picture for the user's document, put on the hand-images host.
        static JObject GetOssHand(Store s, Req r, User u)
        {
            string code = "hand" + u.UserId;
            string file = Path.Combine(StandInServer.StoragePath, "image", "img", "img", code + ".png");
            if (!File.Exists(file))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, Pictures.HandSignature());
            }
            return Ok(new JObject { ["code"] = code });
        }

        // A picture for a merchant application, kept where images.example serves it.
        static JObject IncomingUpload(Store s, Req r, User u)
        {
            if (!r.Files.TryGetValue("file", out byte[] picture) || picture.Length == 0)
                return new JObject { ["code"] = 400, ["message"] = "没有收到图片", ["result"] = false, ["data"] = null };
            string key = "incoming/" + Guid.NewGuid().ToString("N") + ".jpg";
            string file = Path.Combine(StandInServer.StoragePath, key);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, picture);
            return new JObject { ["code"] = 200, ["message"] = "成功", ["result"] = true, ["data"] = new JObject { ["pic"] = "http://images.example/" + key } };
        }

        // Whether the object that a picture or document URL names is in storage (any host: the path is the key).
        static bool Stored(string url) =>
            Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && File.Exists(Path.Combine(StandInServer.StoragePath, uri.AbsolutePath.TrimStart('/')));

        // What the backend needs of an application, by kind: the first thing missing, or null.
        static string Lacking(Store s, Req r, User u)
        {
            string types = r["merchant_types"];
            if (types != Merchant.Person && types != Merchant.Enterprise && types != Merchant.Micro) return "商户类型不正确";
            bool micro = types == Merchant.Micro;
            string field = (micro ? s_MicroFields : s_MerchantFields).FirstOrDefault(f => r[f] == "");
            if (field != null) return "缺少商户信息：" + field;
            if (!Categories().Any(c => c[0] == r["mcc"]) || Categories().Any(c => c[1] == r["mcc"])) return "经营类目不正确";
            string photo = (micro ? s_MicroPhotos : s_MerchantPhotos).FirstOrDefault(p => !Stored(r[p + "_oss"]));
            if (photo != null) return "缺少照片：" + photo;
            string account = r["account_no"];
            if (account != "")
            {
                if (!s.Accounts.TryGetValue(account, out Account a) || a.Owner != u || a.State != Account.Active || a.Types.ToString() != types)
                    return "结算账户不可用";
            }
            else if (r["bank_code"] == "" || r["bank_account_no"] == "" || r["bank_name"] == "") return "缺少结算银行信息";
            // The signed document: additional_photo's pages sit beside the uploaded .docx.
            var pages = r.Fields.TryGetValue("additional_photo", out JToken t) ? t as JArray : null;
            string first = pages?.FirstOrDefault()?.Value<string>("url");
            if (pages == null || pages.Count != 5 || !Uri.TryCreate(first, UriKind.Absolute, out Uri page)) return "缺少签名的商户协议";
            string folder = Path.Combine(StandInServer.StoragePath, Path.GetDirectoryName(page.AbsolutePath.TrimStart('/')));
            if (!Directory.Exists(folder) || Directory.GetFiles(folder, "*.docx").Length == 0) return "缺少签名的商户协议";
            return null;
        }

        // A resubmission replaces a rejected application and puts it under review again.
        static JObject SignIn(Store s, Req r, User u, bool again)
        {
            string lacking = Lacking(s, r, u);
            if (lacking != null) return Fail(400, lacking);
            if (!again)
            {
                s.AddMerchant(u, Submitted(r));
                return Ok(null, "提交成功");
            }
            if (!s.Applications.TryGetValue(r["out_trade_no"], out Merchant m) || m.Owner != u) return Fail(400, "申请不存在");
            if (m.State != Merchant.Rejected) return Fail(400, "该申请不在可修改的状态");
            m.Fields = Submitted(r);
            m.Fields.Remove("out_trade_no");
            m.State = Merchant.UnderReview;
            m.Msg = "";
            Console.WriteLine($"[server] merchant application {m.OutTradeNo} ({m.FullName}) submitted again, under review");
            return Ok(null, "提交成功");
        }
    }
}
