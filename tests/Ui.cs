using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

// Controls are made on one thread at a time, and the tests share Belrovel.spa beside selterio.dll.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class Ui
    {
        public static readonly string SpaPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Belrovel.spa");

        public static void RemoveSpa()
        {
            if (Directory.Exists(SpaPath))
                Directory.Delete(SpaPath);
            File.Delete(SpaPath);
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Runs action and closes each message box it opens, returning how many there were.
        /// </summary>
        public static int ClosingMessageBoxes(Action action)
        {
            int closed = 0;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                    if (f.GetType().Name.Contains("MessageBox"))
                    {
                        f.Close();
                        closed++;
                        break;
                    }
            };
            timer.Start();
            action();
            Application.DoEvents();
            timer.Stop();
            return closed;
        }
    }
}
