namespace StarForce
{
    /// <summary>
    /// The request names and JSON keys that ProviderAPIPage reads its settings under, with the
    /// values the API uses everywhere else.
    /// </summary>
    public static class Constant
    {
        public const string setting = "findServiceOpener";
        public const string callbackInterface = "updateServiceOpenerUrl";
        public const string json_code = "code";
        public const string json_data = "data";
        public const string json_message = "message";
        public const int request_success = 200;
        public const string api_id = "app_id";
        public const string api_key = "public_key";
        public const string api_notify_url = "callback_url";
    }
}
