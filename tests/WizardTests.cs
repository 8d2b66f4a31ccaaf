/*
 * Runs the wizard engine through Program.RunWizard against a template each test writes into its
 * own MIL folder, then checks the files, solution, references and active window that result. The
 * template is a .vsz that names the wizard's ProgID and Param lines. Its folder holds a project
 * file, a source with placeholders and conditional blocks, and a copy-only file. The cases are a
 * new C# project with and without grabbing, a VB startup object, an item added to an open
 * solution, a second project, and an unknown wizard kind.
 */
using System;
using System.IO;
using System.Linq;
using ActiveMILAddIns;
using EnvDTE;
using Xunit;
using DTE = VisualStudio.DTE;
using Program = VisualStudio.Program;

namespace ActiveMIL.Tests
{
    public class WizardTests
    {
        /// <summary>
        /// These are the identities expected after the wizard: the ADD_REFERENCE library at 9.1,
        /// the version Setup registers, with tlbimp before aximp.
        /// </summary>
        private static readonly string[] References = { ActiveMILUtility.LIBID_MILOCX + @"\9.1\0\tlbimp", ActiveMILUtility.LIBID_MILOCX + @"\9.1\0\aximp" };

        /// <summary>Writes a template of the test's own into the MIL folder; returns its .vsz file.</summary>
        private static string Template(string mil, string language)
        {
            // The folder depends on the language, VC#/VC#Wizards for "CS" or Vb7/VBWizards
            // otherwise, and ends in the WIZARD_NAME "T".
            string folder = mil + (language == "CS" ? "ActiveMil/Containers/VStudio.NET/Template/VC#/VC#Wizards/T/" : "ActiveMil/Containers/VStudio.NET/Template/Vb7/VBWizards/T/");
            string extension = language == "CS" ? ".cs" : ".vb";
            Directory.CreateDirectory(folder);
            File.WriteAllText(folder + "Tmpl" + extension + "proj", "");
            // The source holds every placeholder the assertions check: the class name, its
            // upper-case form and a GUID. It also holds two conditional blocks, of which the grab
            // setting should keep one.
            File.WriteAllText(folder + "Tmpl" + extension, "[!output SAFE_CLASS_NAME] [!output SAFE_CLASS_NAME_UPPERCASE] [!output GUID_ASSEMBLY]\n"
                + "[!beginnot DIGITIZERDECLARE]grab[!endnot DIGITIZERDECLARE]\n[!beginnot NODIGITIZERDECLARE]load[!endnot NODIGITIZERDECLARE]\n");
            File.WriteAllText(folder + "Tmpl.txt", "copied");
            // RunWizard strips "Param=" and the quotes from each line and passes the rest as
            // custom params. The tests check ADDFOLDER through the res folder, FILE_AND_OPEN
            // through the rendered and opened source, and FILECOPYONLY through the verbatim copy.
            string[] parameters = { "AMILLANGUAGE=" + language, "WIZARD_NAME=T", "PROJECTFILE=Tmpl" + extension + "proj", "TEMPLATECAPTION=Tmpl", "ADDFOLDER=res",
                "FILE_AND_OPEN=Tmpl" + extension, "FILECOPYONLY=Tmpl.txt", "ADD_REFERENCE=" + ActiveMILUtility.LIBID_MILOCX };
            // RunWizard looks for the type carrying this ProgID among the add-in and wizard engine
            // assemblies.
            File.WriteAllLines(mil + "T.vsz", new[] { "VSWIZARD 7.0", "Wizard=Matrox.ActiveMIL.AddIn.WizardEngine.8.0" }.Concat(parameters.Select(p => "Param=\"" + p + "\"")));
            return mil + "T.vsz";
        }

        [Fact]
        public void NewProjectIsMadeFromTheTemplate()
        {
            // The test runs once with MIL_CAN_GRAB "1" and once with "0", each in a new MIL
            // folder.
            foreach (string canGrab in new[] { "1", "0" })
            {
                string mil = Mil.Setup("FULL", "9.1");
                Environment.SetEnvironmentVariable("MIL_CAN_GRAB", canGrab);
                string dir = mil + "Hello";
                DTE ide = new DTE();
                Assert.Equal(wizardResult.wizardResultSuccess, Program.RunWizard(ide, Template(mil, "CS"), "new", "Hello", dir));

                Assert.True(Directory.Exists(dir + "/res"));
                // For the name Hello, the first line must be "Hello HELLO" and a lowercase
                // 8-4-4-4-12 GUID. With "1" the next lines are "grab" and an empty line, and with
                // "0" they are the reverse, so the tags go and the unchosen block leaves an empty
                // line.
                Assert.Matches(@"^Hello HELLO [0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}\n" + (canGrab == "1" ? "grab\n\n" : "\nload\n") + "$", File.ReadAllText(dir + "/Hello.cs"));
                // The copy-only file is renamed after the project, but its contents stay
                // unchanged.
                Assert.Equal("copied", File.ReadAllText(dir + "/Hello.txt"));
                Assert.Equal(References, ide.Solution.Projects.List[0].Object.References.List.Select(r => r.Identity));
                // The wizard saves a solution named after the project in its folder, listing the
                // project by full path.
                Assert.Equal(new[] { "project " + dir + "/Hello.csproj" }, File.ReadAllLines(dir + "/Hello.sln"));
                // The reference must also reach the saved project file, not only the IDE's
                // reference list.
                Assert.Contains("reference " + References[1], File.ReadAllLines(dir + "/Hello.csproj"));
                // FILE_AND_OPEN leaves the rendered source as the active window.
                Assert.Equal("Hello.cs", ide.ActiveWindow.Caption);
            }
        }

        [Fact]
        public void VbProjectStartsFromItsClass()
        {
            string mil = Mil.Setup("FULL", "9.1");
            DTE ide = new DTE();
            Program.RunWizard(ide, Template(mil, "VB"), "new", "Hello", mil + "Hello");
            // For a VB project, StartupObject is set to namespace and class, which gives
            // "Hello.Hello" for the name Hello.
            Assert.Equal("Hello.Hello", ide.Solution.Projects.List[0].Properties.Item("StartupObject").Value);
        }

        [Fact]
        public void ItemIsRenderedIntoTheFolderAndItsProjectGetsTheReferences()
        {
            string mil = Mil.Setup("FULL", "9.1");
            Directory.CreateDirectory(mil + "App");
            Directory.CreateDirectory(mil + "Items");
            File.WriteAllText(mil + "App/App.csproj", "");
            // The solution lists one empty project, App. Items is a separate folder where the
            // wizard should put the new files.
            File.WriteAllText(mil + "App.sln", "project App/App.csproj\n");
            DTE ide = new DTE();
            ide.Solution.Open(mil + "App.sln");

            Assert.Equal(wizardResult.wizardResultSuccess, Program.RunWizard(ide, Template(mil, "CS"), "item", "Viewer", mil + "Items"));
            Assert.StartsWith("Viewer VIEWER ", File.ReadAllText(mil + "Items/Viewer.cs"));
            // Both files land in Items, named after the item, and are added to App in order:
            // source first, then copy.
            Assert.Equal(new[] { mil + "Items/Viewer.cs", mil + "Items/Viewer.txt" }, ide.Solution.Projects.List[0].ProjectItems.List.Select(i => i.FileName));
            Assert.Equal(References, ide.Solution.Projects.List[0].Object.References.List.Select(r => r.Identity));
        }

        [Fact]
        public void ProjectIsAddedToTheSavedSolutionAndAnUnknownKindFails()
        {
            string mil = Mil.Setup("FULL", "9.1");
            string vsz = Template(mil, "CS");
            DTE ide = new DTE();
            Program.RunWizard(ide, vsz, "new", "Hello", mil + "Hello");
            Directory.CreateDirectory(mil + "Second");

            Assert.Equal(wizardResult.wizardResultSuccess, Program.RunWizard(ide, vsz, "project", "Second", mil + "Second"));
            // RunWizard passes the first project's name to project wizards, so the second project
            // file is still called Hello.csproj, now under Second, and it is appended to the saved
            // solution.
            Assert.Equal(new[] { "project " + mil + "Hello/Hello.csproj", "project " + mil + "Second/Hello.csproj" }, File.ReadAllLines(mil + "Hello/Hello.sln"));
            // A kind that is neither "project" nor "item" is passed through unchanged as the
            // wizard type, and the engine must answer with wizardResultFailure.
            Assert.Equal(wizardResult.wizardResultFailure, Program.RunWizard(ide, vsz, "{00000000-0000-0000-0000-000000000000}", "Other", mil + "Second"));
        }
    }
}
