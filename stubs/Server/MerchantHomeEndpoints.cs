// Stand-in for the backend's actions on a merchant's own pages, written from the app's calls: info and totals, the
// providers it added, pay codes, managers, limits, commission activities and rewards, balances and settlement,
// withdrawals and their records, and transaction records.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StarForce.Server
{
    public static partial class Endpoints
    {
        public const string PayCodeUrl = "https://pay.shop.example/pay?code=";

        static Dictionary<string, Handler> WithMerchantHomeActions(Dictionary<string, Handler> h)
        {
            h["selectMerchantInfo"] = OfMerchant((s, r, u, m) => Ok(new JObject
            {
                ["is_owner"] = m.Owner == u, ["t0Income"] = m.Orders.Where(o => o.T0).Sum(o => o.Net),
                ["t1Income"] = m.Orders.Where(o => !o.T0).Sum(o => o.Net), ["singleCap"] = m.Quota, ["dayCap"] = m.DayQuota,
                ["t0Rate"] = m.T0Rate, ["t1Rate"] = m.T1Rate,
            }));
            h["selectMerchantTotalInfo"] = OfMerchant((s, r, u, m) =>
            {
                DateTime today = DateTime.Today, month = new DateTime(today.Year, today.Month, 1);
                long Net(bool t0, DateTime from) => m.Orders.Where(o => o.T0 == t0 && o.Time >= from).Sum(o => o.Net);
                return Ok(new JObject
                {
                    ["t0TodayIncome"] = Net(true, today), ["t0MonthIncome"] = Net(true, month),
                    ["t1TodayIncome"] = Net(false, today), ["t1MonthIncome"] = Net(false, month),
                });
            });
            h["insertAcquiringInfo"] = OfMerchant((s, r, u, m) =>
            {
                User provider = s.Provider(r["facilitator_id"]);
                if (provider == null) return Fail(400, "服务商不存在");
                if (m.Providers.Any(a => a.Provider == provider)) return Fail(400, "已添加该服务商");
                m.Providers.Add(new Acquiring { Provider = provider });
                return Ok(null, "添加成功");
            });
            h["openAcquiring"] = OfMerchant((s, r, u, m) =>
            {
                Acquiring a = m.Providers.Find(x => x.Provider.FacilitatorId == r["facilitator_id"]);
                if (a == null) return Fail(400, "未添加该服务商");
                a.Open = !a.Open;
                return Ok(null, "操作成功");
            });
            h["selectAcquiringList"] = OfMerchant((s, r, u, m) => Ok(new JArray(m.Providers.Select(a => new JObject
            {
                ["name"] = a.Provider.Account, ["amount"] = Yuan(m.Orders.Sum(o => o.Commissions.GetValueOrDefault(a.Provider))),
                ["facilitator_id"] = a.Provider.FacilitatorId, ["facilitator_open"] = a.Open ? "1" : "0",
            }))));
            h["getMerchantPayCode"] = OfMerchant((s, r, u, m) => Ok(new JObject
            {
                ["codeT+0"] = PayCodeUrl + m.T0Code, ["codeT+1"] = PayCodeUrl + m.T1Code,
            }));
            h["findMerchantPayCodeList"] = Signed((s, r, u) => Ok(new JArray(u.Merchants.Where(m => m.State == Merchant.Approved)
                .Select(m => new JObject { ["full_name"] = m.FullName, ["isBind"] = s.PayCodes.ContainsValue(m), ["merchant_code"] = m.MerchantCode }))));
            h["bindMerchantPayCode"] = OfMerchant((s, r, u, m) =>
            {
                string code = r["code"];
                if (code == "") return Fail(400, "收款码无效");
                Merchant other = PayCodeMerchant(s, code);
                if (other == m) return Fail(400, "该收款码已绑定本商户");
                if (other != null) return Fail(400, "该收款码已绑定其他商户");
                s.PayCodes[code] = m;
                return Ok(null, "绑定成功");
            });
            h["findAdminList"] = OfMerchant((s, r, u, m) => Ok(new JArray(m.Admins.Select(a => new JObject
            {
                ["account"] = a.Account, ["telephone"] = a.Telephone, ["user_id"] = a.UserId,
            }))));
            h["addAdmin"] = OfMerchant((s, r, u, m) =>
            {
                if (!s.Users.TryGetValue(r["telephone"], out User admin)) return Fail(400, "该手机号未注册");
                if (admin == m.Owner || m.Admins.Contains(admin)) return Fail(400, "该用户已是管理员");
                m.Admins.Add(admin);
                return Ok(null, "添加成功");
            });
            h["deleteAdminList"] = OfMerchant((s, r, u, m) =>
                m.Admins.RemoveAll(a => a.UserId.ToString() == r["admin_id"]) == 0 ? Fail(400, "管理员不存在") : Ok(null, "删除成功"));
            h["selectPromoteQuota"] = OfMerchant((s, r, u, m) => Ok(new JObject
            {
                ["quota"] = m.Quota, ["day_quota"] = m.DayQuota, ["can_promote_uota"] = !m.QuotaRequested,
            }));
            h["promoteQuota"] = OfMerchant((s, r, u, m) =>
            {
                if (m.QuotaRequested) return Fail(400, "提额申请审核中");
                if (!decimal.TryParse(r["expect_quota"], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal quota)
                    || !decimal.TryParse(r["expect_day_quota"], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal dayQuota))
                    return Fail(400, "额度不正确");
                m.QuotaRequested = true;
                Console.WriteLine($"[server] merchant {m.MerchantCode} asks for limits: single {quota}, daily {dayQuota}");
                return Ok(null, "提交成功");
            });
            h["selectRateList"] = OfMerchant((s, r, u, m) => Ok(new JObject
            {
                ["redPoint"] = RewardDays(m).Any(d => !m.ReadRewards.Contains(d.Key.ToString("yyyy-MM-dd"))),
                ["list"] = new JArray(Tiers().Select(t => new JObject { ["amount"] = t.Threshold, ["rate"] = t.Rate / 10 })),
            }));
            h["selectFreesList"] = OfMerchant(Rewards);
            h["selectMerchantFreesInfoList"] = OfMerchant((s, r, u, m) =>
            {
                var page = Page(RewardDays(m).OrderByDescending(d => d.Key), r, 10).ToList();
                var rows = new JArray(page.Select(d =>
                {
                    var tier = Tier(d.Value);
                    return new JObject
                    {
                        ["is_read"] = m.ReadRewards.Contains(d.Key.ToString("yyyy-MM-dd")) ? "1" : "0", ["amount"] = d.Value,
                        ["rate"] = tier.Rate, ["frees"] = (Reward(d.Value) / 100m).ToString("0.00", CultureInfo.InvariantCulture), ["rate_amount"] = tier.Threshold, ["type"] = 1,
                        ["date"] = new DateTimeOffset(d.Key, TimeSpan.Zero).ToUnixTimeSeconds().ToString(),
                    };
                }));
                foreach (var d in page) m.ReadRewards.Add(d.Key.ToString("yyyy-MM-dd"));
                return Ok(rows);
            });
            h["balance"] = OfMerchant((s, r, u, m) => Ok(new JObject
            {
                ["un_available_amount"] = 0, ["task_amount"] = RewardDays(m).Sum(d => Reward(d.Value)), ["in_transit_amount"] = 0,
                ["available_amount"] = m.Balance, ["current_bal"] = m.Balance,
            }));
            h["singleBalance"] = OfMerchant((s, r, u, m) => Ok(new JObject
            {
                ["un_available_amount"] = 0, ["in_transit_amount"] = 0, ["available_amount"] = m.SingleBalance, ["current_bal"] = m.SingleBalance,
                ["list"] = new JArray(Page(m.Orders.Where(o => o.T0).OrderByDescending(o => o.Time), r, 5).Reverse().Select(o => OrderRow(o))),
            }));
            h["merchantSettlementInfo"] = OfMerchant((s, r, u, m) => Ok(new JArray(m.Orders.Where(o => !o.T0).GroupBy(o => o.Time.Date)
                .Where(g => InRange(g.Key, r["beginDate"], r["endDate"])).OrderByDescending(g => g.Key).Select(g => new JObject
                {
                    ["merchantName"] = m.FullName, ["dailyDate"] = g.Key.ToString("yyyy-MM-dd HH:mm:ss"),
                    ["netIncome"] = (g.Sum(o => o.Net) / 100m).ToString("0.00", CultureInfo.InvariantCulture),
                }))));
            h["merchantWithdraw"] = OfMerchant((s, r, u, m) => MerchantWithdraw(s, r, m, false));
            h["singleWithdraw"] = OfMerchant((s, r, u, m) => MerchantWithdraw(s, r, m, true));
            h["findMerchantWithdrawInfo"] = OfMerchant((s, r, u, m) => Ok(WithdrawalRows(m.Withdrawals.Where(w => !w.T0), r)));
            h["findSingleWithdrawInfo"] = OfMerchant((s, r, u, m) => Ok(WithdrawalRows(m.Withdrawals.Where(w => w.T0), r)));
            h["selectMerchantInfo2"] = OfMerchant((s, r, u, m) => Ok(new JObject { ["list"] = OrderRows(m.Orders, r) }));
            return h;
        }

        public delegate JObject MerchantHandler(Store store, Req req, User user, Merchant merchant);

        // An approved merchant that the user owns or manages, named by merchant_code.
        public static Handler OfMerchant(MerchantHandler handler) => Signed((s, r, u) =>
        {
            Merchant m = s.MerchantByCode(r["merchant_code"]);
            return m == null || m.State != Merchant.Approved || (m.Owner != u && !m.Admins.Contains(u))
                ? Fail(400, "商户不存在") : handler(s, r, u, m);
        });

        // The merchant that a pay code pays: a code bound on PaymentCodePage, or one of the merchant's own.
        public static Merchant PayCodeMerchant(Store s, string code) =>
            s.PayCodes.TryGetValue(code, out Merchant m) ? m
            : s.Applications.Values.FirstOrDefault(x => x.MerchantCode != "" && (x.T0Code == code || x.T1Code == code));

        // The provider's commission on a payment at a merchant that has it added and both switches on: amount × rate ‰.
        public static long Commission(User provider, Order o)
        {
            Acquiring a = o.Merchant.Providers.Find(x => x.Provider == provider);
            return a == null || !a.Open || !a.ProviderOpen ? 0 : (long)Math.Round(o.Amount * ProviderRate / 1000m, MidpointRounding.AwayFromZero);
        }

        public const decimal ProviderRate = 1m;          // ‰

        static List<(long Threshold, decimal Rate)> Tiers() =>
            DataRows("rewards.txt").Where(c => c.Length == 2)
                .Select(c => (long.Parse(c[0]), decimal.Parse(c[1], CultureInfo.InvariantCulture))).OrderBy(t => t.Item1).ToList();

        // The highest tier that a day's takings reach.
        static (long Threshold, decimal Rate) Tier(long takings) => Tiers().Last(t => t.Threshold <= takings);

        static long Reward(long takings) => (long)Math.Round(takings * Tier(takings).Rate / 1000m, MidpointRounding.AwayFromZero);

        // The merchant's takings by day.
        static Dictionary<DateTime, long> RewardDays(Merchant m) =>
            m.Orders.GroupBy(o => o.Time.Date).ToDictionary(g => g.Key, g => g.Sum(o => o.Amount));

        // type 1: the rewards of each day of the month date (yyyy-MM); type 2: of each month of the year date (yyyy).
        static JObject Rewards(Store s, Req r, User u, Merchant m)
        {
            bool months = r["type"] == "2";
            string period = r["date"];
            var rows = RewardDays(m).Where(d => period == "" || d.Key.ToString(months ? "yyyy" : "yyyy-MM") == period)
                .GroupBy(d => d.Key.ToString(months ? "yyyy-MM" : "yyyy-MM-dd")).OrderBy(g => g.Key)
                .Select(g => new JObject { [months ? "months" : "days"] = g.Key, ["amount"] = g.Sum(d => Reward(d.Value)) });
            return Ok(new JArray(rows));
        }

        // Page page (from 1; 0 counts as 1) of size rows.
        static IEnumerable<T> Page<T>(IEnumerable<T> rows, Req r, int size)
        {
            int page = int.TryParse(r["page"], out int p) && p > 1 ? p : 1;
            return rows.Skip((page - 1) * size).Take(size);
        }

        // start and end are milliseconds; end names its whole day.
        static bool InStamps(DateTime time, Req r)
        {
            long t = new DateTimeOffset(time, TimeSpan.Zero).ToUnixTimeMilliseconds();
            return (!long.TryParse(r["start"], out long start) || t >= start) && (!long.TryParse(r["end"], out long end) || t < end + 86400000L);
        }

        static bool InRange(DateTime day, string begin, string end) =>
            (!DateTime.TryParse(begin, out DateTime b) || day >= b.Date) && (!DateTime.TryParse(end, out DateTime e) || day <= e.Date);

        public static string Stamp(DateTime time) => new DateTimeOffset(time, TimeSpan.Zero).ToUnixTimeSeconds().ToString();

        static JObject OrderRow(Order o) => new JObject
        {
            ["product"] = o.Product, ["state"] = o.State, ["rate"] = o.Rate, ["date"] = o.Time.ToString("yyyy-MM-dd HH:mm:ss"),
            ["out_trade_no"] = o.OutTradeNo, ["id"] = o.Id, ["amount"] = o.Amount, ["fees"] = o.Fee,
        };

        // Transaction records, newest first, filtered by start/end, out_trade_no and state, 7 to a page.
        public static JArray OrderRows(IEnumerable<Order> orders, Req r) =>
            new JArray(Page(orders.Where(o => InStamps(o.Time, r) && o.OutTradeNo.Contains(r["out_trade_no"])
                    && (r["state"] == "" || o.State.ToString() == r["state"])).OrderByDescending(o => o.Time), r, 7).Select(OrderRow));

        // Withdrawal records, newest first, filtered by start/end and out_trade_no, 8 to a page.
        public static JArray WithdrawalRows(IEnumerable<Withdrawal> withdrawals, Req r) =>
            new JArray(Page(withdrawals.Where(w => InStamps(w.Time, r) && w.OutTradeNo.Contains(r["out_trade_no"])).OrderByDescending(w => w.Time), r, 8)
                .Select(w => new JObject
                {
                    ["bank_name"] = w.BankName, ["bank_acct_no"] = w.BankAcctNo, ["amount"] = w.Amount, ["date"] = Stamp(w.Time),
                    ["out_trade_no"] = w.OutTradeNo, ["state"] = w.State, ["name"] = w.Name,
                }));

        // A withdrawal from the T+1 pool, or the T+0 pool, to the merchant's settlement bank.
        static JObject MerchantWithdraw(Store s, Req r, Merchant m, bool t0)
        {
            if (!long.TryParse(r["amount"], out long amount) || amount <= 0) return Fail(400, "提现金额不正确");
            if (amount > (t0 ? m.SingleBalance : m.Balance)) return Fail(400, "可用余额不足");
            if (t0) m.SingleBalance -= amount;
            else m.Balance -= amount;
            bool hasAccount = s.Accounts.TryGetValue(m.AccountNo, out Account a);
            m.Withdrawals.Add(new Withdrawal
            {
                OutTradeNo = s.NewNumber("TX"), Amount = amount, Time = DateTime.Now, T0 = t0, Name = hasAccount ? a.Name : m.FullName,
                BankName = hasAccount ? a.BankName : m.Fields.Value<string>("bank_name"),
                BankAcctNo = hasAccount ? a.BankAccountNo : m.Fields.Value<string>("bank_account_no"),
            });
            Console.WriteLine($"[server] merchant {m.MerchantCode} withdrew {amount / 100.0:f2}; {(t0 ? "T+0" : "T+1")} balance {(t0 ? m.SingleBalance : m.Balance) / 100.0:f2}");
            return Ok(null, "提现成功");
        }
    }
}
