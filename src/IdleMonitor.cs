/*
 * Measures time since the last keyboard or mouse input using the Windows GetLastInputInfo call, as
 * an idle duration or a local timestamp.
 */
using System.Runtime.InteropServices;

namespace AgileTimeTrackingCore
{
    internal class IdleMonitor
    {
        public static TimeSpan GetInputIdleTime()
        {
            // The API requires cbSize to hold the struct size before the call.
            NativeMethods.LastInputInfo lastInput = new()
            {
                cbSize = (uint)Marshal.SizeOf<NativeMethods.LastInputInfo>()
            };

            if (NativeMethods.GetLastInputInfo(ref lastInput))
            {
                // Both values are 32-bit millisecond tick counts, and unchecked unsigned
                // subtraction stays correct across wraparound. For example, 5 minus 4294967290
                // gives 11.
                return TimeSpan.FromMilliseconds(unchecked((uint)Environment.TickCount - lastInput.dwTime));
            }
            else
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
        }

        public static DateTimeOffset GetLastInputTime()
        {
            var timeIdle = GetInputIdleTime();

            return DateTimeOffset.Now.Subtract(timeIdle);
        }

        private static class NativeMethods
        {
            [StructLayout(LayoutKind.Sequential)]
            public struct LastInputInfo
            {
                public uint cbSize;

                public uint dwTime;
            }

            [DllImport("user32.dll", SetLastError = true)]
            public static extern bool GetLastInputInfo(ref LastInputInfo plii);
        }
    }
}
