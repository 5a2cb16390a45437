// Stand-in helper (no Unity counterpart): the one HttpClient factory every HTTP stand-in uses.
using System;
using System.Net;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public static class StandInHttp
    {
        // Proxy from http_proxy / HTTP_PROXY, read at each call; none when unset. Timeout 30 s.
        public static HttpClient CreateClient()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            if (string.IsNullOrEmpty(proxy)) proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
            var handler = new HttpClientHandler();
            if (string.IsNullOrEmpty(proxy)) handler.UseProxy = false;
            else
            {
                if (!proxy.Contains("://")) proxy = "http://" + proxy;
                handler.Proxy = new WebProxy(proxy);
                handler.UseProxy = true;
            }
            return new HttpClient(handler, true) { Timeout = TimeSpan.FromSeconds(30) };
        }
    }
}
