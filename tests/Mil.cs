using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ActiveMIL.Tests
{
    /// <summary>A MIL installation of the test's own, and the user's answers to the add-in's dialogs.</summary>
    public static class Mil
    {
        /// <summary>Makes a MIL folder (MILConfig, help) and installs it with the stand-in setup; returns the folder.</summary>
        public static string Setup(string type, string version)
        {
            // A new folder on every call. The trailing "/" lets later lines join paths by plain
            // concatenation.
            string dir = Path.Combine(Path.GetTempPath(), "mil-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir + "Tools");
            Directory.CreateDirectory(dir + "ActiveMIL/Help");
            // A shell script that echoes its arguments. The chmod makes it executable.
            File.WriteAllText(dir + "Tools/MILConfig.exe", "#!/bin/sh\necho \"MILConfig: $*\"\n");
            Process.Start("chmod", "+x " + dir + "Tools/MILConfig.exe").WaitForExit();
            File.WriteAllText(dir + "ActiveMIL/Help/ActiveMILHelp.chm", "");
            // These variables are process-wide, so each Setup call replaces the previous one's
            // values.
            Environment.SetEnvironmentVariable("MIL_DIRECTORY", dir);
            Environment.SetEnvironmentVariable("MIL_TYPE", type);
            Environment.SetEnvironmentVariable("MIL_VERSION", version);
            MIL.MILSetup.Main();
            return dir;
        }

        /// <summary>Runs the action, answering each message box with the button named; returns the boxes' captions.</summary>
        public static List<string> Answer(string button, Action action)
        {
            List<string> captions = new List<string>();
            // A Windows Forms timer ticks only while a message loop runs. A modal message box
            // opened inside the action runs one, so the ticks reach it.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Drops the mnemonic marker, so "&Yes" matches "Yes".
                    Button answer = form.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == button);
                    if (answer != null)
                    {
                        captions.Add(form.Text);
                        answer.PerformClick();
                        // Clicks one box per tick. A box opened after it is handled on a later
                        // tick.
                        return;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Stops the timer so it cannot click boxes belonging to a later test.
                timer.Dispose();
            }
            return captions;
        }
    }
}
