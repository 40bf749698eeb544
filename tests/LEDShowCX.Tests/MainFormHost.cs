using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

        /// <summary>
        /// Config.ini and the tree's first screen and program as the start left them.
        /// </summary>
        internal static string StartConfig, StartScreen, StartProgram;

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
                    StartConfig = File.ReadAllText(Path.Combine(StartPath, "Config.ini"));
                    TreeView tree = Field<TreeView>("treeView1");
                    StartScreen = tree.Nodes[0].Text;
                    StartProgram = tree.Nodes[0].Nodes[0].Text;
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

        private static IEnumerable<Control> All(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control grandchild in All(child))
                    yield return grandchild;
            }
        }

        /// <summary>
        /// Answers the next file dialog the program opens with a file name, as a user types it and
        /// presses Open or Save; a dialog still open after a few seconds is closed.
        /// </summary>
        internal static Timer AnswerFileDialog(string file, string title = "Open")
        {
            int ticks = 0;
            var timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Text == title).ToList())
                {
                    ComboBox name = All(dialog).OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                    Button open = All(dialog).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save");
                    timer.Stop();
                    if (++ticks > 25 || name == null || open == null)
                    {
                        dialog.Close();
                        return;
                    }
                    name.Text = file;
                    open.PerformClick();
                    return;
                }
                if (++ticks > 25)
                    timer.Stop();
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Presses OK on each message box with this title until stopped.
        /// </summary>
        internal static Timer AnswerMessageBox(string title)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Text == title).ToList())
                    box.DialogResult = DialogResult.OK;
            };
            timer.Start();
            return timer;
        }

        internal static T Field<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
        }
    }
}
