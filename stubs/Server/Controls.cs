// Stand-in for what happens on the platform's side, outside the app: control endpoints of the server stand-in
// (POST /_<name>?...), each answering one line of text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace StarForce.Server
{
    public static class Controls
    {
        delegate string Control(Store s, IQueryCollection q);

        static readonly Dictionary<string, Control> s_Controls = new Dictionary<string, Control>
        {
            ["/_review"] = Review,
            ["/_recharge"] = Recharge,
        };

        public static bool Has(string path) => s_Controls.ContainsKey(path);

        // Runs the control under the store's lock; a refusal throws ArgumentException with its reason.
        public static string Run(Store s, string path, IQueryCollection q)
        {
            lock (s) return s_Controls[path](s, q);
        }

        // The platform's staff: account=NO approves a settlement account under review, account=NO&reason=TEXT rejects it;
        // merchant=OUT_TRADE_NO does the same for a merchant application.
        static string Review(Store s, IQueryCollection q)
        {
            string reason = q["reason"].ToString();
            if (q["merchant"].ToString() != "") return ReviewMerchant(s, q["merchant"].ToString(), reason);
            if (q["account"].ToString() == "") throw new ArgumentException("name account=ACCOUNT_NO or merchant=OUT_TRADE_NO [reason=TEXT]");
            if (!s.Accounts.TryGetValue(q["account"].ToString(), out Account a)) throw new ArgumentException("no such account");
            if (a.State != Account.UnderReview) throw new ArgumentException("account " + a.AccountNo + " is not under review");
            if (reason != "")
            {
                a.State = Account.Rejected;
                a.Msg = reason;
                return $"account {a.AccountNo} rejected: {reason}";
            }
            if (a.Types == Account.Personal)
            {
                a.State = Account.Active;
                return $"account {a.AccountNo} approved and active";
            }
            a.State = Account.AwaitingDeposit;
            a.Deposit = Random.Shared.Next(1, 100);
            Console.WriteLine($"[server] verification deposit for account {a.AccountNo}: {a.Deposit / 100.0:f2}");
            return $"account {a.AccountNo} approved; a verification deposit was sent";
        }

        // An approved merchant gets its merchant code and state 2; a rejected one state 0 and the reason.
        static string ReviewMerchant(Store s, string outTradeNo, string reason)
        {
            if (!s.Applications.TryGetValue(outTradeNo, out Merchant m)) throw new ArgumentException("no such merchant application");
            if (m.State != Merchant.UnderReview) throw new ArgumentException("application " + outTradeNo + " is not under review");
            if (reason != "")
            {
                m.State = Merchant.Rejected;
                m.Msg = reason;
                return $"merchant application {outTradeNo} rejected: {reason}";
            }
            m.State = Merchant.Approved;
            if (m.MerchantCode == "") m.MerchantCode = "M" + (10000001 + s.Applications.Values.Count(x => x.MerchantCode != ""));
            return $"merchant application {outTradeNo} approved: merchant {m.MerchantCode}";
        }

        // A bank transfer of amount yuan into the settlement account.
        static string Recharge(Store s, IQueryCollection q)
        {
            if (!s.Accounts.TryGetValue(q["account"].ToString(), out Account a)) throw new ArgumentException("name account=ACCOUNT_NO amount=YUAN");
            if (!decimal.TryParse(q["amount"].ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal yuan) || yuan <= 0)
                throw new ArgumentException("amount must be a positive number of yuan");
            if (a.State != Account.Active) throw new ArgumentException("account " + a.AccountNo + " is not active");
            long fen = (long)Math.Round(yuan * 100);
            a.Balance += fen;
            a.Recharges.Add(new JObject
            {
                ["amount"] = fen, ["createdAt"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["outTradeNo"] = s.NewNumber("CZ"),
            });
            return $"account {a.AccountNo} recharged {fen / 100.0:f2}, balance {a.Balance / 100.0:f2}";
        }
    }
}
