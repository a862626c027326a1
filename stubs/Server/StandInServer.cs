// Stand-in for the game servers, the QQ and WeChat sign-in services and the payment service,
// none of which can be had here. One HTTP listener answers for every host the programs name: the
// Unity stand-in sends each request here and keeps the original host in the Host header. The
// GameManager socket protocol is answered on a TCP port of its own.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace StandIn
{
    public delegate Task<string> Route(HttpContext ctx, IFormCollection form);

    public partial class StandInServer
    {
        WebApplication app;
        readonly Dictionary<string, Route> routes = new Dictionary<string, Route>();
        public int HttpPort { get; private set; }
        public int TcpPort { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + HttpPort; } }
        public string DataDir { get; }

        public StandInServer(string dataDir = null)
        {
            DataDir = dataDir ?? Path.Combine(AppContext.BaseDirectory, "Data");
        }

        /// <summary>Registers a handler for a path; host is the original host, or "*" for any.</summary>
        public void Map(string host, string path, Route route) { routes[host + path] = route; }

        readonly List<KeyValuePair<Func<string, string, bool>, Route>> fallbackRoutes = new List<KeyValuePair<Func<string, string, bool>, Route>>();

        /// <summary>Registers a handler for every (host, path) the test accepts; tried in order after the exact routes.</summary>
        public void MapWhere(Func<string, string, bool> match, Route route) { fallbackRoutes.Add(new KeyValuePair<Func<string, string, bool>, Route>(match, route)); }

        public void Start(int httpPort = 0, int tcpPort = 0)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + httpPort);
            app = builder.Build();
            app.Run(Handle);
            app.StartAsync().GetAwaiter().GetResult();
            HttpPort = new Uri(app.Urls.First()).Port;
            StartSocket(tcpPort);
            MapAll();
        }

        public void Stop()
        {
            StopSocket();
            app?.StopAsync().GetAwaiter().GetResult();
        }

        async Task Handle(HttpContext ctx)
        {
            string host = ctx.Request.Host.Host;
            string path = ctx.Request.Path.Value;
            IFormCollection form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
            Route route;
            if (!routes.TryGetValue(host + path, out route) && !routes.TryGetValue("*" + path, out route))
                route = fallbackRoutes.FirstOrDefault(f => f.Key(host, path)).Value;
            if (route == null)
            {
                ctx.Response.StatusCode = 404;
                await ctx.Response.WriteAsync("not found: " + host + path);
                return;
            }
            string body;
            lock (this) body = route(ctx, form).GetAwaiter().GetResult();
            if (body == null) return;
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            await ctx.Response.WriteAsync(body);
        }

        /// <summary>Each part registers its routes here.</summary>
        partial void MapGameDoor();
        partial void MapGameManager();
        partial void StartSocket(int port);
        partial void StopSocket();

        void MapAll()
        {
            MapGameDoor();
            MapGameManager();
        }

        public static void Main(string[] args)
        {
            int http = args.Length > 0 ? int.Parse(args[0]) : 8080;
            int tcp = args.Length > 1 ? int.Parse(args[1]) : 8081;
            var server = new StandInServer();
            server.Start(http, tcp);
            Console.WriteLine("stand-in server: http " + server.BaseUrl + ", tcp 127.0.0.1:" + server.TcpPort);
            server.app.WaitForShutdown();
            server.StopSocket();
        }
    }
}
