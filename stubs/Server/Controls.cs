// Stand-in for what happens on the platform's side, outside the app: control endpoints of the server stand-in
// (POST /_<name>?...), each answering one line of text.
using System;
using System.Collections.Generic;
using System.Globalization;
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

        // The platform's staff: account=NO approves a settlement account under review, account=NO&reason=TEXT rejects it.
        static string Review(Store s, IQueryCollection q)
        {
            string reason = q["reason"].ToString();
            if (q["account"].ToString() == "") throw new ArgumentException("name account=ACCOUNT_NO [reason=TEXT]");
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
