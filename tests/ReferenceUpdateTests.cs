using System;
using System.IO;
using System.Linq;
using ActiveMILAddIns;
using Microsoft.Win32;
using VisualStudio;
using Xunit;

namespace ActiveMIL.Tests
{
    public class ReferenceUpdateTests
    {
        /// <summary>
        /// Answer returns the captions of the boxes it clicked, so comparing with this one-element
        /// array shows exactly one question was shown.
        /// </summary>
        private const string Question = "ActiveMIL Add-in - Reference Update";

        /// <summary>A solution with one C# project referencing a library through tlbimp and aximp; returns the solution file.</summary>
        private static string Solution(string libid, string version)
        {
            string dir = Path.Combine(Path.GetTempPath(), "sln-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "App"));
            File.WriteAllLines(Path.Combine(dir, "App", "App.csproj"), new[] { "tlbimp", "aximp" }.Select(w => "reference " + libid + "\\" + version + "\\0\\" + w));
            // Empty.csproj is not listed in App.sln. It only serves as the template that the
            // AddFromTemplate event copies in as Other.csproj.
            File.WriteAllText(Path.Combine(dir, "Empty.csproj"), "");
            File.WriteAllText(Path.Combine(dir, "App.sln"), "project App/App.csproj\n");
            return Path.Combine(dir, "App.sln");
        }

        private static string[] References(DTE ide)
        {
            // Only the first project is read. After the AddFromTemplate event, App is still first,
            // so its references are the ones checked.
            return ide.Solution.Projects.List[0].Object.References.List.Select(r => r.Identity).ToArray();
        }

        private static string[] Identities(string libid, string version)
        {
            // This builds the same identity format that Solution writes, so one version's expected
            // references can be compared in order.
            return new[] { libid + "\\" + version + "\\0\\tlbimp", libid + "\\" + version + "\\0\\aximp" };
        }

        [Fact]
        public void OpenedProjectAddedAndSolutionItemAddedAnsweredYesUpdateTheReferences()
        {
            // There are three events: opening the solution, adding a project from a template to an
            // open solution, and adding the .sln file as a solution item.
            Action<DTE, string>[] events =
            {
                (ide, sln) => ide.Solution.Open(sln),
                (ide, sln) => ide.Solution.AddFromTemplate(Path.Combine(Path.GetDirectoryName(sln), "Empty.csproj"), Path.GetDirectoryName(sln), "Other.csproj", false),
                (ide, sln) => ide.Solution.SolutionItems.AddFromFile(sln),
            };
            foreach (Action<DTE, string> raise in events)
            {
                // Each event gets a fresh MIL install and a fresh solution, so an update made in
                // one pass cannot leave references at 9.1 for the next.
                Mil.Setup("FULL", "9.1");
                string sln = Solution(ActiveMILUtility.LIBID_MILOCX, "8.0");
                DTE ide = new DTE();
                // For the second and third events, the solution is opened before Connect, so that
                // opening asks nothing and only the raised event can bring up the question.
                if (raise != events[0])
                    ide.Solution.Open(sln);
                Program.Connect(ide);

                Assert.Equal(new[] { Question }, Mil.Answer("Yes", () => raise(ide, sln)));
                // After Yes, both identities carry 9.1, the MIL_VERSION that Setup had MILSetup
                // write under each control's Version key.
                Assert.Equal(Identities(ActiveMILUtility.LIBID_MILOCX, "9.1"), References(ide));
            }
        }

        [Fact]
        public void AnsweredNoTheReferencesStay()
        {
            Mil.Setup("FULL", "9.1");
            DTE ide = new DTE();
            Program.Connect(ide);

            // Answering No still shows the question exactly once, but the references must keep
            // 8.0.
            Assert.Equal(new[] { Question }, Mil.Answer("No", () => ide.Solution.Open(Solution(ActiveMILUtility.LIBID_MILOCX, "8.0"))));
            Assert.Equal(Identities(ActiveMILUtility.LIBID_MILOCX, "8.0"), References(ide));
        }

        [Fact]
        public void NothingIsAskedForCurrentReferencesOtherLibrariesOrAfterDisconnection()
        {
            Mil.Setup("FULL", "9.1");
            // This is a library ID other than LIBID_MILOCX, used as a reference the add-in must
            // leave alone.
            const string other = "{00020430-0000-0000-C000-000000000046}";
            // The first solution is already at 9.1, and the second references the other library at
            // 8.0. Each gets its own IDE and connection, and Empty means no box was clicked.
            foreach (string sln in new[] { Solution(ActiveMILUtility.LIBID_MILOCX, "9.1"), Solution(other, "8.0") })
            {
                DTE ide = new DTE();
                Program.Connect(ide);
                Assert.Empty(Mil.Answer("Yes", () => ide.Solution.Open(sln)));
            }

            DTE disconnected = new DTE();
            Connect connect = Program.Connect(disconnected);
            Array custom = new object[0];
            // After a user-closed disconnection, opening an outdated solution must show nothing
            // and leave 8.0 in place.
            connect.OnDisconnection(Extensibility.ext_DisconnectMode.ext_dm_UserClosed, ref custom);
            Assert.Empty(Mil.Answer("Yes", () => disconnected.Solution.Open(Solution(ActiveMILUtility.LIBID_MILOCX, "8.0"))));
            Assert.Equal(Identities(ActiveMILUtility.LIBID_MILOCX, "8.0"), References(disconnected));
        }

        [Fact]
        public void AControlWithNoVersionShowsTheErrorAndChangesNothing()
        {
            Mil.Setup("FULL", "9.1");
            // This removes the Version key that MILSetup wrote for CLSID_System, so the installed
            // version of that control cannot be read.
            Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + ActiveMILUtility.CLSID_System + @"\Version");
            DTE ide = new DTE();
            Program.Connect(ide);

            // This caption differs from Question in case ("Add-In", "update"), which shows that an
            // error box was answered with OK rather than the question.
            Assert.Equal(new[] { "ActiveMIL Add-In - Reference update" }, Mil.Answer("OK", () => ide.Solution.Open(Solution(ActiveMILUtility.LIBID_MILOCX, "8.0"))));
            Assert.Equal(Identities(ActiveMILUtility.LIBID_MILOCX, "8.0"), References(ide));
        }
    }
}
