/*
 * Integration tests run GoogleSpreadsheet against the local SheetService on a free port, fed one
 * CSV sheet from a temporary folder. Load drives the component as the game does and pumps
 * Engine.Frame until a success or error callback fires. The tests check the online rows and the
 * cache file written from them, and the fallback order: cache, then bundled resource, then error.
 * They also check that GetInstance gives one component per name.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using AlleTro;
using NiceJson;
using UnityEngine;
using Xunit;

public class GoogleSpreadsheetTests
{
    static int FreePort()
    {
        // Port 0 lets the system pick a free port, which is read and then released for the service
        // to bind.
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        var port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        return port;
    }

    static string Url(int port) => "http://127.0.0.1:" + port + "/";

    static HttpListener Service(int port)
    {
        var data = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(data, "sheet1"));
        // The service sends 1, 2 and 50 as numbers and Coins as a string, which gives the rows
        // text the first test expects.
        File.WriteAllLines(Path.Combine(data, "sheet1", "My Levels.csv"), new[] { "level,reward", "1,Coins", "2,50" });
        return SheetService.Start(port, data, "pass word");
    }

    // As the game asks: GetInstance, the fields set, GetData, then frames until a callback.
    static string Load(string name, string url, string password, bool cache = true)
    {
        var sheet = GoogleSpreadsheet.GetInstance(name);
        sheet.webServiceUrl = url;
        sheet.spreadsheetId = "sheet1";
        sheet.worksheetName = "My Levels";
        sheet.password = password;
        sheet.cache = cache;
        string result = null;
        // Loops until a callback has stored a result, or until 1000 frames pass, in which case
        // null is returned.
        sheet.GetData(data => result = data.ToJsonString(), () => result = "error");
        for (int i = 0; result == null && i < 1000; i++)
        {
            Engine.Frame();
            Thread.Sleep(10);
        }
        return result;
    }

    static string CacheFile(string name) => Path.Combine(Application.temporaryCachePath, name + ".dat");

    [Fact]
    public void OnlineTheSheetReachesTheCallbackAndIsCached()
    {
        var port = FreePort();
        var (url, service) = (Url(port), Service(port));
        var rows = "[{\"level\":1,\"reward\":\"Coins\"},{\"level\":2,\"reward\":50}]";
        Assert.Equal(rows, Load("SheetOnline", url, "pass word"));
        Assert.Equal(rows, File.ReadAllText(CacheFile("SheetOnline")));
        service.Stop();
    }

    [Fact]
    public void AFailedRequestFallsBackToTheCacheThenTheResourceThenTheError()
    {
        var port = FreePort();
        var (url, service) = (Url(port), Service(port));
        var resource = Path.Combine(Directory.CreateDirectory(Path.Combine(System.AppContext.BaseDirectory, "Resources")).FullName, "SheetOffline.bytes");
        // Neither resource nor cache exists yet, so the wrong-password answer has nothing to fall
        // back to.
        File.Delete(resource);
        File.Delete(CacheFile("SheetOffline"));
        Assert.Equal("error", Load("SheetOffline", url, "wrong"));

        using (var stream = File.Create(resource))
            new BinaryFormatter().Serialize(stream, JsonNode.ParseJsonString("[{\"bundled\":1}]"));
        Assert.Equal("[{\"bundled\":1}]", Load("SheetOffline", url, "wrong"));

        // Once the cache file exists, it wins over the bundled resource.
        File.WriteAllText(CacheFile("SheetOffline"), "[{\"cached\":2}]");
        Assert.Equal("[{\"cached\":2}]", Load("SheetOffline", url, "wrong"));
        service.Stop();

        // With the service stopped the request fails outright, and the cache still answers.
        Assert.Equal("[{\"cached\":2}]", Load("SheetOffline", url, "pass word"));
        // With caching off, the failure reaches the error callback even though both the cache and
        // resource files exist.
        Assert.Equal("error", Load("SheetOffline", url, "pass word", cache: false));
    }

    [Fact]
    public void GetInstanceHasOneComponentForOneName()
    {
        Assert.Same(GoogleSpreadsheet.GetInstance("SheetOne"), GoogleSpreadsheet.GetInstance("SheetOne"));
    }
}
