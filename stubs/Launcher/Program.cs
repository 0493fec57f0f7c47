// Stand-in for the data server and the Android host: serves stubs/data on http://localhost:5080/
// with ASP.NET's static file server, sets the preferred sport and site from its arguments
// (sportId hashtag site) and launches LHQBuilderActivity, until Ctrl+C or SIGTERM.
using System;
using System.IO;
using Android.App;
using JallaTra.Android;
using JallaTra.Core.Data.Manager;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace JallaTra.Launcher
{
    public static class Program
    {
        public static WebApplication Serve(string url)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            WebApplication server = builder.Build();
            server.Urls.Add(url);
            server.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = new PhysicalFileProvider(Path.Combine(AppContext.BaseDirectory, "data"))
            });
            server.Start();
            return server;
        }

        public static void Main(string[] args)
        {
            WebApplication server = Serve(WebService.baseUrl);
            if (args.Length == 3)
            {
                DataManager.Manager.PreferredSport = new Sport { Id = int.Parse(args[0]), Hashtag = args[1] };
                DataManager.Manager.PreferredSite = new Site { Name = args[2] };
            }
            AndroidHost.Start(new LHQBuilderActivity());
            server.WaitForShutdown();
        }
    }
}
