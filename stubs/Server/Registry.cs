// Stand-in for the business-licence registry that a licence's QR code points at
// (http://gsxt.hnaic.example/licence/<统一社会信用代码>): a page of the licence's fields, from Data/licences.txt.
using System;
using System.Linq;
using System.Net;

namespace StarForce.Server
{
    public static class Registry
    {
        public const string HostPrefix = "gsxt.hnaic";

        // The licence's page, or null when the registry has no such licence.
        public static string Page(string path)
        {
            string code = path.TrimEnd('/').Split('/').Last();
            foreach (string[] c in Endpoints.DataRows("licences.txt"))
            {
                if (c.Length < 5 || !string.Equals(c[0], code, StringComparison.OrdinalIgnoreCase)) continue;
                bool company = c[2].Contains("公司");
                string Row(string label, string value) => $"<tr><td>·&nbsp;{label}：<i>{WebUtility.HtmlEncode(value)}</i></td></tr>\n";
                return "<html><head><meta charset=\"utf-8\"><title>国家企业信用信息公示系统</title></head><body>\n"
                    + $"<ul><li class=\"icon1\">统一社会信用代码：<span>{WebUtility.HtmlEncode(c[0])}</span></li></ul>\n<table>\n"
                    + Row("企业名称", c[1]) + Row("类型", c[2]) + Row(company ? "法定代表人" : "经营者", c[3])
                    + Row(company ? "住所" : "经营场所", c[4]) + "</table></body></html>\n";
            }
            return null;
        }
    }
}
