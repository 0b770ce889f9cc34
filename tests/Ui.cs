using System.Runtime.ExceptionServices;

namespace AgileTimeTrackingCore.Tests;

/// <summary>
/// Runs test code on one thread with a Windows Forms message loop, as the program runs. Every form
/// that opens meanwhile (dialogs and message boxes included) is handed once to onForm, which may
/// fill it in and close it; a message box it leaves open is answered with OK or Yes.
/// </summary>
public static class Ui
{
    public static List<string> Messages { get; } = [];

    static SynchronizationContext? context;
    static Action<Form>? handler;
    static readonly HashSet<Form> seen = [];

    public static void Run(Func<Task> body, Action<Form>? onForm = null)
    {
        Start();
        handler = onForm;
        var done = new TaskCompletionSource<bool>();
        context!.Post(async _ =>
        {
            try
            {
                await body();
                done.SetResult(true);
            }
            catch (Exception ex)
            {
                done.SetException(ex);
            }
        }, null);
        if (!done.Task.Wait(TimeSpan.FromMinutes(2))) throw new TimeoutException("The window code did not finish.");
        if (done.Task.Exception != null) ExceptionDispatchInfo.Capture(done.Task.Exception.InnerException!).Throw();
    }

    static void Start()
    {
        if (context != null) return;
        using var ready = new ManualResetEventSlim();
        var thread = new Thread(() =>
        {
            context = new WindowsFormsSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(context);
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (_, _) => HandleNewForms();
            timer.Start();
            ready.Set();
            Application.Run();
        }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        ready.Wait();
    }

    static void HandleNewForms()
    {
        foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && seen.Add(f)).ToList())
        {
            if (form.GetType().Name != "MessageBoxForm")
            {
                handler?.Invoke(form);
                continue;
            }
            Messages.Add(MessageText(form));
            handler?.Invoke(form);
            if (form.Visible)
                form.Controls.OfType<Button>().OrderBy(b => b.Text.Replace("&", "") is "OK" or "Yes" ? 0 : 1).First().PerformClick();
        }
    }

    /// <summary>Waits, letting the window code run, until the condition holds; fails after 20 seconds.</summary>
    public static async Task Until(Func<bool> condition, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
    {
        for (var start = DateTime.Now; !condition(); await Task.Delay(50))
            if (DateTime.Now - start > TimeSpan.FromSeconds(20)) throw new TimeoutException($"The window did not get there (line {line}).");
    }

    /// <summary>Mono's message box keeps its text in a field of its own.</summary>
    static string MessageText(Form box) =>
        box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(box) as string ?? box.Text;
}
