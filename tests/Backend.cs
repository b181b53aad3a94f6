using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

/// <summary>The backend stand-in (stubs/GameServer) run on a free loopback port, with http_proxy pointing the
/// game's addresses at it until it is disposed.</summary>
sealed class Backend : IDisposable
{
    readonly Process server;
    readonly List<string> log = new List<string>();
    readonly string proxy;

    public Backend(params string[] options)
    {
        proxy = "http://127.0.0.1:" + FreePort();
        var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        foreach (var a in new[] { Path.Combine(AppContext.BaseDirectory, "GameServer.dll"), new Uri(proxy).Port.ToString() }.Concat(options))
            info.ArgumentList.Add(a);
        server = Process.Start(info);
        server.OutputDataReceived += (s, e) => { if (e.Data != null) lock (log) log.Add(e.Data); };
        server.BeginOutputReadLine();
        WaitFor("listening on");
        Environment.SetEnvironmentVariable("http_proxy", proxy);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("http_proxy", null);
        server.Kill();
        server.WaitForExit();
    }

    public static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    string Line(string text) { lock (log) return log.FirstOrDefault(l => l.Contains(text)); }

    /// <summary>The line of the backend's log holding text, once it has come (the log runs a little behind the replies).</summary>
    public string WaitFor(string text)
    {
        Assert.True(SpinWait.SpinUntil(() => Line(text) != null, 20000), "backend never said: " + text);
        return Line(text);
    }

    /// <summary>A request of another client, straight to the backend.</summary>
    public void Post(string script, params string[] fields)
    {
        var form = new FormUrlEncodedContent(Enumerable.Range(0, fields.Length / 2).Select(i => new KeyValuePair<string, string>(fields[2 * i], fields[2 * i + 1])));
        using var client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(proxy) });
        client.PostAsync("http://games.example/" + script, form).Result.EnsureSuccessStatusCode();
    }
}
