namespace StarForce
{
    /// <summary>
    /// The logged-in user as ProviderAPIPage reads it. A service provider has no merchant code of
    /// its own: the server finds the provider by the request's sign.
    /// </summary>
    public class UserData
    {
        private static readonly UserData s_UserData = new UserData();

        public string MerchantCode { get; private set; }

        public static UserData GetUserData()
        {
            return s_UserData;
        }
    }
}
