// Stand-in for the backend's service-provider actions, written from the app's calls: the provider's info and totals,
// the merchants that added it, its API settings, its balance and withdrawals, its merchants' orders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StarForce.Server
{
    public static partial class Endpoints
    {
        static Dictionary<string, Handler> WithProviderActions(Dictionary<string, Handler> h)
        {
            // state 3: not a service provider (the page then offers to open one).
            h["selectPromoteServiceInfo"] = Signed((s, r, u) => Ok(new JObject { ["state"] = u.FacilitatorId != null ? 1 : 3 }));
            h["selectServiceInfo"] = OfProvider((s, r, u) =>
            {
                var orders = ProviderMerchants(s, u).SelectMany(m => m.Orders).ToList();
                return Ok(new JObject
                {
                    ["serviceNum"] = ProviderMerchants(s, u).Count(), ["facilitator_id"] = u.FacilitatorId, ["rate"] = ProviderRate,
                    ["income"] = Yuan(orders.Sum(o => o.Commissions.GetValueOrDefault(u))), ["total"] = Yuan(orders.Sum(o => o.Amount)),
                    ["quota"] = Yuan(500000), ["day_quota"] = Yuan(5000000),
                });
            });
            h["selectServiceTotalInfo"] = OfProvider((s, r, u) =>
            {
                DateTime today = DateTime.Today, month = new DateTime(today.Year, today.Month, 1);
                long Income(DateTime from) => ProviderMerchants(s, u).SelectMany(m => m.Orders).Where(o => o.Time >= from).Sum(o => o.Commissions.GetValueOrDefault(u));
                return Ok(new JObject
                {
                    ["available_amount"] = ProviderBalance(s, u), ["monthIncome"] = Income(month), ["todayIncome"] = Income(today),
                    ["totalIncome"] = Income(DateTime.MinValue),
                });
            });
            h["selectMyMerchantList"] = OfProvider((s, r, u) => Ok(new JArray(ProviderMerchants(s, u).Select(m => new JObject
            {
                ["name"] = m.FullName, ["merchant_code"] = m.MerchantCode, ["amount"] = Yuan(m.Orders.Sum(o => o.Commissions.GetValueOrDefault(u))),
                ["merchant_open"] = m.Providers.Find(a => a.Provider == u).ProviderOpen ? "1" : "0",
            }))));
            h["serviceOpenMerchant"] = OfProvider((s, r, u) =>
            {
                Acquiring a = ProviderMerchants(s, u).FirstOrDefault(m => m.MerchantCode == r["merchant_code"])?.Providers.Find(x => x.Provider == u);
                if (a == null) return Fail(400, "该商户未添加本服务商");
                a.ProviderOpen = !a.ProviderOpen;
                return Ok(null, "操作成功");
            });
            h["findServiceOpener"] = OfProvider((s, r, u) => Ok(new JObject
            {
                ["app_id"] = u.AppId, ["public_key"] = u.PublicKey, ["callback_url"] = u.CallbackUrl,
            }));
            h["updateServiceOpenerUrl"] = OfProvider((s, r, u) =>
            {
                bool url = Uri.TryCreate(r["callback_url"], UriKind.Absolute, out Uri uri) && (uri.Scheme == "http" || uri.Scheme == "https");
                if (url) u.CallbackUrl = r["callback_url"];
                return Ok(url, url ? "修改成功" : "回调地址不正确");
            });
            h["serviceBalance"] = OfProvider((s, r, u) => Ok(new JObject
            {
                ["available_amount"] = Yuan(ProviderBalance(s, u)), ["current_bal"] = Yuan(ProviderBalance(s, u)),
                ["un_available_amount"] = Yuan(0), ["in_transit_amount"] = Yuan(0),
            }));
            h["serviceWithdraw"] = OfProvider(ServiceWithdraw);
            h["selectServiceInfo2"] = OfProvider((s, r, u) => Ok(new JObject { ["list"] = OrderRows(ProviderMerchants(s, u).SelectMany(m => m.Orders), r) }));
            h["findUserWithdrawInfo"] = Signed((s, r, u) => Ok(WithdrawalRows(u.Withdrawals, r)));
            return h;
        }

        // A user that the platform made a service provider (and, when the app names one, that provider).
        static Handler OfProvider(SignedHandler handler) => Signed((s, r, u) =>
            u.FacilitatorId == null || (r["facilitator_id"] != "" && r["facilitator_id"] != u.FacilitatorId) ? Fail(400, "尚未开通服务商") : handler(s, r, u));

        // The approved merchants that added the provider.
        static IEnumerable<Merchant> ProviderMerchants(Store s, User provider) =>
            s.Applications.Values.Where(m => m.State == Merchant.Approved && m.Providers.Any(a => a.Provider == provider));

        static long ProviderBalance(Store s, User u) =>
            ProviderMerchants(s, u).SelectMany(m => m.Orders).Sum(o => o.Commissions.GetValueOrDefault(u)) - u.Withdrawals.Where(w => w.Service).Sum(w => w.Amount);

        public static string Yuan(long fen) => (fen / 100m).ToString("0.00", CultureInfo.InvariantCulture);

        // amount in whole yuan, to one of the user's active settlement accounts.
        static JObject ServiceWithdraw(Store s, Req r, User u)
        {
            if (!s.Accounts.TryGetValue(r["account_no"], out Account a) || a.Owner != u || a.State != Account.Active) return Fail(400, "请选择结算账户");
            if (!long.TryParse(r["amount"], out long yuan) || yuan <= 0) return Fail(400, "提现金额不正确");
            if (yuan * 100 > ProviderBalance(s, u)) return Fail(400, "可用余额不足");
            u.Withdrawals.Add(new Withdrawal
            {
                OutTradeNo = s.NewNumber("TX"), Amount = yuan * 100, Time = DateTime.Now, Service = true, Name = a.Name,
                BankName = a.BankName, BankAcctNo = a.BankAccountNo,
            });
            Console.WriteLine($"[server] service provider {u.FacilitatorId} withdrew {yuan}.00, balance {Yuan(ProviderBalance(s, u))}");
            return Ok(null, "提现成功");
        }
    }
}
