// Stand-in for the report's guide server, the game server that GuideNetHandle calls: guide
// records and new-user state for each caller, kept in memory while it runs, on localhost only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

public static class GuideServer
{
    static readonly Dictionary<string, List<GuideRecord>> Records = new Dictionary<string, List<GuideRecord>>();

    public static void Main(string[] args)
    {
        var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        Start(port);
        Console.WriteLine($"guide server listening on http://localhost:{port}/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://localhost:{port}/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                var context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Reply(context, 400, new { code = "BAD_REQUEST", message = e.Message });
                }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    /// <summary>
    /// The caller is the access token named by the MAC Authorization header's id.
    /// </summary>
    static void Answer(HttpListenerContext context)
    {
        var request = context.Request;
        var caller = Regex.Match(request.Headers["Authorization"] ?? "", "^MAC id=\"([^\"]+)\"").Groups[1].Value;
        if (string.IsNullOrEmpty(request.Headers["tenant_id"]) || caller.Length == 0)
        {
            Reply(context, 401, new { code = "UNAUTHORIZED", message = "a tenant_id and a MAC Authorization header are required" });
            return;
        }
        if (!Records.TryGetValue(caller, out var records))
        {
            Records[caller] = records = new List<GuideRecord>();
        }
        switch (request.HttpMethod + " " + request.Url.AbsolutePath)
        {
            case "GET /v0.1/api/guide/guide/actions/get_all":
                Reply(context, 200, records);
                break;
            case "POST /v0.1/api/guide/guide/actions/add_guide":
                foreach (var item in JsonNode.Parse(new StreamReader(request.InputStream).ReadToEnd())["data"].AsArray())
                {
                    var typeId = (int)item["type_id"];
                    var record = records.Find(r => r.type_id == typeId);
                    if (record == null)
                    {
                        records.Add(record = new GuideRecord { id = records.Count + 1, type_id = typeId });
                    }
                    record.guide_times += (int)item["guide_times"];
                }
                Reply(context, 200, records);
                break;
            case "GET /v0.1/api/user/user/actions/get_user":
                Reply(context, 200, new { id = caller, new_user = records.Count == 0 });
                break;
            default:
                Reply(context, 404, new { code = "NOT_FOUND", message = request.Url.AbsolutePath });
                break;
        }
    }

    static void Reply(HttpListenerContext context, int status, object body)
    {
        var bytes = JsonSerializer.SerializeToUtf8Bytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    class GuideRecord
    {
        public int id { get; set; }
        public int type_id { get; set; }
        public int guide_times { get; set; }
    }
}
