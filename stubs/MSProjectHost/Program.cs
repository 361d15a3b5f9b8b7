// Stand-in for Microsoft Project as the program that loads the add-in, doing its part and no
// more: it opens the Microsoft Project XML file named on its command line as the active project
// (none when no file is named), creates RenviLio.AddinModule, connects it to the application and
// shows a window, titled with the project's name, that holds the add-in's command bar.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using MSP = Interop.MSProject;

namespace MSProjectHost
{
    public static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(Start(args.Length > 0 ? args[0] : null));
        }

        public static Form Start(string projectFile)
        {
            MSP.Application app = new MSP.Application();
            Form window = new Form { Text = "Microsoft Project", Size = new Size(500, 300) };
            if (projectFile != null)
            {
                app.ActiveProject = Open(projectFile);
                window.Text = app.ActiveProject.Name;
            }
            new RenviLio.AddinModule().Connect(app, window);
            return window;
        }

        /// <summary>Reads each Task's Name, PercentComplete, Critical and Milestone.</summary>
        static MSP.Project Open(string projectFile)
        {
            MSP.Project project = new MSP.Project { Name = Path.GetFileName(projectFile) };
            XmlDocument doc = new XmlDocument();
            doc.Load(projectFile);
            foreach (XmlElement task in doc.GetElementsByTagName("Task"))
                project.Tasks.Add(new MSP.Task
                {
                    Name = task["Name"].InnerText,
                    PercentComplete = int.Parse(task["PercentComplete"].InnerText),
                    Critical = task["Critical"].InnerText == "1",
                    Milestone = task["Milestone"].InnerText == "1",
                });
            return project;
        }
    }
}
