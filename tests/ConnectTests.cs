using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using VisualStudio;
using Xunit;

namespace ActiveMIL.Tests
{
    public class ConnectTests
    {
        /// <summary>
        /// These are the full names the IDE passes to QueryStatus and Exec. The toolbar test also
        /// expects them in this order.
        /// </summary>
        private const string Defaults = "ActiveMILAddIns.Connect.ActiveMILDefaults";
        private const string Help = "ActiveMILAddIns.Connect.ActiveMILHelp";

        [Fact]
        public void QueryStatusEnablesOnlyTheActiveMILCommands()
        {
            // The class is created without OnConnection, so the QueryStatus answer is checked with
            // no IDE at all.
            EnvDTE.IDTCommandTarget target = new ActiveMILAddIns.Connect();
            foreach (string name in new[] { Defaults, Help, "ActiveMILAddIns.Connect.Other" })
            {
                EnvDTE.vsCommandStatus status = 0;
                object text = null;
                target.QueryStatus(name, EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
                // The two ActiveMIL names must give exactly Supported|Enabled, so any extra flag
                // fails. Any other name under the same prefix must give Unsupported.
                Assert.Equal(name == "ActiveMILAddIns.Connect.Other" ? EnvDTE.vsCommandStatus.vsCommandStatusUnsupported : EnvDTE.vsCommandStatus.vsCommandStatusSupported | EnvDTE.vsCommandStatus.vsCommandStatusEnabled, status);
            }
        }

        [Theory]
        [InlineData("FULL", 20)]
        [InlineData("LITE", 8)]
        public void ConnectingInstallsToolbarToolboxTabAndPathsOnce(string type, int controls)
        {
            // The MIL type chooses how many controls the toolbox tab should hold: 20 for FULL and
            // 8 for LITE, as the InlineData rows give.
            Mil.Setup(type, "9.1");
            DTE ide = new DTE();
            Program.Connect(ide);
            // The second connection to the same IDE passes only if it reuses the bar, commands,
            // tab and path entries rather than adding them again.
            Program.Connect(ide);

            CommandBar bar = Assert.Single(ide.CommandBars.List);
            Assert.Equal("ActiveMIL", bar.Name);
            Assert.Equal(new[] { Defaults, Help }, bar.Controls);
            Assert.Equal(new[] { Defaults, Help }, ide.Commands.List.Select(c => c.Name));
            ToolBoxTab tab = Assert.Single(((ToolBox)ide.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox).Object).ToolBoxTabs.List);
            Assert.Equal("ActiveMIL", tab.Name);
            Assert.Equal(controls, tab.ToolBoxItems.Count);
            VCPlatform win32 = ide.Platforms.Item("Win32");
            // Regex.Escape makes the path match literally, and Single counts its occurrences, so
            // the path must have been appended once even though Connect ran twice.
            Assert.Single(Regex.Matches(win32.IncludeDirectories, Regex.Escape(@"ACTIVEMIL\CONTAINERS\VSTUDIO.NET\VC++\INCLUDE")));
            Assert.Single(Regex.Matches(win32.LibraryDirectories, Regex.Escape(@"ACTIVEMIL\CONTROLS")));
        }

        [Fact]
        public void DefaultsAndHelpCommandsStartMILConfigAndHtmlHelp()
        {
            string mil = Mil.Setup("FULL", "9.1");
            // The child process runs under mono from the test's base directory with two exec
            // steps. It inherits the MIL_* variables that Setup just set, because UseShellExecute
            // is false.
            ProcessStartInfo start = new ProcessStartInfo("mono", "devenv.exe exec " + Defaults + " exec " + Help)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (System.Diagnostics.Process devenv = System.Diagnostics.Process.Start(start))
            {
                // All output is read before WaitForExit, so a full pipe buffer cannot block the
                // child while the test waits.
                string output = devenv.StandardOutput.ReadToEnd();
                devenv.WaitForExit();
                Assert.Equal(0, devenv.ExitCode);
                // The MILConfig.exe that Setup writes is a shell script echoing its arguments, so
                // this line shows that Defaults started it with "-page def".
                Assert.Contains("MILConfig: -page def", output);
                // Setup's returned folder ends in "/", so plain concatenation gives the help path
                // inside the installed MIL folder.
                Assert.Contains("HtmlHelp: " + mil + "ActiveMIL/Help/ActiveMILHelp.chm command 1", output);
            }
        }
    }
}
