using System.Diagnostics;
using AgileTimeTrackingCore.Properties;

namespace AgileTimeTrackingCore.Tests;

[Collection("server")]
public class StartTests
{
    static readonly string Home = Environment.GetEnvironmentVariable("HOME")!;

    static string RunXdotool(string arguments)
    {
        var info = new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true };
        using var process = Process.Start(info)!;
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    /// <summary>The program makes its shortcut and log, shows the splash, then the main window asks for the sign-in.</summary>
    [Fact]
    public void ProgramStartsWithSplashThenAsksForSignIn()
    {
        string exe = typeof(FormMain).Assembly.Location;
        var started = DateTime.Now;
        using var program = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\"") { UseShellExecute = false })!;
        try
        {
            string signIn = "";
            while (signIn == "" && DateTime.Now - started < TimeSpan.FromSeconds(40))
            {
                Thread.Sleep(250);
                signIn = RunXdotool("search --onlyvisible --name \"^Sign-in$\"").Trim();
            }
            Assert.NotEqual("", signIn);
            // The splash stays for its 3 seconds before the main window opens the sign-in.
            Assert.True(DateTime.Now - started > TimeSpan.FromSeconds(3));
            Assert.True(File.Exists(Path.Combine(Home, "Desktop", "AgileTimeTracking.desktop")));
            string logs = SharedCode.GetUserAppPath("logs");
            Assert.Contains(Directory.GetFiles(logs), file => File.ReadAllText(file).Contains("Started on"));

            // Cancel on the sign-in ends the program.
            RunXdotool($"windowfocus --sync {signIn.Split('\n')[0]} key Escape");
            Assert.True(program.WaitForExit(20000));
        }
        finally
        {
            if (!program.HasExited) program.Kill();
        }
    }
}
