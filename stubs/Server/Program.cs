// Stand-in for the backend's process: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 --mqtt 1883
using System;
using System.Threading;

namespace StarForce.Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string url = "http://127.0.0.1:5080";
            int mqtt = 1883;
            string env = Environment.GetEnvironmentVariable("STARFORCE_MQTT"); // host:port
            if (!string.IsNullOrEmpty(env) && int.TryParse(env.Substring(env.LastIndexOf(':') + 1), out int envPort)) mqtt = envPort;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--urls") url = args[++i];
                else if (args[i] == "--mqtt") mqtt = int.Parse(args[++i]);
            }
            var server = StandInServer.Start(url, mqtt);
            Console.WriteLine($"[server] listening on {server.Url} (use it as http_proxy), MQTT broker on 127.0.0.1:{server.MqttPort}");
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
            done.Wait();
            server.Stop();
            return 0;
        }
    }
}
