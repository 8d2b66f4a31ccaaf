// Stand-in for MIL's installer: writes the registry values that MIL's setup writes and the ActiveMIL add-in reads,
// from the settings MIL_DIRECTORY (the MIL folder), MIL_TYPE (FULL or LITE) and MIL_VERSION (e.g. 9.1).
using System;
using ActiveMILAddIns;
using Microsoft.Win32;

namespace MIL
{
    public static class MILSetup
    {
        public static void Main()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Matrox\Matrox Imaging Library"))
            {
                key.SetValue("Directory", Environment.GetEnvironmentVariable("MIL_DIRECTORY").TrimEnd('/') + "/");
                key.SetValue("Type", Environment.GetEnvironmentVariable("MIL_TYPE"));
            }
            ActiveMILUtility utility = new ActiveMILUtility(null, null);
            for (int i = 1; i <= ActiveMILUtility.NUMBER_OF_ACTIVEMIL_FULL_CONTROL; i++)
            {
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + utility.GetClassIDFromIndex(i) + @"\Version"))
                {
                    key.SetValue("", Environment.GetEnvironmentVariable("MIL_VERSION"));
                }
            }
        }
    }
}
