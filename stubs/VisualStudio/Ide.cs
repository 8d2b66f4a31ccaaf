// Stand-in for the Visual Studio IDE: plain classes holding the IDE's state (command bars, commands, toolbox,
// VC++ directories, events), with only the members that the ActiveMIL add-in, its wizard and the start program call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VisualStudio
{
    public class Named
    {
        public string Name { get; set; }
    }

    /// <summary>A collection: enumerated as a copy, Item by name or from 1.</summary>
    public class Items<T> where T : Named
    {
        public List<T> List = new List<T>();

        public int Count { get { return List.Count; } }

        public IEnumerator GetEnumerator()
        {
            return Automation.Enumerate(List);
        }

        public T Item(object index)
        {
            return index is int ? List[(int)index - 1] : List.First(x => x.Name == (string)index);
        }
    }

    public class DTE
    {
        public DTE()
        {
            Commands = new Commands(this);
            Solution = new Solution(this);
            Windows.List.Add(new Window(this) { Name = EnvDTE.Constants.vsWindowKindToolbox, Object = new ToolBox() });
            Platforms.List.Add(new VCPlatform { Name = "Win32" });
            VCDirectories.List.Add(new Property { Name = "Platforms", Object = Platforms });
        }

        public CommandBars CommandBars { get; } = new CommandBars();
        public Commands Commands { get; }
        public Events Events { get; } = new Events();
        public Items<Window> Windows { get; } = new Items<Window>();
        public Solution Solution { get; }
        public bool SuppressUI { get; set; }
        public Window ActiveWindow { get; set; }
        public Items<VCPlatform> Platforms { get; } = new Items<VCPlatform>();
        public Items<Property> VCDirectories { get; } = new Items<Property>();

        public Items<Property> get_Properties(string category, string page)
        {
            return category == "Projects" && page == "VCDirectories" ? VCDirectories : null;
        }
    }

    public class AddIn
    {
        public string ProgID { get; set; }
    }

    public class CommandBars : Microsoft.Office.Core._CommandBars
    {
        public List<CommandBar> List = new List<CommandBar>();

        public IEnumerator GetEnumerator()
        {
            return List.ToList().GetEnumerator();
        }
    }

    public class CommandBar : Microsoft.Office.Core.CommandBar
    {
        public string Name { get; set; }
        public List<string> Controls = new List<string>();
    }

    public class Commands : Items<Command>
    {
        private readonly DTE ide;

        public Commands(DTE ide)
        {
            this.ide = ide;
        }

        /// <summary>
        /// Keeps only the full name, the ProgID plus the command name. The button text, tooltip,
        /// bitmap, context GUIDs and disabled flags are ignored, unlike Visual Studio, which uses
        /// them for the command's button.
        /// </summary>
        public Command AddNamedCommand(AddIn addIn, string name, string buttonText, string tooltip, bool msoButton, int bitmap, ref object[] contextUIGUIDs, int disabledFlags)
        {
            Command command = new Command { Name = addIn.ProgID + "." + name, Commands = this };
            List.Add(command);
            return command;
        }

        /// <summary>
        /// The type, parent and position are ignored, and the bar is only recorded by name in the
        /// IDE's CommandBars.
        /// </summary>
        public object AddCommandBar(string name, EnvDTE.vsCommandBarType type, object parent, int position)
        {
            CommandBar bar = new CommandBar { Name = name };
            ide.CommandBars.List.Add(bar);
            return bar;
        }

        public void RemoveCommandBar(object commandBar)
        {
            ide.CommandBars.List.Remove((CommandBar)commandBar);
        }
    }

    public class Command : Named
    {
        public Commands Commands;

        public void Delete()
        {
            Commands.List.Remove(this);
        }

        /// <summary>
        /// Records the command's name on the bar and returns null, where Visual Studio returns the
        /// new control. The position is ignored.
        /// </summary>
        public object AddControl(object owner, int position)
        {
            ((CommandBar)owner).Controls.Add(Name);
            return null;
        }
    }

    public class Property : Named
    {
        public object Object { get; set; }
        public object Value { get; set; }
    }

    public class VCPlatform : Named
    {
        public string IncludeDirectories { get; set; } = "";
        public string LibraryDirectories { get; set; } = "";
    }

    public class Window : Named
    {
        private readonly DTE ide;

        public Window(DTE ide)
        {
            this.ide = ide;
        }

        public object Object { get; set; }
        public string Caption { get { return Name; } }

        public void Activate()
        {
            ide.ActiveWindow = this;
        }
    }

    public class ToolBox
    {
        public ToolBoxTabs ToolBoxTabs { get; } = new ToolBoxTabs();
    }

    public class ToolBoxTabs : Items<ToolBoxTab>
    {
        public ToolBoxTab Add(string name)
        {
            ToolBoxTab tab = new ToolBoxTab { Name = name };
            List.Add(tab);
            return tab;
        }
    }

    public class ToolBoxTab : Named
    {
        public ToolBoxItems ToolBoxItems { get; } = new ToolBoxItems();
    }

    public class ToolBoxItems : Items<ToolBoxItem>
    {
        /// <summary>
        /// The format is ignored, and the data is stored as given rather than read in that format.
        /// </summary>
        public ToolBoxItem Add(string name, object data, EnvDTE.vsToolBoxItemFormat format)
        {
            ToolBoxItem item = new ToolBoxItem { Name = name, Data = data, Items = this };
            List.Add(item);
            return item;
        }
    }

    public class ToolBoxItem : Named
    {
        public object Data;
        public ToolBoxItems Items;

        public void Delete()
        {
            Items.List.Remove(this);
        }
    }

    public class Events
    {
        public SolutionEvents SolutionEvents { get; } = new SolutionEvents();
        public ProjectItemsEvents SolutionItemsEvents { get; } = new ProjectItemsEvents();
    }

    public class SolutionEvents
    {
        public event EnvDTE._dispSolutionEvents_OpenedEventHandler Opened;
        public event EnvDTE._dispSolutionEvents_ProjectAddedEventHandler ProjectAdded;

        public void RaiseOpened()
        {
            if (Opened != null) Opened();
        }

        public void RaiseProjectAdded(Project project)
        {
            if (ProjectAdded != null) ProjectAdded((EnvDTE.Project)Automation.Wrap(project));
        }
    }

    public class ProjectItemsEvents
    {
        public event EnvDTE._dispProjectItemsEvents_ItemAddedEventHandler ItemAdded;

        public void RaiseItemAdded(ProjectItem item)
        {
            if (ItemAdded != null) ItemAdded((EnvDTE.ProjectItem)Automation.Wrap(item));
        }
    }
}
