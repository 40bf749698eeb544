/*
 * Starts the application: turns on visual styles, makes controls draw text with GDI by default,
 * then runs MainForm until it closes.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

[assembly: AssemblyVersion("1.0.0.0")]

namespace LEDShowCX
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
