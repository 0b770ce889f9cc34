using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using AgileTimeTrackingCore;
using AgileTimeTrackingCore.Properties;
using Shared;

namespace AgileTimeTrackingCore.Tests;

/// <summary>The server stand-in from stubs/server on a free loopback port, with the client pointed at it.</summary>
public sealed class ServerStandIn : IDisposable
{
    public const string AdminPassword = "admin-pass-1";
    readonly Process process;
    public string Url { get; }

    /// <summary>A free loopback port.</summary>
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public ServerStandIn(int tokenLifetimeSeconds = 3600)
    {
        int port = FreePort();
        Url = $"http://127.0.0.1:{port}";

        string dll = Environment.GetEnvironmentVariable("SERVER_STAND_IN")
            ?? Path.GetFullPath("../../../../stubs/server/bin/Release/net10.0/ServerStandIn.dll");
        var info = new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {Url}") { UseShellExecute = false };
        info.EnvironmentVariables["TOKEN_LIFETIME_SECONDS"] = tokenLifetimeSeconds.ToString();
        info.EnvironmentVariables["Logging__LogLevel__Default"] = "Warning";
        process = Process.Start(info)!;
        for (int i = 0; ; i++)
        {
            try
            {
                using var client = new TcpClient("127.0.0.1", port);
                break;
            }
            catch (SocketException) when (i < 100)
            {
                Thread.Sleep(200);
            }
        }
        Settings.Default.ServerURL = Url;
    }

    /// <summary>Sets the system up with the admin user, as the setup dialog does.</summary>
    public ServerStandIn SetUp()
    {
        var result = RestClient.InitSystemAsync(new SetupData { AdminName = "Admin", AdminPassword = AdminPassword }, Url).Result;
        Assert.Equal(RestClient.CommunicationResultEnum.OK, result.Result);
        return this;
    }

    /// <summary>Leaves the main window as a successful sign-in does.</summary>
    public static async Task SignInAsync(FormMain main, string userId, string password = AdminPassword) =>
        main.SignedIn(userId, (await RestClient.LoginAsync(userId, password)).Data!);

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
    }
}

/// <summary>One set-up server for the tests of the collection.</summary>
public sealed class ServerFixture : IDisposable
{
    // As the program does at start, before any database is opened.
    static ServerFixture() => NativeCalls.InitDatabase();

    public ServerStandIn Server { get; } = new ServerStandIn().SetUp();

    public void Dispose() => Server.Dispose();
}

[CollectionDefinition("server")]
public class ServerCollection : ICollectionFixture<ServerFixture> { }
