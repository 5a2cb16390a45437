// Stand-in for the payment backend, its file hosts and its MQTT broker: one Kestrel server the app reaches through http_proxy.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using MQTTnet;
using MQTTnet.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StarForce.Server
{
    public sealed class StandInServer
    {
        const string ApiHost = "api.pay.example";
        static readonly byte[] s_BlankPng = MakePng(120, 48);
        readonly Store m_Store = new Store();
        WebApplication m_App;
        MqttServer m_Mqtt;

        public string Url { get; private set; }
        public int MqttPort { get; private set; }

        // The OSS stand-in's rule: env STARFORCE_STORAGE, else "storage" beside the data folder (env STARFORCE_DATA,
        // default ~/.starforce/data).
        public static string StoragePath
        {
            get
            {
                string storage = Environment.GetEnvironmentVariable("STARFORCE_STORAGE");
                if (!string.IsNullOrEmpty(storage)) return storage;
                string data = Environment.GetEnvironmentVariable("STARFORCE_DATA");
                if (string.IsNullOrEmpty(data))
                    data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".starforce", "data");
                return Path.Combine(Path.GetDirectoryName(data), "storage");
            }
        }

        // Blocks until both the HTTP server and the broker listen; port 0 picks a free port.
        public static StandInServer Start(string httpUrl = "http://127.0.0.1:0", int mqttPort = 1883)
        {
            var server = new StandInServer();
            server.StartAsync(httpUrl, mqttPort).GetAwaiter().GetResult();
            return server;
        }

        async Task StartAsync(string httpUrl, int mqttPort)
        {
            if (mqttPort == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                mqttPort = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var options = new MqttServerOptionsBuilder().WithDefaultEndpoint()
                .WithDefaultEndpointBoundIPAddress(IPAddress.Loopback).WithDefaultEndpointPort(mqttPort).Build();
            m_Mqtt = new MqttServerFactory().CreateMqttServer(options);
            await m_Mqtt.StartAsync();
            MqttPort = mqttPort;

            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.Services.AddSingleton<IHostLifetime, NoLifetime>(); // leave Ctrl+C to the hosting process
            builder.WebHost.UseUrls(httpUrl);
            m_App = builder.Build();
            m_App.Run(Handle);
            await m_App.StartAsync();
            Url = m_App.Urls.First().TrimEnd('/');
        }

        public Task PublishAsync(string userId, string message)
        {
            var msg = new MqttApplicationMessageBuilder().WithTopic("user/" + userId).WithPayload(message ?? "").Build();
            return m_Mqtt.InjectApplicationMessage(new InjectedMqttApplicationMessage(msg) { SenderClientId = "server" });
        }

        public void Stop()
        {
            m_App?.StopAsync().GetAwaiter().GetResult();
            m_App?.DisposeAsync().AsTask().GetAwaiter().GetResult();
            m_Mqtt?.StopAsync().GetAwaiter().GetResult();
            m_Mqtt?.Dispose();
            m_App = null;
            m_Mqtt = null;
        }

        async Task Handle(HttpContext ctx)
        {
            var rq = ctx.Request;
            if (HttpMethods.IsPost(rq.Method) && rq.Path == "/_push")
            {
                string user = rq.Query["user"].ToString();
                if (user == "") { ctx.Response.StatusCode = 400; return; }
                await PublishAsync(user, await new StreamReader(rq.Body, Encoding.UTF8).ReadToEndAsync());
                await ctx.Response.WriteAsync("published to user/" + user + "\n");
            }
            else if (HttpMethods.IsPost(rq.Method) && Controls.Has(rq.Path))
            {
                try { await ctx.Response.WriteAsync(Controls.Run(m_Store, rq.Path, rq.Query) + "\n"); }
                catch (ArgumentException e)
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.WriteAsync(e.Message + "\n");
                }
            }
            else if (string.Equals(rq.Host.Host, ApiHost, StringComparison.OrdinalIgnoreCase)) await Api(ctx);
            else if (rq.Host.Host.StartsWith(Registry.HostPrefix, StringComparison.OrdinalIgnoreCase) && HttpMethods.IsGet(rq.Method))
            {
                string page = Registry.Page(rq.Path.Value ?? "");
                if (page == null) ctx.Response.StatusCode = 404;
                else
                {
                    ctx.Response.ContentType = "text/html; charset=utf-8";
                    await ctx.Response.WriteAsync(page);
                }
            }
            else if (HttpMethods.IsGet(rq.Method) || HttpMethods.IsHead(rq.Method)) await ServeFile(ctx);
            else ctx.Response.StatusCode = 404;
        }

        async Task Api(HttpContext ctx)
        {
            string path = (ctx.Request.Path.Value ?? "").TrimEnd('/');
            string action = path.Substring(path.LastIndexOf('/') + 1);
            JObject reply;
            if (!Endpoints.Handlers.TryGetValue(action, out var handler))
            {
                Console.WriteLine($"[server] no endpoint for {action}");
                ctx.Response.StatusCode = 404;
                reply = Endpoints.Fail(404, "unknown action " + action);
            }
            else
            {
                Req req;
                try { req = await ReadRequest(ctx.Request); }
                catch (Exception e) when (e is JsonException || e is InvalidDataException || e is IOException) { req = null; }
                if (req == null) reply = Endpoints.Fail(400, "请求格式错误");
                else lock (m_Store) reply = handler(m_Store, req);
            }
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(reply.ToString(Formatting.None));
        }

        // Fields from a JSON object, a form-urlencoded body or multipart/form-data (files by part name).
        static async Task<Req> ReadRequest(HttpRequest rq)
        {
            var req = new Req();
            if (rq.HasFormContentType)
            {
                var form = await rq.ReadFormAsync();
                foreach (var kv in form) req.Fields[kv.Key] = kv.Value.ToString();
                foreach (var file in form.Files)
                {
                    using var ms = new MemoryStream();
                    await file.CopyToAsync(ms);
                    req.Files[file.Name] = ms.ToArray();
                }
            }
            else
            {
                string body = (await new StreamReader(rq.Body, Encoding.UTF8).ReadToEndAsync()).Trim();
                if (body.StartsWith("{"))
                {
                    var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
                    foreach (var p in JsonConvert.DeserializeObject<JObject>(body, settings).Properties()) req.Fields[p.Name] = p.Value;
                }
                else if (body != "")
                    foreach (var kv in QueryHelpers.ParseQuery(body)) req.Fields[kv.Key] = kv.Value.ToString();
            }
            req.Sign = req["sign"] != "" ? req["sign"] : rq.Headers["sign"].ToString();
            return req;
        }

        // A file host: the OSS storage folder by path (with the OSS image processing), else the generated image-code picture, else 404.
        static async Task ServeFile(HttpContext ctx)
        {
            string rel = (ctx.Request.Path.Value ?? "").TrimStart('/');
            string root = Path.GetFullPath(StoragePath);
            string full = Path.GetFullPath(Path.Combine(root, rel));
            byte[] bytes = null;
            string process = ctx.Request.Query["x-oss-process"].ToString();
            if (rel != "" && full.StartsWith(root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar) && File.Exists(full))
            {
                bytes = Pictures.Process(await File.ReadAllBytesAsync(full), process);
                if (process.Contains("format,jpg")) rel = Path.ChangeExtension(rel, ".jpg");
            }
            else if (rel.StartsWith("imageAuth/code/") && rel.EndsWith(".png"))
                bytes = s_BlankPng;
            if (bytes == null) { ctx.Response.StatusCode = 404; return; }
            string ext = Path.GetExtension(rel).ToLowerInvariant();
            ctx.Response.ContentType = ext == ".png" ? "image/png" : ext == ".jpg" || ext == ".jpeg" ? "image/jpeg"
                : ext == ".html" ? "text/html; charset=utf-8" : "application/octet-stream";
            ctx.Response.ContentLength = bytes.Length;
            if (!HttpMethods.IsHead(ctx.Request.Method)) await ctx.Response.Body.WriteAsync(bytes);
        }

        // A white RGB picture: PNG signature, IHDR, one zlib IDAT, IEND.
        static byte[] MakePng(int width, int height)
        {
            int stride = width * 3 + 1;
            var raw = new byte[stride * height];
            for (int i = 0; i < raw.Length; i++) raw[i] = i % stride == 0 ? (byte)0 : (byte)255;
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
            var ihdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(ihdr, width);
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
            ihdr[8] = 8; // bit depth
            ihdr[9] = 2; // colour type RGB
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var word = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
            png.Write(word);
            png.Write(typeAndData);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typeAndData)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(word, ~crc);
            png.Write(word);
        }

        /// <summary>
        /// Unlike ASP.NET Core's default ConsoleLifetime, which hooks Ctrl+C and SIGTERM and stops
        /// the host when they arrive, both methods here do nothing and register no handlers, so
        /// this host shuts down only through Stop.
        /// </summary>
        sealed class NoLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }
    }
}
