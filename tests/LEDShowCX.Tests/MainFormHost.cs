using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace LEDShowCX.Tests
{
    /// <summary>
    /// The main window, started once per test run (MainForm keeps its paths in static fields) from the
    /// test folder, which holds the program's language files, with no Config.ini and no project.
    /// </summary>
    internal static class MainFormHost
    {
        private static MainForm _form;

        internal static string StartPath { get { return Application.StartupPath; } }

        internal static MainForm Form
        {
            get
            {
                if (_form == null)
                {
                    File.Delete(Path.Combine(StartPath, "Config.ini"));
                    if (Directory.Exists(Path.Combine(StartPath, "Project")))
                        Directory.Delete(Path.Combine(StartPath, "Project"), true);
                    Directory.CreateDirectory(Path.Combine(StartPath, "Project"));
                    _form = new MainForm();
                    _form.Show();
                    Application.DoEvents();
                }
                return _form;
            }
        }

        internal static object Call(string method, params object[] args)
        {
            MethodInfo m = typeof(MainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            try
            {
                return m.Invoke(Form, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        internal static T Field<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
        }
    }
}
