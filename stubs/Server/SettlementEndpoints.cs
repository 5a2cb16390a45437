// Stand-in for the backend's settlement-account actions, written from the app's calls: the upload credentials,
// pictures for the bank, the branch list, recognition of an ID card or licence, the accounts and their records.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StarForce.Server
{
    public static partial class Endpoints
    {
        static readonly string[] s_PersonalFields = { "name", "id_no", "mobile", "bank_acct_no", "bank_name", "bank_no" };
        static readonly string[] s_PersonalPhotos = { "id_front_url", "id_back_url" };
        static readonly string[] s_CompanyFields = { "name", "license_no", "legal_name", "legal_id_no", "bank_account_name", "bank_name", "bank_no",
                                                     "bank_account_no", "city_code", "transactor_name", "transactor_mobile", "transactor_id_no" };
        static readonly string[] s_CompanyPhotos = { "license_photo_url", "open_acct_photo_url", "legal_id_front_url", "legal_id_back_url",
                                                     "transactor_id_front_url", "transactor_id_back_url" };
        static readonly string[] s_RecognisedFields = { "legalName", "legalCertificationNo", "registeredAddress", "fullName", "socialCreditCode" };

        static Dictionary<string, Handler> WithSettlementActions(Dictionary<string, Handler> h)
        {
            h["GetOSSPolicy"] = Signed((s, r, u) => Ok(new JObject
            {
                ["AccessKeyId"] = "STS." + Guid.NewGuid().ToString("N"), ["AccessKeySecret"] = Guid.NewGuid().ToString("N"),
                ["SecurityToken"] = Guid.NewGuid().ToString("N"),
            }));
            h["bankUpload"] = Signed(BankUpload);
            h["getBankNo"] = Signed(GetBankNo);
            h["merchantLicenseCode"] = Signed(Recognise);
            h["getOpenBankSms"] = Signed((s, r, u) =>
            {
                if (r["mobile"] == "") return Fail(400, "手机号不能为空");
                s.SendSms("bank", r["mobile"]);
                return Ok(null, "发送成功");
            });
            h["updateOpenBank"] = Signed(OpenPersonal);
            h["openCompany"] = Signed((s, r, u) => OpenCompany(s, r, u, false));
            h["openCompanyAgain"] = Signed((s, r, u) => OpenCompany(s, r, u, true));
            h["selectOpenCompany"] = Signed((s, r, u) =>
            {
                Account a = s.AccountByLicense(u, r["license_no"]);
                if (a == null) return Fail(400, "未找到该营业执照的账户");
                var data = (JObject)a.Fields.DeepClone();
                data["msg"] = a.Msg;
                return Ok(data);
            });
            h["selectMyOpenList"] = Signed((s, r, u) => Ok(new JArray(u.Accounts
                .Where(a => r["merchant_types"] == "" || a.Types.ToString() == r["merchant_types"])
                .Select(a => new JObject
                {
                    ["name"] = a.Name, ["account_no"] = a.AccountNo, ["merchant_types"] = a.Types, ["state"] = a.State,
                    ["bank_name"] = a.BankName, ["bank_acct_no"] = a.BankAccountNo, ["out_trade_no"] = a.OutTradeNo, ["license_no"] = a.License,
                }))));
            h["entAuth"] = Signed(EntAuth);
            h["zBankAccountInfo"] = Signed(AccountInfo);
            h["updateNo"] = Signed(UpdateCard);
            h["selectAccountNoRechargeListInfo"] = Signed((s, r, u) => OwnAccount(s, r, u, out Account a) ?? Ok(new JArray(a.Recharges)));
            h["selectAccountNoWithdrawListInfo"] = Signed((s, r, u) => OwnAccount(s, r, u, out Account a) ?? Ok(new JArray(a.Withdrawals)));
            h["accountNoWithdraw"] = Signed(AccountWithdraw);
            return h;
        }

        static JObject BankUpload(Store s, Req r, User u)
        {
            if (!r.Files.TryGetValue("file", out byte[] picture) || picture.Length == 0)
                return new JObject { ["code"] = 400, ["message"] = "没有收到图片", ["result"] = false, ["data"] = null };
            string id = "F" + Guid.NewGuid().ToString("N");
            s.Files.Add(id);
            return new JObject { ["code"] = 200, ["message"] = "成功", ["result"] = true, ["data"] = new JObject { ["file_id"] = id } };
        }

        // The rows whose name holds every word of bankName; data is the JSON text of {data:{rows}}.
        static JObject GetBankNo(Store s, Req r, User u)
        {
            string[] words = r["bankName"].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return Fail(400, "请输入开户行名称");
            var rows = new JArray(Branches().Where(b => words.All(w => b[0].Contains(w))).Take(20)
                .Select(b => new JObject { ["name"] = b[0], ["code"] = b[1], ["license_code"] = b[2] }));
            return Ok(new JObject { ["data"] = new JObject { ["rows"] = rows } }.ToString(Formatting.None));
        }

        static IEnumerable<string[]> Branches() => DataRows("branches.txt").Where(c => c.Length == 3);

        static readonly ConcurrentDictionary<string, string[][]> s_DataFiles = new ConcurrentDictionary<string, string[][]>();

        // The rows of a data file beside the server (Data/<name>), split at tabs, without its comment lines; read once.
        public static string[][] DataRows(string name) => s_DataFiles.GetOrAdd(name, n =>
            File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Data", n)).Where(l => !l.StartsWith("#")).Select(l => l.Split('\t')).ToArray());

        // Reads an ID card ("certification") or a licence ("license") from the JSON text of the QR code in the picture.
        static JObject Recognise(Store s, Req r, User u)
        {
            r.Files.TryGetValue("file", out byte[] picture);
            JObject read = null;
            try { read = JsonConvert.DeserializeObject(Pictures.ReadQrCode(picture) ?? "") as JObject; }
            catch (JsonException) { }
            string[] needed = r["type"] == "license" ? new[] { "socialCreditCode", "fullName", "legalName" } : new[] { "legalName", "legalCertificationNo" };
            if (read == null || needed.Any(k => string.IsNullOrEmpty(read.Value<string>(k))))
                return Fail(400, r["type"] == "license" ? "未能识别营业执照，请重新拍摄" : "未能识别身份证，请重新拍摄");
            var data = new JObject();
            foreach (string k in s_RecognisedFields) data[k] = read.Value<string>(k) ?? "";
            return Ok(data, "识别成功");
        }

        // The first of the fields that is empty, or the first picture that was not uploaded, as a refusal; else null.
        static JObject Missing(Store s, Req r, string[] fields, string[] photos)
        {
            string field = fields.FirstOrDefault(f => r[f] == "");
            if (field != null) return Fail(400, "缺少开户信息：" + field);
            string photo = photos.FirstOrDefault(f => !s.Files.Contains(r[f]));
            return photo == null ? null : Fail(400, "请先上传照片：" + photo);
        }

        static JObject Submitted(Req r)
        {
            var fields = new JObject();
            foreach (var kv in r.Fields) if (kv.Key != "sign") fields[kv.Key] = kv.Value;
            return fields;
        }

        static JObject OpenPersonal(Store s, Req r, User u)
        {
            JObject refusal = Missing(s, r, s_PersonalFields, s_PersonalPhotos);
            if (refusal != null) return refusal;
            if (!s.UseSms("bank", r["mobile"], r["sms_code"])) return Fail(400, "短信验证码错误");
            s.AddAccount(u, Account.Personal, Submitted(r));
            return Ok(null, "提交成功");
        }

        // A rewrite replaces the rejected account's submission and puts it under review again.
        static JObject OpenCompany(Store s, Req r, User u, bool rewrite)
        {
            JObject refusal = Missing(s, r, s_CompanyFields, s_CompanyPhotos);
            if (refusal != null) return refusal;
            Account old = s.AccountByLicense(u, r["license_no"]);
            if (!rewrite)
            {
                if (old != null) return Fail(400, "该营业执照已开户");
                s.AddAccount(u, Account.Enterprise, Submitted(r));
                return Ok(null, "提交成功");
            }
            if (old == null) return Fail(400, "未找到该营业执照的账户");
            if (old.State != Account.Rejected) return Fail(400, "该账户不在可修改的状态");
            old.Fields = Submitted(r);
            old.State = Account.UnderReview;
            old.Msg = "";
            Console.WriteLine($"[server] settlement account {old.AccountNo} ({old.Name}) submitted again, under review");
            return Ok(null, "提交成功");
        }

        static JObject EntAuth(Store s, Req r, User u)
        {
            Account a = u.Accounts.Find(x => x.OutTradeNo == r["out_trade_no"]);
            if (a == null) return Fail(400, "账户不存在");
            if (a.State != Account.AwaitingDeposit) return Fail(400, "该账户无需打款验证");
            // The deposit in whole fen, as the withdrawal takes its amount.
            if (!long.TryParse(r["amount"], out long amount) || amount != a.Deposit) return Fail(400, "打款金额不正确");
            a.State = Account.Active;
            Console.WriteLine($"[server] settlement account {a.AccountNo} activated");
            return Ok(null, "验证成功");
        }

        // The account of this user named by account_no, as out; a refusal when there is none.
        static JObject OwnAccount(Store s, Req r, User u, out Account account)
        {
            account = s.Accounts.TryGetValue(r["account_no"], out Account a) && a.Owner == u ? a : null;
            return account == null ? Fail(400, "账户不存在") : null;
        }

        static JObject AccountInfo(Store s, Req r, User u)
        {
            JObject refusal = OwnAccount(s, r, u, out Account a);
            if (refusal != null) return refusal;
            return Ok(new JObject
            {
                ["name"] = a.Name, ["bank_id"] = a.Fields.Value<string>("bank_id") ?? "", ["bank_name"] = a.BankName,
                ["bank_account_no"] = a.BankAccountNo, ["open_bank_name"] = "Z银行", ["extra_account_no"] = a.ExtraAccountNo,
                ["mobile"] = a.Fields.Value<string>(a.Types == Account.Personal ? "mobile" : "transactor_mobile"),
                ["amount"] = a.Balance,
                ["list"] = new JArray(s.Applications.Values.Where(m => m.State == Merchant.Approved && m.AccountNo == a.AccountNo).Select(m => new JObject
                {
                    ["full_name"] = m.FullName, ["available_amount"] = m.Balance, ["merchant_code"] = m.MerchantCode,
                })),
            });
        }

        // A new bank card for an active account; the branch's name comes from the branch list.
        static JObject UpdateCard(Store s, Req r, User u)
        {
            JObject refusal = OwnAccount(s, r, u, out Account a);
            if (refusal != null) return refusal;
            if (a.State != Account.Active) return Fail(400, "账户未激活");
            if (r["bank_acct_no"] == "" || r["bank_no"] == "" || r["mobile"] == "") return Fail(400, "银行卡信息不完整");
            a.Fields[a.Types == Account.Personal ? "bank_acct_no" : "bank_account_no"] = r["bank_acct_no"];
            a.Fields[a.Types == Account.Personal ? "mobile" : "transactor_mobile"] = r["mobile"];
            a.Fields["bank_id"] = r["bank_id"];
            a.Fields["bank_no"] = r["bank_no"];
            string[] branch = Branches().FirstOrDefault(b => b[1] == r["bank_no"]);
            if (branch != null) a.Fields["bank_name"] = branch[0];
            return Ok(null, "修改成功");
        }

        static JObject AccountWithdraw(Store s, Req r, User u)
        {
            JObject refusal = OwnAccount(s, r, u, out Account a);
            if (refusal != null) return refusal;
            if (a.State != Account.Active) return Fail(400, "账户未激活");
            if (!long.TryParse(r["amount"], out long amount) || amount <= 0) return Fail(400, "提现金额不正确");
            if (amount > a.Balance) return Fail(400, "可用余额不足");
            a.Balance -= amount;
            a.Withdrawals.Add(new JObject
            {
                ["amount"] = amount, ["createdAt"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(),
                ["outTradeNo"] = s.NewNumber("TX"), ["accountName"] = a.Name,
            });
            Console.WriteLine($"[server] settlement account {a.AccountNo}: withdrew {amount / 100.0:f2}, balance {a.Balance / 100.0:f2}");
            return Ok(null, "提现成功");
        }
    }
}
