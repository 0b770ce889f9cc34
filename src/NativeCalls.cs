/*
 * Declares entry points into the ClientNativeCalls native library. Every result comes back as a
 * raw nint, which callers must interpret and marshal themselves.
 */
using System.Runtime.InteropServices;


namespace AgileTimeTrackingCore
{
  public class NativeCalls
  {
    [DllImport("ClientNativeCalls.dll")]
    public static extern void InitDatabase();

    [DllImport("ClientNativeCalls.dll")]
    public static extern nint GetName();

    [DllImport("ClientNativeCalls.dll")]
    public static extern nint GetDbName(nint userId);

    [DllImport("ClientNativeCalls.dll")]
    public static extern nint GetDbPassword(nint userId);

    [DllImport("ClientNativeCalls.dll")]
    public static extern nint GetPayload(nint payload);
  }
}
