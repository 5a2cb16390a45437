// Stand-in for the backend's actions behind the user centre, written from the app's calls: cloud speakers (bought,
// paid, bound) and the referral (its income from the users it brought and their merchants, its cash-out).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StarForce.Server
{
    public static partial class Endpoints
    {
        static Dictionary<string, Handler> WithUserCenterActions(Dictionary<string, Handler> h)
        {
            h["findMerchantSoundList"] = Signed((s, r, u) => Ok(new JArray(u.Merchants.Where(m => m.State == Merchant.Approved).Select(m =>
            {
                var orders = s.SoundOrders.Values.Where(o => o.Merchant == m && o.Paid).ToList();
                return new JObject
                {
                    ["full_name"] = m.FullName, ["merchant_code"] = m.MerchantCode,
                    ["orderList"] = new JArray(orders.SelectMany(o => Enumerable.Repeat(o.OrderId, o.Num - o.Clients.Count))),
                    ["client_id_list"] = new JArray(orders.SelectMany(o => o.Clients.Select(c => new JObject
                    {
                        ["client_id"] = c, ["order_id"] = o.OrderId, ["merchant_code"] = m.MerchantCode,
                    }))),
                };
            }))));
            h["merchantBuySound"] = OfMerchant((s, r, u, m) =>
            {
                if (!int.TryParse(r["num"], out int num) || num < 1) return Fail(400, "数量不正确");
                var order = new SoundOrder { OrderId = s.NewNumber("SO"), Merchant = m, Num = num, Product = r["product"] };
                s.SoundOrders[order.OrderId] = order;
                string url = PayCodeUrl + order.OrderId;
                Console.WriteLine($"[server] speaker order {order.OrderId}: {num} for merchant {m.MerchantCode}, {Yuan(order.Amount)} to pay at {url}");
                return Ok(url);
            });
            h["insertClientId"] = OfMerchant((s, r, u, m) =>
            {
                string client = r["client_id"];
                if (!s.SoundOrders.TryGetValue(r["order_id"], out SoundOrder order) || order.Merchant != m || !order.Paid) return Fail(400, "订单不存在或未支付");
                if (client == "" || s.SoundOrders.Values.Any(o => o.Clients.Contains(client))) return Fail(400, "该云播报已绑定");
                if (order.Clients.Count >= order.Num) return Fail(400, "该订单的云播报已全部绑定");
                order.Clients.Add(client);
                return Ok(null, "绑定成功");
            });
            h["promote"] = Signed((s, r, u) =>
            {
                // No account bound for the income yet: data is null.
                if (u.PromoteAccount == null) return Ok(null);
                string month = Month(r["date"]);
                var orders = ReferredMerchants(s, u).SelectMany(m => m.Orders).Where(o => o.Time.ToString("yyyy-MM") == month);
                return Ok(new JObject
                {
                    ["income"] = orders.Sum(o => o.Amount), ["amount"] = ReferredMerchants(s, u).Count(), ["code"] = u.UserId,
                    ["rate"] = Referral()["rate"], ["is_withdraw"] = u.PromoteWithdrawn.Contains(month) ? "1" : "0",
                    ["available_amount"] = Available(s, u, month), ["promoteIncome"] = Bounties(s, u, month).Sum(b => b.Income),
                    ["refereeNum"] = s.Users.Values.Count(x => x.RefereeId == u.UserId),
                });
            });
            h["promoteIncome"] = Signed((s, r, u) =>
            {
                var data = new JObject();
                foreach (var b in Bounties(s, u, Month(r["date"])))
                {
                    string name = b.Kind == "company" ? "Company" : b.Kind == "xft" ? "Xft" : "Xw";
                    data["select" + name + "Income"] = b.Income;
                    data["select" + name + "PriceWx"] = b.PriceWx;
                    data["select" + name + "PriceZfb"] = b.PriceZfb;
                    data[b.Kind + "WxNum"] = b.WxNum;
                    data[b.Kind + "ZfbNum"] = b.ZfbNum;
                    data["select" + name + "Num2"] = b.Merchants;
                }
                return Ok(data);
            });
            h["findUserPromoteInfo"] = Signed((s, r, u) =>
            {
                var rows = new JArray();
                DateTime first = DateOf(r["start"]), last = DateOf(r["end"]);
                for (var day = new DateTime(first.Year, first.Month, 1); day <= last; day = day.AddMonths(1))
                {
                    string month = day.ToString("yyyy-MM");
                    long earned = Earned(s, u, month);
                    if (earned > 0) rows.Add(new JObject { ["amount"] = earned, ["date"] = Stamp(day), ["is_withdraw"] = u.PromoteWithdrawn.Contains(month) ? 1 : 0 });
                }
                return Ok(rows);
            });
            h["userBalance"] = Signed((s, r, u) => Ok(new JObject { ["available_amount"] = Available(s, u, Month(r["date"])) }));
            h["userWithdraw"] = Signed((s, r, u) =>
            {
                string month = Month(r["date"]);
                if (u.PromoteAccount == null || !s.Accounts.TryGetValue(u.PromoteAccount, out Account a)) return Fail(400, "请先绑定结算账户");
                long amount = Available(s, u, month);
                if (amount <= 0) return Fail(400, "该月没有可提现的收益");
                u.PromoteWithdrawn.Add(month);
                u.Withdrawals.Add(new Withdrawal
                {
                    OutTradeNo = s.NewNumber("TX"), Amount = amount, Time = DateTime.Now, Name = a.Name, BankName = a.BankName, BankAcctNo = a.BankAccountNo,
                });
                Console.WriteLine($"[server] user {u.UserId} cashed out the referral income of {month}: {Yuan(amount)}");
                return Ok(new JObject { ["state"] = 1 }, "提现成功");
            });
            h["bandXFTAccount"] = Signed((s, r, u) =>
            {
                if (!s.Accounts.TryGetValue(r["account_no"], out Account a) || a.Owner != u || a.State != Account.Active) return Fail(400, "请选择已激活的结算账户");
                u.PromoteAccount = a.AccountNo;
                return Ok(null, "绑定成功");
            });
            return h;
        }

        // A stamp in seconds or milliseconds (its first ten digits are the seconds), as a date.
        static DateTime DateOf(string stamp) =>
            stamp.Length >= 10 && long.TryParse(stamp.Substring(0, 10), out long seconds) ? DateTimeOffset.FromUnixTimeSeconds(seconds).DateTime : DateTime.Today;

        static string Month(string stamp) => DateOf(stamp).ToString("yyyy-MM");

        // rate, and "kind channel" → the reward for a referred merchant's first payment on that channel.
        static Dictionary<string, long> Referral() =>
            DataRows("referral.txt").Where(c => c.Length >= 2).ToDictionary(c => c.Length == 2 ? c[0] : c[0] + " " + c[1], c => long.Parse(c[c.Length - 1]));

        // The approved merchants of the users who registered with this user as referee.
        static IEnumerable<Merchant> ReferredMerchants(Store s, User u) =>
            s.Users.Values.Where(x => x.RefereeId == u.UserId).SelectMany(x => x.Merchants).Where(m => m.State == Merchant.Approved);

        // By kind: how many referred merchants took their first WeChat or Alipay payment that month, and what that earned.
        static IEnumerable<(string Kind, long PriceWx, long PriceZfb, int WxNum, int ZfbNum, int Merchants, long Income)> Bounties(Store s, User u, string month)
        {
            var prices = Referral();
            foreach (var kind in new[] { ("company", Merchant.Enterprise), ("xft", Merchant.Person), ("xw", Merchant.Micro) })
            {
                var merchants = ReferredMerchants(s, u).Where(m => m.Types == kind.Item2).ToList();
                int First(string product) => merchants.Count(m => m.Orders.Where(o => o.Product == product).OrderBy(o => o.Time)
                    .Select(o => o.Time.ToString("yyyy-MM")).FirstOrDefault() == month);
                int wx = First("WECHAT_DYNAMIC_SCAN_CODE"), zfb = First("ALIPAY_DYNAMIC_SCAN_CODE");
                long priceWx = prices[kind.Item1 + " wx"], priceZfb = prices[kind.Item1 + " zfb"];
                yield return (kind.Item1, priceWx, priceZfb, wx, zfb, merchants.Count, wx * priceWx + zfb * priceZfb);
            }
        }

        // The month's referral income: the rate on the referred merchants' takings, and the rewards.
        static long Earned(Store s, User u, string month) =>
            (long)Math.Round(ReferredMerchants(s, u).SelectMany(m => m.Orders).Where(o => o.Time.ToString("yyyy-MM") == month).Sum(o => o.Amount)
                * Referral()["rate"] / 1000m, MidpointRounding.AwayFromZero) + Bounties(s, u, month).Sum(b => b.Income);

        static long Available(Store s, User u, string month) => u.PromoteWithdrawn.Contains(month) ? 0 : Earned(s, u, month);
    }
}
