namespace AgileTimeTrackingCore.Properties;

/// <summary>The program's strings and images, read from Resources.resx.</summary>
internal static class Resources
{
    static readonly System.Resources.ResourceManager resourceManager =
        new("AgileTimeTrackingCore.Properties.Resources", typeof(Resources).Assembly);

    static Bitmap Image(string name) => (Bitmap)resourceManager.GetObject(name)!;

    internal static Bitmap splash => Image(nameof(splash));
    internal static Bitmap refresh => Image(nameof(refresh));
    internal static Bitmap add => Image(nameof(add));
    internal static Bitmap edit => Image(nameof(edit));
    internal static Bitmap delete => Image(nameof(delete));
    internal static Bitmap learn => Image(nameof(learn));
    internal static Bitmap print => Image(nameof(print));
    internal static Bitmap acc => Image(nameof(acc));
    internal static Bitmap rej => Image(nameof(rej));

    internal static string AreYouSure => resourceManager.GetString(nameof(AreYouSure))!;
    internal static string OperationCompleted => resourceManager.GetString(nameof(OperationCompleted))!;
    internal static string ApprovedBySystem => resourceManager.GetString(nameof(ApprovedBySystem))!;
    internal static string LeaveReport => resourceManager.GetString(nameof(LeaveReport))!;
}
