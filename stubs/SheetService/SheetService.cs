// Stand-in for the spreadsheet web service (a Google Apps Script): on 127.0.0.1, it answers
// GET ?ssid=&sheet=&pass=&action=GetData with the sheet DATA_FOLDER/<ssid>/<sheet>.csv as a JSON
// array, one object per row keyed by the header row; a wrong password or an unknown sheet gets
// {"error": "..."}.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public static class SheetService
{
    public static void Main(string[] args)
    {
        if (args.Length != 3 || !int.TryParse(args[0], out var port))
        {
            Console.Error.WriteLine("usage: SheetService PORT DATA_FOLDER PASSWORD");
            Environment.ExitCode = 2;
            return;
        }
        Start(port, args[1], args[2]);
        Console.WriteLine("SheetService on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port, string dataFolder, string password)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                try { Answer(listener.GetContext(), dataFolder, password); }
                catch (HttpListenerException) { }
                catch (ObjectDisposedException) { }
            }
        });
        return listener;
    }

    static void Answer(HttpListenerContext context, string dataFolder, string password)
    {
        var query = context.Request.QueryString;
        var file = Path.Combine(dataFolder, query["ssid"] ?? "", (query["sheet"] ?? "") + ".csv");
        JsonNode answer;
        if (query["action"] != "GetData") answer = new JsonObject { ["error"] = "unknown action" };
        else if (query["pass"] != password) answer = new JsonObject { ["error"] = "wrong password" };
        else if (!File.Exists(file)) answer = new JsonObject { ["error"] = "unknown sheet" };
        else answer = Rows(File.ReadAllLines(file));
        var body = Encoding.UTF8.GetBytes(answer.ToJsonString());
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    // Cells that read as numbers are sent as numbers.
    static JsonArray Rows(string[] lines)
    {
        var header = lines[0].Split(',');
        var rows = new JsonArray();
        foreach (var line in lines.Skip(1).Where(l => l.Length > 0))
        {
            var cells = line.Split(',');
            var row = new JsonObject();
            for (int i = 0; i < header.Length; i++)
            {
                var cell = i < cells.Length ? cells[i] : string.Empty;
                row[header[i]] = double.TryParse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)
                    ? JsonValue.Create(number) : JsonValue.Create(cell);
            }
            rows.Add(row);
        }
        return rows;
    }
}
