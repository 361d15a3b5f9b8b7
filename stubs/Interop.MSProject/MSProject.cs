// Stand-in for Microsoft Project's object model (Interop.MSProject), which no registry serves.
// It holds only the members this add-in calls: the active project with its tasks, the project's
// task filters as named rules over the task fields, and the apply-filter / select-all /
// selection calls through which the scorecard counts the tasks a filter shows.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Interop.MSProject
{
    /// <summary>A list of names, such as a project's TaskFilterList.</summary>
    public class List : IEnumerable
    {
        readonly string[] items;

        public List(IEnumerable<string> items)
        {
            this.items = new List<string>(items).ToArray();
        }

        public int Count
        {
            get { return items.Length; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class Task
    {
        public string Name;
        public int PercentComplete;
        public bool Critical;
        public bool Milestone;
    }

    public class Tasks : List<Task>
    {
    }

    public class Project
    {
        /// <summary>The task filters every project has, each a rule over the task fields.</summary>
        internal static readonly Dictionary<string, Predicate<Task>> Filters = new Dictionary<string, Predicate<Task>>
        {
            { "All Tasks", t => true },
            { "Incomplete Tasks", t => t.PercentComplete < 100 },
            { "Completed Tasks", t => t.PercentComplete == 100 },
            { "Critical", t => t.Critical },
            { "Milestones", t => t.Milestone },
        };

        public string Name;
        public Tasks Tasks = new Tasks();
        /// <summary>The filter applied to the project's view.</summary>
        internal Predicate<Task> filter = Filters["All Tasks"];

        public List TaskFilterList
        {
            get { return new List(Filters.Keys); }
        }
    }

    public class Selection
    {
        public Tasks Tasks = new Tasks();
    }

    public interface _MSProject
    {
        Project ActiveProject { get; }
        Selection ActiveSelection { get; }
        bool FilterApply(string Name);
        bool SelectAll();
    }

    /// <summary>The host application, one active project at a time.</summary>
    public class Application : _MSProject
    {
        Selection selection = new Selection();

        public Project ActiveProject { get; set; }

        public Selection ActiveSelection
        {
            get { return selection; }
        }

        /// <summary>Shows only the active project's tasks that the named filter lets through.</summary>
        public bool FilterApply(string Name)
        {
            ActiveProject.filter = Project.Filters[Name];
            selection = new Selection();
            return true;
        }

        /// <summary>Selects every task the active project's view shows.</summary>
        public bool SelectAll()
        {
            selection = new Selection();
            selection.Tasks.AddRange(ActiveProject.Tasks.FindAll(ActiveProject.filter));
            return true;
        }
    }
}
