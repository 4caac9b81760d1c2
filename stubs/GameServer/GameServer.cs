// Stand-in for the game server: HTTPS on 127.0.0.1 with a self-signed certificate made at start.
// It answers from plain files in its data folder:
//   channels.txt   "channel=platform index" lines, for GET /gameres/channelnum.jsp?ids=<channel>
//   updateinfo.txt "key=value" lines, for GET /gameres/updateinfo.jsp?ids=k1|k2 (a JSON object of
//                  those keys that it has; "{host}" in a value becomes the address it is reached at)
//   download/      any other path is a file from this folder (the dll bundle)
// Usage: GameServer <port> [data folder]; the data folder defaults to "data" beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class GameServer
{
    public static void Main(string[] args)
    {
        string data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data");
        WebApplication app = Build(int.Parse(args[0]), data);
        Console.WriteLine("GameServer on https://127.0.0.1:" + args[0] + "/ from " + Path.GetFullPath(data));
        app.Run();
    }

    public static WebApplication Build(int port, string dataFolder)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        X509Certificate2 certificate = SelfSigned();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port, o => o.UseHttps(certificate)));
        WebApplication app = builder.Build();

        app.MapGet("/gameres/channelnum.jsp", (HttpContext c) =>
        {
            string index;
            return Lines(dataFolder, "channels.txt").TryGetValue(c.Request.Query["ids"].ToString(), out index) ? index : string.Empty;
        });

        app.MapGet("/gameres/updateinfo.jsp", (HttpContext c) =>
        {
            Dictionary<string, string> values = Lines(dataFolder, "updateinfo.txt");
            Dictionary<string, string> answer = new Dictionary<string, string>();
            string host = c.Request.Scheme + "://" + c.Request.Host;
            foreach (string key in c.Request.Query["ids"].ToString().Split('|'))
            {
                if (values.ContainsKey(key))
                {
                    answer[key] = values[key].Replace("{host}", host);
                }
            }
            return Results.Text(JsonSerializer.Serialize(answer), "application/json");
        });

        app.MapFallback("{*path}", (HttpContext c) =>
        {
            string root = Path.GetFullPath(Path.Combine(dataFolder, "download"));
            string file = Path.GetFullPath(Path.Combine(root, c.Request.Path.Value.TrimStart('/')));
            return file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file)
                ? Results.File(file, "application/octet-stream")
                : Results.NotFound();
        });
        return app;
    }

    static Dictionary<string, string> Lines(string folder, string name)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        string file = Path.Combine(folder, name);
        if (File.Exists(file))
        {
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
        }
        return values;
    }

    static X509Certificate2 SelfSigned()
    {
        using (RSA key = RSA.Create(2048))
        {
            CertificateRequest request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            using (X509Certificate2 cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30)))
            {
                return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
            }
        }
    }
}
