// Stand-in for the payment backend's data (users, login signs, image and SMS codes), kept in memory.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace StarForce.Server
{
    public sealed class User
    {
        public int UserId;
        public string Account, Telephone, Password;
        public JObject Service;                            // null: not a service provider
        public List<JObject> Merchants = new List<JObject>(); // findMerchantSigninList rows
        public List<JObject> Accounts = new List<JObject>();  // selectMyOpenList rows
    }

    // One store per server; handlers run under a lock on it, so plain collections are enough.
    public sealed class Store
    {
        public readonly Dictionary<string, User> Users = new Dictionary<string, User>();   // telephone → user
        public readonly Dictionary<string, User> Signs = new Dictionary<string, User>();   // sign → logged-in user
        public readonly Dictionary<string, string> ImageCodes = new Dictionary<string, string>(); // telephone → code
        public readonly Dictionary<string, string> SmsCodes = new Dictionary<string, string>();   // "purpose/telephone" → code
        int m_NextUserId = 10001;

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
