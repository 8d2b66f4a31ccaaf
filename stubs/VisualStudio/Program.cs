// The start: a short program that does Visual Studio's part for the ActiveMIL add-in and its wizard, and no more.
// devenv.exe [exec COMMAND | open FILE.sln | additem FILE | wizard FILE.vsz new|project|item NAME DIR] ...
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using EnvDTE;
using Extensibility;

namespace VisualStudio
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                DTE ide = new DTE();
                ActiveMILAddIns.Connect connect = Connect(ide);
                PrintIde(ide);
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "exec":
                            Console.WriteLine(Exec(connect, args[++i]));
                            continue;
                        case "open":
                            ide.Solution.Open(args[++i]);
                            break;
                        case "additem":
                            ide.Solution.SolutionItems.AddFromFile(Path.GetFullPath(args[++i]));
                            break;
                        case "wizard":
                            Console.WriteLine("Wizard result: " + RunWizard(ide, args[i + 1], args[i + 2], args[i + 3], Path.GetFullPath(args[i + 4])));
                            Console.WriteLine("Active window: " + (ide.ActiveWindow == null ? "none" : ide.ActiveWindow.Caption));
                            i += 4;
                            break;
                        default:
                            throw new ArgumentException("Unknown step: " + args[i]);
                    }
                    PrintSolution(ide);
                }
                Array custom = new object[0];
                connect.OnBeginShutdown(ref custom);
                connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                return 1;
            }
        }

        /// <summary>Loads the add-in as Visual Studio does at start-up.</summary>
        public static ActiveMILAddIns.Connect Connect(DTE ide)
        {
            ActiveMILAddIns.Connect connect = new ActiveMILAddIns.Connect();
            AddIn addIn = new AddIn { ProgID = typeof(ActiveMILAddIns.Connect).GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().First().Value };
            Array custom = new object[0];
            connect.OnConnection(Automation.Wrap(ide), ext_ConnectMode.ext_cm_Startup, Automation.Wrap(addIn), ref custom);
            connect.OnStartupComplete(ref custom);
            return connect;
        }

        /// <summary>Runs a command as Visual Studio does: QueryStatus, then Exec when enabled.</summary>
        public static string Exec(IDTCommandTarget target, string name)
        {
            vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
            object text = null;
            target.QueryStatus(name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
            if ((status & vsCommandStatus.vsCommandStatusEnabled) == 0)
                return name + ": not available";
            object variantIn = null, variantOut = null;
            bool handled = false;
            target.Exec(name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref variantIn, ref variantOut, ref handled);
            return name + ": " + (handled ? "handled" : "not handled");
        }

        /// <summary>Runs the wizard that a .vsz file names, as Visual Studio does for a new project, a project or an item.</summary>
        public static wizardResult RunWizard(DTE ide, string vsz, string kind, string name, string dir)
        {
            string[] lines = File.ReadAllLines(vsz);
            string progId = lines.First(l => l.StartsWith("Wizard=")).Substring(7);
            object[] customParams = lines.Where(l => l.StartsWith("Param=")).Select(l => (object)l.Substring(6).Trim('"')).ToArray();
            // Visual Studio finds the wizard through the ProgID's COM registration. Here the class
            // is found only by its ProgId attribute in the two add-in assemblies, and any other
            // ProgID throws.
            Type type = new[] { typeof(ActiveMILAddIns.Connect).Assembly, typeof(ActiveMILWizardEngine.AMILWizardEngine).Assembly }
                .SelectMany(a => a.GetTypes())
                .First(t => t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(p => p.Value == progId));
            // Visual Studio passes its own installation folder. This passes the folder this
            // program runs from.
            string installDir = AppDomain.CurrentDomain.BaseDirectory;
            object[] contextParams;
            if (kind == "new")
                contextParams = new object[] { EnvDTE.Constants.vsWizardNewProject, name, dir, installDir, true, name, false };
            else
            {
                string guid = kind == "project" ? EnvDTE.Constants.vsWizardAddSubProject : kind == "item" ? EnvDTE.Constants.vsWizardAddItem : kind;
                Project first = ide.Solution.Projects.List.First();
                contextParams = new object[] { guid, first.Name, Automation.Wrap(first.ProjectItems), dir, name, installDir, false };
            }
            wizardResult result = wizardResult.wizardResultSuccess;
            ((IDTWizard)Activator.CreateInstance(type)).Execute(Automation.Wrap(ide), IntPtr.Zero, ref contextParams, ref customParams, ref result);
            return result;
        }

        private static void PrintIde(DTE ide)
        {
            foreach (CommandBar bar in ide.CommandBars.List)
                Console.WriteLine("Command bar: " + bar.Name + " [" + string.Join(", ", bar.Controls) + "]");
            foreach (ToolBoxTab tab in ((ToolBox)ide.Windows.Item(Constants.vsWindowKindToolbox).Object).ToolBoxTabs.List)
                Console.WriteLine("Toolbox tab: " + tab.Name + " (" + tab.ToolBoxItems.Count + ")" + string.Concat(tab.ToolBoxItems.List.Select(item => "\n  " + item.Name + " " + item.Data)));
            Console.WriteLine("Win32 include directories: " + ide.Platforms.Item("Win32").IncludeDirectories);
            Console.WriteLine("Win32 library directories: " + ide.Platforms.Item("Win32").LibraryDirectories);
        }

        private static void PrintSolution(DTE ide)
        {
            Console.WriteLine("Solution: " + ide.Solution.FileName);
            foreach (Project project in ide.Solution.Projects.List)
            {
                Console.WriteLine("Project: " + project.Name + " " + project.FileName);
                foreach (Reference reference in project.Object.References.List)
                    Console.WriteLine("  Reference: " + reference.Identity + " " + reference.Version);
                foreach (ProjectItem item in project.ProjectItems.List)
                    Console.WriteLine("  Item: " + item.FileName);
            }
        }
    }
}
