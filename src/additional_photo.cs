/*
 * Holds three strings, name, url and oss, set through the constructor; the private setters let
 * only the struct itself reassign them afterwards.
 */
namespace StarForce
{
    /// <summary>
    /// 附加照片
    /// </summary>
    public struct additional_photo
    {
        public string name
        {
            get;
            private set;
        }

        public string url
        {
            get;
            private set;
        }

        public string oss
        {
            get;
            private set;
        }

        public additional_photo(string name, string url, string oss)
        {
            this.name = name;
            this.url = url;
            this.oss = oss;
        }
    }
}
