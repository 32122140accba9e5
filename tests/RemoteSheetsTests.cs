/*
 * Runs RemoteConfigManager's static requests over real HTTP. Each test instance writes a one-table
 * sheet to a temp file and serves it with a SheetsServer on a free loopback port, using a matching
 * id and password. A ConnectionData points at that server. Each request is a RemoteConfigResponse
 * whose callback stores its answer under a name chosen by the test, while Drive's static error
 * callback collects error strings. Replies come from another thread, so tests step frames with
 * real sleeps until enough answers or errors have arrived. Dispose unhooks the callback, stops the
 * server, deletes the file and checks that no script threw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GoogleSheetsForUnity;
using SheetsService;
using UnityEngine;
using Xunit;

// RemoteConfigManager against the loopback SheetsService, through Drive and UnityWebRequest.
public class RemoteSheetsTests : IDisposable
{
    /// <summary>
    /// A single table, Config, with columns key and value and one row, volume = 0.5; every expected
    /// reply below grows from it.
    /// </summary>
    private const string Sheet = "{\"Config\": {\"columns\": [\"key\", \"value\"], \"rows\": [{\"key\": \"volume\", \"value\": \"0.5\"}]}}";
    private readonly string file = Path.GetTempFileName();
    private readonly SheetsServer server;
    private readonly ConnectionData data;
    /// <summary>
    /// Answers are keyed by name, so Count tells how many distinct requests have called back; a
    /// reused name would not raise it.
    /// </summary>
    private readonly Dictionary<string, string> answers = new Dictionary<string, string>();
    private readonly List<string> errors = new List<string>();

    public RemoteSheetsTests()
    {
        // The sheet file must exist before the server starts over it.
        File.WriteAllText(file, Sheet);
        int port = FreePort();
        server = new SheetsServer(port, file, "sheet-id", "secret");
        server.Start();
        Engine.Reset();
        data = ScriptableObject.CreateInstance<ConnectionData>();
        data.webServiceUrl = $"http://127.0.0.1:{port}/";
        data.spreadsheetId = "sheet-id";
        data.servicePassword = "secret";
        data.timeOutLimit = 5f;
        // The manager gets its connection data while inactive and is activated only after Play, so
        // its startup runs with the data in place.
        var gameObject = new GameObject("Remote");
        gameObject.SetActive(false);
        gameObject.AddComponent<RemoteConfigManager>().connectionData = data;
        Engine.Play();
        gameObject.SetActive(true);
        // The callback is a static event, so Dispose must remove it, or later tests would still
        // fill this instance's list.
        Drive.errorResponseCallback += errors.Add;
    }

    public void Dispose()
    {
        Drive.errorResponseCallback -= errors.Add;
        server.Stop();
        File.Delete(file);
        Assert.Empty(Engine.Exceptions);
    }

    private static int FreePort()
    {
        // Port 0 lets the OS choose a free port; the listener stops at once so the server can bind
        // the same number.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// The optional fields stay null unless given, which lets the dropped-request test leave any
    /// one of them out.
    /// </summary>
    private RemoteConfigResponse Ask(string name, string sheet, string column = null, string row = null, string json = null)
    {
        return new RemoteConfigResponse
        {
            sheet = sheet, column = column, row = row, json = json, connectionData = data,
            callback = answer => answers[name] = answer
        };
    }

    // Frames with a little real time each, until done or about five seconds have passed.
    private static void StepUntil(Func<bool> done)
    {
        // 500 rounds of 10 ms of sleep is about 5 s. Engine.Step advances only game time, so the
        // sleep gives the server thread real time. A timeout is not reported here; the assertions
        // that follow fail instead.
        for (int i = 0; i < 500 && !done(); i++)
        {
            Engine.Step(0.01f);
            Thread.Sleep(10);
        }
    }

    [Fact]
    public void ReadsCellTableAndAllTablesAndCreatesRows()
    {
        // The cell is found by column value and row key volume; the three requests are in flight
        // together.
        RemoteConfigManager.GetValue(Ask("cell", "Config", "value", "volume"));
        RemoteConfigManager.GetTable(Ask("table", "Config"));
        RemoteConfigManager.GetAllTable(Ask("all", null));
        StepUntil(() => answers.Count == 3);
        Assert.Equal("0.5", answers["cell"]);
        Assert.Equal("[{\"key\":\"volume\",\"value\":\"0.5\"}]", answers["table"]);
        Assert.Equal("{\"Config\":[{\"key\":\"volume\",\"value\":\"0.5\"}]}", answers["all"]);

        // Each write is awaited before the next, so the rows append in a known order: volume,
        // lang, a, b.
        RemoteConfigManager.Create(Ask("create", "Config", json: "{\"key\":\"lang\",\"value\":\"fr\"}"));
        StepUntil(() => answers.Count == 4);
        RemoteConfigManager.Creates(Ask("creates", "Config", json: "[{\"key\":\"a\",\"value\":\"1\"},{\"key\":\"b\",\"value\":\"2\"}]"));
        StepUntil(() => answers.Count == 5);
        RemoteConfigManager.GetTable(Ask("after", "Config"));
        StepUntil(() => answers.Count == 6);
        Assert.Equal("{\"key\":\"lang\",\"value\":\"fr\"}", answers["create"]);
        Assert.Equal("[{\"key\":\"a\",\"value\":\"1\"},{\"key\":\"b\",\"value\":\"2\"}]", answers["creates"]);
        Assert.Equal("[{\"key\":\"volume\",\"value\":\"0.5\"},{\"key\":\"lang\",\"value\":\"fr\"},"
            + "{\"key\":\"a\",\"value\":\"1\"},{\"key\":\"b\",\"value\":\"2\"}]", answers["after"]);
        Assert.Contains("\"lang\"", File.ReadAllText(file));
        // Finished requests leave the manager's static calls list.
        Assert.Empty(RemoteConfigManager.calls);

        // Empty json is reported once through Drive's error callback and never answers; the next
        // request still works.
        RemoteConfigManager.Create(Ask("empty", "Config", json: ""));
        StepUntil(() => errors.Count > 0);
        RemoteConfigManager.GetValue(Ask("again", "Config", "value", "lang"));
        StepUntil(() => answers.ContainsKey("again"));
        Assert.Single(errors);
        Assert.Equal("fr", answers["again"]);
    }

    [Fact]
    public void StoppedServiceGivesEmptyAnswers()
    {
        // With the server gone, each callback still fires, with an empty string, and the error
        // starts with "Connection error".
        server.Stop();
        RemoteConfigManager.GetValue(Ask("cell", "Config", "value", "volume"));
        RemoteConfigManager.GetTable(Ask("table", "Config"));
        StepUntil(() => answers.Count == 2);
        Assert.Equal("", answers["cell"]);
        Assert.Equal("", answers["table"]);
        Assert.StartsWith("Connection error", errors[0]);
        Assert.Empty(RemoteConfigManager.calls);
    }

    [Fact]
    public void UnansweredRequestTimesOut()
    {
        // This listener accepts TCP connections but never replies, so the request hangs until the
        // timeout.
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        try
        {
            data.webServiceUrl = $"http://127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}/";
            data.timeOutLimit = 1f;
            RemoteConfigManager.GetTable(Ask("table", "Config"));
            // No real time passes here; the two 2 s steps carry game time past the 1 s limit.
            Engine.Step(2f);
            Engine.Step(2f);
            Assert.StartsWith("Operation timed out", Assert.Single(errors));
            // A timeout gives an error but no callback, unlike the stopped-server case.
            Assert.Empty(answers);
        }
        finally
        {
            silent.Stop();
        }
    }

    [Fact]
    public void IncompleteRequestsAreDropped()
    {
        // No callback, a null column, an empty row, null or empty sheets: none of these is queued,
        // which is checked without stepping a frame.
        RemoteConfigManager.GetValue(new RemoteConfigResponse { sheet = "Config", column = "value", row = "volume" });
        RemoteConfigManager.GetValue(Ask("cell", "Config", null, "volume"));
        RemoteConfigManager.GetValue(Ask("cell", "Config", "value", ""));
        RemoteConfigManager.GetTable(Ask("table", null));
        RemoteConfigManager.Create(Ask("create", "", json: "{}"));
        RemoteConfigManager.Creates(Ask("creates", null, json: "[]"));
        Assert.Empty(RemoteConfigManager.calls);
    }
}
