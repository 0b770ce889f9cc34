/*
 * Starts the Windows Forms app by preparing the database and a desktop shortcut, setting up file
 * logging, and then running the splash form until the app exits.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace AgileTimeTrackingCore
{
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs the UI thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            NativeCalls.InitDatabase();
            ShortcutHelper.SafeCreateDesktopShortcutIfMissing();

            string logPath = SharedCode.GetUserAppPath("logs");
            // Log files roll daily, with up to 30 kept and each capped at 1 GB.
            Serilog.Log.Logger = new Serilog.LoggerConfiguration()
            .WriteTo.File(
                Path.Combine(logPath, "logs.txt"),
                rollingInterval: Serilog.RollingInterval.Day,
                retainedFileCountLimit: 30,
                fileSizeLimitBytes: 1_073_741_824, // 1 GB
                outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}"
            )
            .CreateLogger();

            Serilog.Log.Information("Started on " + DateTimeOffset.Now);

            ApplicationConfiguration.Initialize();

            Application.Run(new FormSplash());
        }
    }
}
