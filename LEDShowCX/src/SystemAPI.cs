/*
 * Declares the Win32 functions the program calls through P/Invoke. kernel32 supplies the INI-file
 * reads and writes, user32 supplies window messages, showing windows and getting a window's device
 * context, and gdi32 queries that context's capabilities.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LEDShowCX
{
    /// <summary>
    /// Win32 entry points the program calls.
    /// </summary>
    public static class SystemAPI
    {
        [DllImport("kernel32")]
        public static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// The context is passed around as an int, so the value GetDC returns goes unchanged to
        /// GetDeviceCaps and then to ReleaseDC, which must follow each GetDC.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetDC(IntPtr hWnd);

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(int hdc, int nIndex);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, int hDC);
    }
}
