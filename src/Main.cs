using Shared;

namespace AgileTimeTrackingCore;

/// <summary>The signed-in user and the program's clock.</summary>
public static class Main
{
    public static User AppUser { get; set; } = new();

    public static class AppTime
    {
        public static DateTime Now => DateTime.Now;
    }
}

/// <summary>Shows the wait cursor over a control until disposed.</summary>
public sealed class CursorWait : IDisposable
{
    readonly Control control;
    readonly Cursor previous;

    public CursorWait(Control control)
    {
        this.control = control;
        previous = control.Cursor;
        control.Cursor = Cursors.WaitCursor;
    }

    public void Dispose() => control.Cursor = previous;
}

/// <summary>A fixed-size dialog in the program's look.</summary>
public class FixedDialog : Form
{
    public FixedDialog(string text, Size clientSize)
    {
        Text = text;
        Font = new Font("Tahoma", 10.2F);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterScreen;
        ClientSize = clientSize;
    }
}

internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }
}

/// <summary>Puts a shortcut to the program on the user's desktop.</summary>
internal static class ShortcutHelper
{
    /// <summary>Makes the shortcut when there is none; a failure is ignored.</summary>
    public static void SafeCreateDesktopShortcutIfMissing()
    {
        try
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string shortcut = Path.Combine(desktop, "AgileTimeTracking.desktop");
            if (desktop == "" || File.Exists(shortcut)) return;

            Directory.CreateDirectory(desktop);
            File.WriteAllText(shortcut,
                "[Desktop Entry]\nType=Application\nName=Agile Worklog\n" +
                $"Exec=mono \"{System.Reflection.Assembly.GetEntryAssembly()!.Location}\"\n");
        }
        catch
        {
        }
    }
}
