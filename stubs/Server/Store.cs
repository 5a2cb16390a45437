// Stand-in for the payment backend's data (users, login signs, image and SMS codes), kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StarForce.Server
{
    public sealed class User
    {
        public int UserId;
        public string Account, Telephone, Password;
        public JObject Service;                            // null: not a service provider
        public string FacilitatorId;                       // the provider's ID, once the platform made the user one
        public string AppId, PublicKey, CallbackUrl = "";  // the provider's API settings
        public int RefereeId;                              // who referred the user (0: nobody)
        public string PromoteAccount;                      // the settlement account bound for referral income
        public readonly HashSet<string> PromoteWithdrawn = new HashSet<string>();  // months (yyyy-MM) cashed out
        public readonly List<Withdrawal> Withdrawals = new List<Withdrawal>();    // the provider's and the referral's
        public List<Merchant> Merchants = new List<Merchant>();
        public List<Account> Accounts = new List<Account>();
    }

    // A merchant application, and once approved, the merchant.
    public sealed class Merchant
    {
        public const int Rejected = 0, UnderReview = 1, Approved = 2;
        public const string Person = "1", Enterprise = "2", Micro = "5";   // merchant_types
        public User Owner;
        public int State = UnderReview;
        public string OutTradeNo, MerchantCode = "", Msg = "";
        public long CreateTime;                          // Unix seconds
        public JObject Fields;                           // the application (MerchantSignin)

        public string Types => Fields.Value<string>("merchant_types");
        public string FullName => Fields.Value<string>(Types == Micro ? "contact_name" : "full_name");
        public string AccountNo => Fields.Value<string>("account_no") ?? "";

        // Once approved: rates in ‰, the T+1 ("balance") and T+0 ("singleBalance") pools in fen, the records.
        public decimal T0Rate = 6.0m, T1Rate = 3.8m;
        public long Balance, SingleBalance;
        public long Quota = 500000, DayQuota = 5000000;  // single and daily caps, fen
        public bool QuotaRequested;
        public readonly List<Order> Orders = new List<Order>();
        public readonly List<Withdrawal> Withdrawals = new List<Withdrawal>();
        public readonly List<User> Admins = new List<User>();
        public readonly List<Acquiring> Providers = new List<Acquiring>();
        public readonly HashSet<string> ReadRewards = new HashSet<string>();   // the days whose reward message was listed
        public string T0Code => "T0" + MerchantCode;   // the codes getMerchantPayCode shows
        public string T1Code => "T1" + MerchantCode;
    }

    // A customer's payment at a merchant's pay code.
    public sealed class Order
    {
        public int Id;
        public string OutTradeNo, Product, PayCode;
        public Merchant Merchant;
        public long Amount, Fee;                         // fen
        public decimal Rate;                             // ‰
        public int State;                                // 0 支付成功
        public bool T0;
        public DateTime Time;
        public readonly Dictionary<User, long> Commissions = new Dictionary<User, long>();  // the providers' cut, fen
        public long Net => Amount - Fee;
    }

    // A merchant's (or provider's, or user's) withdrawal to its bank.
    public sealed class Withdrawal
    {
        public string OutTradeNo, BankName, BankAcctNo, Name;
        public long Amount;
        public int State;                                // 0 提现成功
        public DateTime Time;
        public bool T0, Service;                         // Service: a provider's withdrawal (else the referral's)
    }

    // A service provider that a merchant added, and whether the merchant has it switched on.
    public sealed class Acquiring
    {
        public User Provider;
        public bool Open = true, ProviderOpen = true;  // the merchant's switch and the provider's
    }

    // Cloud speakers bought for a merchant: paid at the payment URL, then bound one by one.
    public sealed class SoundOrder
    {
        public string OrderId;
        public Merchant Merchant;
        public int Num;
        public string Product;
        public bool Paid;
        public readonly List<string> Clients = new List<string>();   // the bound speakers' IDs
        public long Amount => Num * 10000L;                          // 100 yuan a speaker
    }

    // A settlement account: what the app submitted, and what the platform made of it.
    public sealed class Account
    {
        public const int UnderReview = 0, AwaitingDeposit = 3, Active = 4, Rejected = 6;
        public const int Personal = 1, Enterprise = 2;   // merchant_types
        public User Owner;
        public int Types, State;
        public string AccountNo, ExtraAccountNo, OutTradeNo, Msg = "";
        public JObject Fields;                           // the submission (updateOpenBank or openCompany)
        public long Balance, Deposit;                    // fen; Deposit: the verification deposit
        public readonly List<JObject> Recharges = new List<JObject>(), Withdrawals = new List<JObject>();

        public string Name => Fields.Value<string>("name");
        public string BankName => Fields.Value<string>("bank_name");
        public string BankAccountNo => Fields.Value<string>(Types == Personal ? "bank_acct_no" : "bank_account_no");
        public string License => Types == Enterprise ? Fields.Value<string>("license_no") : null;
    }

    // One store per server; handlers run under a lock on it, so plain collections are enough.
    public sealed class Store
    {
        public readonly Dictionary<string, User> Users = new Dictionary<string, User>();   // telephone → user
        public readonly Dictionary<string, User> Signs = new Dictionary<string, User>();   // sign → logged-in user
        public readonly Dictionary<string, string> ImageCodes = new Dictionary<string, string>(); // telephone → code
        public readonly Dictionary<string, string> SmsCodes = new Dictionary<string, string>();   // "purpose/telephone" → code
        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();  // account_no → account
        public readonly HashSet<string> Files = new HashSet<string>();   // ids of the pictures uploaded to the bank
        public readonly Dictionary<string, Merchant> Applications = new Dictionary<string, Merchant>(); // out_trade_no → merchant
        public readonly Dictionary<string, Merchant> PayCodes = new Dictionary<string, Merchant>();     // bound pay code → merchant
        public readonly Dictionary<string, SoundOrder> SoundOrders = new Dictionary<string, SoundOrder>(); // order id → order
        int m_NextUserId = 10001, m_Serial;

        // A number unique on this server: prefix, time, serial.
        public string NewNumber(string prefix) => prefix + DateTime.Now.ToString("yyyyMMddHHmmss") + (++m_Serial).ToString("0000");

        public Account AddAccount(User owner, int types, JObject fields)
        {
            int n = Accounts.Count + 1;
            var account = new Account
            {
                Owner = owner, Types = types, Fields = fields, OutTradeNo = NewNumber("KH"),
                AccountNo = (60000000 + n).ToString(), ExtraAccountNo = "8800" + (100000000000L + n),
            };
            Accounts[account.AccountNo] = account;
            owner.Accounts.Add(account);
            Console.WriteLine($"[server] settlement account {account.AccountNo} ({account.Name}) submitted by user {owner.UserId}, under review");
            return account;
        }

        public Merchant AddMerchant(User owner, JObject fields)
        {
            var merchant = new Merchant
            {
                Owner = owner, Fields = fields, OutTradeNo = NewNumber("SH"), CreateTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            };
            Applications[merchant.OutTradeNo] = merchant;
            owner.Merchants.Add(merchant);
            Console.WriteLine($"[server] merchant application {merchant.OutTradeNo} ({merchant.FullName}) submitted by user {owner.UserId}, under review");
            return merchant;
        }

        public Merchant MerchantByCode(string code) =>
            code == "" ? null : Applications.Values.FirstOrDefault(m => m.MerchantCode == code);

        public User Provider(string facilitatorId) =>
            facilitatorId == "" ? null : Users.Values.FirstOrDefault(u => u.FacilitatorId == facilitatorId);

        public Account AccountByLicense(User owner, string license) =>
            owner.Accounts.Find(a => a.License != null && string.Equals(a.License, license, StringComparison.OrdinalIgnoreCase));

        public User AddUser(string account, string telephone, string password)
        {
            var user = new User { UserId = m_NextUserId++, Account = account, Telephone = telephone, Password = password };
            Users[telephone] = user;
            return user;
        }

        public string NewSign(User user)
        {
            string sign = Guid.NewGuid().ToString("N");
            Signs[sign] = user;
            return sign;
        }

        public User BySign(string sign) => sign != null && Signs.TryGetValue(sign, out var u) ? u : null;

        public void RemoveUser(User user)
        {
            Users.Remove(user.Telephone);
            foreach (var s in new List<string>(Signs.Keys)) if (Signs[s] == user) Signs.Remove(s);
        }

        public string NewImageCode(string telephone)
        {
            string code = Random.Shared.Next(1000, 10000).ToString();
            ImageCodes[telephone] = code;
            Console.WriteLine($"[server] image code for {telephone}: {code}");
            return code;
        }

        // An image code is good for one check, right or wrong.
        public bool CheckImageCode(string telephone, string code)
        {
            bool ok = ImageCodes.TryGetValue(telephone, out var c) && c == code.Trim();
            ImageCodes.Remove(telephone);
            return ok;
        }

        public void SendSms(string purpose, string telephone)
        {
            string code = Random.Shared.Next(100000, 1000000).ToString();
            SmsCodes[purpose + "/" + telephone] = code;
            Console.WriteLine($"[server] SMS code for {telephone}: {code}");
        }

        // An SMS code is used up once it matches.
        public bool UseSms(string purpose, string telephone, string code)
        {
            string key = purpose + "/" + telephone;
            if (!SmsCodes.TryGetValue(key, out var c) || c != code.Trim()) return false;
            SmsCodes.Remove(key);
            return true;
        }
    }
}
