// Stand-in for Visual Studio's solutions and projects: plain classes with only the members that the ActiveMIL
// add-in, its wizard and the start program call. Solutions and projects are saved in the stand-in's own text format:
// a solution has a line "project PATH" for each project (PATH relative to the solution's folder or absolute),
// a project a line "reference {LIBID}\major.minor\lcid\wrapper" for each ActiveX reference, "item PATH" for each
// file and "property NAME=VALUE" for each property set.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VisualStudio
{
    public class Solution
    {
        public Solution(DTE ide)
        {
            DTE = ide;
            SolutionItems = new ProjectItems(ide, null);
        }

        public DTE DTE { get; }
        public Items<Project> Projects { get; } = new Items<Project>();
        public ProjectItems SolutionItems { get; }
        public string FileName { get; private set; } = "";

        public static string Local(string path)
        {
            return path.Replace('\\', '/');
        }

        /// <summary>
        /// Ignores the destination and name and creates no file. It only empties the project list
        /// and the file name.
        /// </summary>
        public void Create(string destination, string name)
        {
            Projects.List.Clear();
            FileName = "";
        }

        public void Open(string file)
        {
            Create(null, null);
            FileName = Path.GetFullPath(Local(file));
            foreach (string line in File.ReadAllLines(FileName).Where(l => l.StartsWith("project ")))
                Projects.List.Add(new Project(DTE, Path.Combine(Path.GetDirectoryName(FileName), Local(line.Substring(8)))));
            DTE.Events.SolutionEvents.RaiseOpened();
        }

        public void SaveAs(string file)
        {
            FileName = Local(file);
            foreach (Project project in Projects.List)
                project.Save();
            File.WriteAllLines(FileName, Projects.List.Select(p => "project " + p.FileName));
        }

        public Project AddFromTemplate(string fileName, string destination, string projectName, bool exclusive)
        {
            string file = Path.Combine(Local(destination), projectName);
            File.Copy(Local(fileName), file, true);
            Project project = new Project(DTE, file);
            Projects.List.Add(project);
            DTE.Events.SolutionEvents.RaiseProjectAdded(project);
            return project;
        }
    }

    public class Project : Named
    {
        public Project(DTE ide, string file)
        {
            FileName = file;
            Name = Path.GetFileNameWithoutExtension(file);
            ProjectItems = new ProjectItems(ide, this);
            Object = new VSProject { Project = this, References = new References() };
            foreach (string line in File.ReadAllLines(file))
            {
                string[] entry = line.Split(new[] { ' ' }, 2);
                if (entry[0] == "reference")
                {
                    string[] identity = entry[1].Split('\\');
                    string[] version = identity[1].Split('.');
                    Object.References.AddActiveX(identity[0], int.Parse(version[0]), int.Parse(version[1]), int.Parse(identity[2]), identity[3]);
                }
                else if (entry[0] == "item")
                    ProjectItems.List.Add(new ProjectItem(ide, this, entry[1]));
                else if (entry[0] == "property")
                {
                    string[] property = entry[1].Split(new[] { '=' }, 2);
                    Properties.List.Add(new Property { Name = property[0], Value = property[1] });
                }
            }
            if (!Properties.List.Any(p => p.Name == "StartupObject"))
                Properties.List.Add(new Property { Name = "StartupObject", Value = "" });
        }

        public string FileName { get; private set; }
        public VSProject Object { get; }
        public ProjectItems ProjectItems { get; }
        public Items<Property> Properties { get; } = new Items<Property>();

        public string Kind
        {
            get
            {
                switch (Path.GetExtension(FileName))
                {
                    case ".csproj": return VSLangProj.PrjKind.prjKindCSharpProject;
                    case ".vbproj": return VSLangProj.PrjKind.prjKindVBProject;
                    default: return "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
                }
            }
        }

        public void SaveAs(string file)
        {
            FileName = Solution.Local(file);
            Save();
        }

        public void Save()
        {
            File.WriteAllLines(FileName, Object.References.List.Select(r => "reference " + r.Identity)
                .Concat(ProjectItems.List.Select(i => "item " + i.FileName))
                .Concat(Properties.List.Where(p => (string)p.Value != "").Select(p => "property " + p.Name + "=" + p.Value)));
        }
    }

    public class VSProject
    {
        public Project Project { get; set; }
        public References References { get; set; }

        /// <summary>
        /// Does nothing in this stub, while Visual Studio refreshes the project.
        /// </summary>
        public void Refresh()
        {
        }
    }

    /// <summary>The ActiveX references of a project; adding one that is already there gives that one.</summary>
    public class References : Items<Reference>
    {
        public Reference AddActiveX(string libid, int major, int minor, int lcid, string wrapper)
        {
            Reference reference = new Reference { References = this, Name = libid, MajorVersion = major, MinorVersion = minor, Lcid = lcid, Wrapper = wrapper == "" ? "tlbimp" : wrapper };
            Reference existing = List.FirstOrDefault(r => r.Identity == reference.Identity);
            if (existing != null)
                return existing;
            List.Add(reference);
            return reference;
        }
    }

    public class Reference : Named
    {
        public References References;
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
        public int Lcid;
        public string Wrapper;

        /// <summary>
        /// Always ActiveX, since that is the only kind of reference this stub holds.
        /// </summary>
        public VSLangProj.prjReferenceType Type { get { return VSLangProj.prjReferenceType.prjReferenceTypeActiveX; } }
        public string Identity { get { return Name + "\\" + MajorVersion + "." + MinorVersion + "\\" + Lcid + "\\" + Wrapper; } }
        public string Version { get { return MajorVersion + "." + MinorVersion + ".0.0"; } }

        public void Remove()
        {
            References.List.Remove(this);
        }
    }

    public class ProjectItems : Items<ProjectItem>
    {
        private readonly DTE ide;

        public ProjectItems(DTE ide, Project containingProject)
        {
            this.ide = ide;
            ContainingProject = containingProject;
        }

        public Project ContainingProject { get; }

        /// <summary>Adds a file; added to the solution's Solution Items, it raises SolutionItemsEvents.ItemAdded.</summary>
        public ProjectItem AddFromFile(string fileName)
        {
            ProjectItem item = new ProjectItem(ide, ContainingProject, Solution.Local(fileName));
            List.Add(item);
            if (ContainingProject == null)
                ide.Events.SolutionItemsEvents.RaiseItemAdded(item);
            return item;
        }
    }

    public class ProjectItem : Named
    {
        private readonly DTE ide;

        public ProjectItem(DTE ide, Project containingProject, string fileName)
        {
            this.ide = ide;
            ContainingProject = containingProject;
            FileName = fileName;
            Name = Path.GetFileName(fileName);
        }

        public Project ContainingProject { get; }
        public string FileName { get; }

        /// <summary>
        /// Ignores the view kind and returns a new window named after the file, which is not added
        /// to the IDE's Windows. Visual Studio instead opens the file in an editor.
        /// </summary>
        public Window Open(string viewKind)
        {
            return new Window(ide) { Name = Name };
        }
    }
}
