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
            ["/_pay"] = Pay,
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
            if (q["provider"].ToString() != "") return OpenProvider(s, q["provider"].ToString());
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

        // provider=PHONE: the platform opens a service provider for the user; the user's next login carries it.
        static string OpenProvider(Store s, string phone)
        {
            if (!s.Users.TryGetValue(phone, out User u)) throw new ArgumentException("no user with that phone");
            if (u.FacilitatorId != null) throw new ArgumentException("user " + u.UserId + " is a service provider already");
            u.FacilitatorId = (900001 + s.Users.Values.Count(x => x.FacilitatorId != null)).ToString();
            u.Service = new JObject { ["facilitator_id"] = u.FacilitatorId };
            u.AppId = "app" + u.FacilitatorId;
            u.PublicKey = Convert.ToBase64String(Guid.NewGuid().ToByteArray()) + Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            return $"user {u.UserId} is service provider {u.FacilitatorId}";
        }

        // A customer's wallet paying amount yuan at a pay code (code=CODE, or the code's whole URL), with product
        // WECHAT (default) or ALIPAY.
        static string Pay(Store s, IQueryCollection q)
        {
            string code = q["code"].ToString();
            if (code.Contains("code=")) code = code.Substring(code.IndexOf("code=") + 5);
            if (s.SoundOrders.TryGetValue(code, out SoundOrder speakers)) return PaySpeakers(speakers, q["amount"].ToString());
            Merchant m = Endpoints.PayCodeMerchant(s, code);
            if (m == null || m.State != Merchant.Approved) throw new ArgumentException("no merchant takes payments at that code");
            long fen = Fen(q["amount"].ToString());
            if (fen > m.Quota) throw new ArgumentException("over the merchant's single-payment limit");
            if (m.Orders.Where(o => o.Time.Date == DateTime.Today).Sum(o => o.Amount) + fen > m.DayQuota)
                throw new ArgumentException("over the merchant's daily limit");
            bool t0 = code == m.T0Code;
            decimal rate = t0 ? m.T0Rate : m.T1Rate;
            var order = new Order
            {
                Id = s.Applications.Values.Sum(x => x.Orders.Count) + 1, OutTradeNo = s.NewNumber("ZF"), Merchant = m, PayCode = code, Amount = fen, Rate = rate, T0 = t0, Time = DateTime.Now,
                Fee = (long)Math.Round(fen * rate / 1000m, MidpointRounding.AwayFromZero),
                Product = q["product"].ToString().ToUpperInvariant() == "ALIPAY" ? "ALIPAY_DYNAMIC_SCAN_CODE" : "WECHAT_DYNAMIC_SCAN_CODE",
            };
            m.Orders.Add(order);
            foreach (Acquiring a in m.Providers) order.Commissions[a.Provider] = Endpoints.Commission(a.Provider, order);
            if (t0) m.SingleBalance += order.Net;
            else m.Balance += order.Net;
            return $"order {order.OutTradeNo}: {fen / 100.0:f2} paid to merchant {m.MerchantCode} ({(t0 ? "T+0" : "T+1")}), fee {order.Fee / 100.0:f2}";
        }

        // A speaker order's payment URL pays its own amount.
        static string PaySpeakers(SoundOrder order, string yuan)
        {
            if (order.Paid) throw new ArgumentException("speaker order " + order.OrderId + " is paid already");
            if (yuan != "" && Fen(yuan) != order.Amount) throw new ArgumentException("speaker order " + order.OrderId + " costs " + Endpoints.Yuan(order.Amount));
            order.Paid = true;
            return $"speaker order {order.OrderId} paid: {Endpoints.Yuan(order.Amount)} for {order.Num} speakers of merchant {order.Merchant.MerchantCode}";
        }

        static long Fen(string yuan)
        {
            if (!decimal.TryParse(yuan, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal value) || value <= 0)
                throw new ArgumentException("amount must be a positive number of yuan");
            return (long)Math.Round(value * 100);
        }

        // A bank transfer of amount yuan into the settlement account.
        static string Recharge(Store s, IQueryCollection q)
        {
            if (!s.Accounts.TryGetValue(q["account"].ToString(), out Account a)) throw new ArgumentException("name account=ACCOUNT_NO amount=YUAN");
            long fen = Fen(q["amount"].ToString());
            if (a.State != Account.Active) throw new ArgumentException("account " + a.AccountNo + " is not active");
            a.Balance += fen;
            a.Recharges.Add(new JObject
            {
                ["amount"] = fen, ["createdAt"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["outTradeNo"] = s.NewNumber("CZ"),
            });
            return $"account {a.AccountNo} recharged {fen / 100.0:f2}, balance {a.Balance / 100.0:f2}";
        }
    }
}
