/*
 * Supplies the registry IDs, display names and index tables for the ActiveMIL controls, and the
 * IDE tasks built on them. The constructor stores the IDE automation and add-in objects, and
 * AddActiveMILPath and CreateActiveMILControlToolbar work through them. The help file, the config
 * tool and the VC++ directories are all found by appending fixed subpaths to the install directory
 * that GetMilDirectory reads from HKLM. The toolbox is filled by walking indices 1 to 8 or 1 to 20
 * through the two index-to-string switches, and the "Type" registry value chooses the range.
 * GetOCXVersionFromLIBID maps a type library ID to one of its control class IDs and reads that
 * class's registered version.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ActiveMILAddIns
{
    /// <summary>
    /// The IDE methods cast through the objects given to the constructor, while the registry
    /// helpers and the index switches use no instance state at all.
    /// </summary>
    public class ActiveMILUtility
    {
        /// <summary>
        /// Built-in fallback version. GetOCXVersionFromLIBID returns 9.1 for an unknown library ID,
        /// and also sets it before it reads the registry.
        /// </summary>
        public const int ACTIVEMIL_MAJOR_VERSION = 9;
        public const int ACTIVEMIL_MINOR_VERSION = 1;

        /////////////////////
        //LIBID Ctlid
        /////////////////////
        public const string LIBID_MILOCX = "{A700DC51-04A2-11D3-BF87-00A024D24992}";
        /// <summary>
        /// Type library IDs. GetOCXVersionFromLIBID and the reference scan in Connect compare them
        /// with exact, case-sensitive string matches, so the braces and letter case must stay as
        /// written.
        /// </summary>
        public const string LIBID_MILBLOBANALYSISOCX = "{154919D3-A7DA-11D1-9F0C-00608CC9F9FB}";
        public const string LIBID_MILCALIBRATIONOCX = "{A1592490-137D-11D3-AEC0-006008AB3788}";
        public const string LIBID_MILCHARACTERRECOGNITIONOCX = "{A0EEEC93-A7D2-11D1-9F0C-00608CC9F9FB}";
        public const string LIBID_MILCODEOCX = "{DAF83293-A796-11D1-9F0C-00608CC9F9FB}";
        public const string LIBID_MILCODEREADEROCX = "{88786B33-8E21-43d7-9C10-EDD7AE65A318}";
        public const string LIBID_MILEDGEFINDEROCX = "{0F66884A-9C4A-4E63-9C14-42C27D218F9E}";
        public const string LIBID_MILIMAGEPROCESSINGOCX = "{4FD68BB3-A7E7-11D1-9F0D-00608CC9F9FB}";
        public const string LIBID_MILMEASUREMENTOCX = "{242F02F3-A862-11D1-9F0D-00608CC9F9FB}";
        public const string LIBID_MILMODELFINDEROCX = "{9BBA7E91-4FF6-46C3-AEB6-5DEECE03105C}";
        public const string LIBID_MILPATTERNMATCHINGOCX = "{B1599D63-A7CA-11D1-9F0C-00608CC9F9FB}";
        public const string LIBID_MILSTRINGREADEROCX = "{113F38C2-DC36-438C-BA91-1BFD49CC6AEA}";
        public const string LIBID_MILREGISTRATIONOCX = "{5FC43139-560E-11DA-9BC5-00123F70602D}";
        public const string LIBID_MILMETROLOGYOCX = "{0526F5F1-3EA6-4F05-B53F-13A7E1EBC388}";

        /////////////////////
        //Active X Ctlid
        /////////////////////
        public const string CLSID_Image = "{03985968-6B33-11D0-AB4A-00608CC9CA57}";
        /// <summary>
        /// Control class IDs. The toolbox adds each one in GUID format, and a class's registered
        /// version is read from its Version subkey under HKCR\CLSID.
        /// </summary>
        public const string CLSID_Digitizer = "{B9475B93-8F25-11D0-914B-00A024D24992}";
        public const string CLSID_Display = "{E9502373-9624-11D0-BDB4-00608CC9F9FB}";
        public const string CLSID_GraphicContext = "{F2E7BDE6-B006-11D0-9162-00A024D24992}";
        public const string CLSID_System = "{6D9F7F74-9658-11D0-BDB5-00608CC9F9FB}";
        public const string CLSID_Application = "{E1208DE6-A783-11D0-9161-00A024D24992}";
        public const string CLSID_Threading = "{0393566B-EB7A-41e5-BE99-F8557ED29B45}";
        public const string CLSID_ImageProcessing = "{4FD68BB6-A7E7-11D1-9F0D-00608CC9F9FB}";
        public const string CLSID_CharacterRecognition = "{A0EEEC96-A7D2-11D1-9F0C-00608CC9F9FB}";
        public const string CLSID_Code = "{DAF83296-A796-11D1-9F0C-00608CC9F9FB}";
        public const string CLSID_CodeReader = "{E019669C-B814-4c1a-A890-E311116EAB0F}";
        public const string CLSID_PatternMatching = "{B1599D66-A7CA-11D1-9F0C-00608CC9F9FB}";
        public const string CLSID_Measurement = "{242F02F6-A862-11D1-9F0D-00608CC9F9FB}";
        public const string CLSID_BlobAnalysis = "{154919D6-A7DA-11D1-9F0C-00608CC9F9FB}";
        public const string CLSID_Calibration = "{A1592493-137D-11D3-AEC0-006008AB3788}";
        public const string CLSID_ModelFinder = "{7991BCB1-1735-4699-A3FF-90590F019281}";
        public const string CLSID_EdgeFinder = "{DDB937A1-0D5C-48E4-B798-42FC14A150A9}";
        public const string CLSID_StringReader = "{9411783A-E2A4-46E3-82D2-C84AC83472AE}";
        public const string CLSID_Registration = "{5FC4313F-560E-11DA-9BC5-00123F70602D}";
        public const string CLSID_Metrology = "{9c91aa23-98b7-4819-8658-649a70a60ba9}";

        /////////////////////
        //Control Description
        /////////////////////
        public const string DESC_Image = "ActiveMIL Image Control";
        /// <summary>
        /// Names given to toolbox items. AddControlOnToolBar finds an existing item by this exact
        /// text, so renaming one here makes the next run add a second item for the same control.
        /// </summary>
        public const string DESC_Digitizer = "ActiveMIL Digitizer Control";
        public const string DESC_Display = "ActiveMIL Display Control";
        public const string DESC_GraphicContext = "ActiveMIL GraphicContext Control";
        public const string DESC_System = "ActiveMIL System Control";
        public const string DESC_Application = "ActiveMIL Application Control";
        public const string DESC_Threading = "ActiveMIL Threading Control";
        public const string DESC_ImageProcessing = "ActiveMIL ImageProcessing Control";
        public const string DESC_CharacterRecognition = "ActiveMIL CharacterRecognition Control";
        public const string DESC_Code = "ActiveMIL Code Control (Obsolete)";
        public const string DESC_CodeReader = "ActiveMIL CodeReader Control";
        public const string DESC_PatternMatching = "ActiveMIL PatternMatching Control";
        public const string DESC_Measurement = "ActiveMIL Measurement Control";
        public const string DESC_BlobAnalysis = "ActiveMIL BlobAnalysis Control";
        public const string DESC_Calibration = "ActiveMIL Calibration Control";
        public const string DESC_ModelFinder = "ActiveMIL ModelFinder Control";
        public const string DESC_EdgeFinder = "ActiveMIL EdgeFinder Control";
        public const string DESC_StringReader = "ActiveMIL StringReader Control";
        public const string DESC_Registration = "ActiveMIL Registration Control";
        public const string DESC_Metrology = "ActiveMIL Metrology Control";

        /// <summary>
        /// Upper bounds for the toolbox loop. 20 covers every case in the two index switches, while
        /// 8 stops after ImageProcessing, so a lite install gets Application through
        /// ImageProcessing.
        /// </summary>
        public const int NUMBER_OF_ACTIVEMIL_FULL_CONTROL = 20;
        public const int NUMBER_OF_ACTIVEMIL_LITE_CONTROL = 8;

        /////////////////////////////////
        // API declarations related to
        // displaying help.
        /////////////////////////////////
        public const int HH_DISPLAY_INDEX = 0x0002;
        /// <summary>
        /// Command codes for the HtmlHelp command argument; only HH_DISPLAY_TOC is used here.
        /// </summary>
        public const int HH_DISPLAY_TOPIC = 0x0000;
        public const int HH_DISPLAY_TOC = 0x0001;
        public const int HH_KEYWORD_LOOKUP = 0x000D;
        public const int HH_GET_WIN_HANDLE = 0x0006;

        /////////////////////////////////
        // Automation objects
        /////////////////////////////////
        private EnvDTE._DTE applicationObject;
        /// <summary>
        /// Both are set once in the constructor, and applicationObject supplies the properties,
        /// windows and toolbox used below.
        /// </summary>
        private EnvDTE.AddIn addInInstance;

        /////////////////////////////////
        // External functions.
        /////////////////////////////////
        [DllImport("hhctrl.ocx", CharSet = CharSet.Auto)]
        public static extern IntPtr HtmlHelp(int hwndCaller, string file, [MarshalAs(UnmanagedType.U4)] int command, [MarshalAs(UnmanagedType.AsAny)] object data);

        /// <summary>
        /// Constructs a ActiveMILUtility object.
        /// </summary>
        /// <param name="application">The application object</param>
        /// <param name="addInInst">The add-in instance</param>
        public ActiveMILUtility(object application, object addInInst)
        {
            // Save the AddIn reference we'll need for outputing status information,
            // firing events, and setting add-in status.
            applicationObject = (EnvDTE._DTE)application;
            // A non-null argument of another type makes either cast throw InvalidCastException, so
            // construction fails instead of storing a wrong object.
            addInInstance = (EnvDTE.AddIn)addInInst;
        }

        /// <summary>
        /// Shows ActiveMIL help file.
        /// </summary>
        public void ShowActiveMILHelp()
        {
            string HelpFile;

            // The install directory is concatenated with no separator, so this path resolves only
            // if the registry value ends in a backslash. On a registry failure the user first sees
            // GetMilDirectory's error box.
            HelpFile = GetMilDirectory() + @"ActiveMIL\Help\ActiveMILHelp.chm";


            // Caller window 0 means the help window has no owner, and the data argument 0 is boxed
            // and marshalled AsAny. Exceptions from the call, such as a DllNotFoundException, are
            // swallowed, so the command then does nothing visible.
            try
            {
                // Open Help, and jump to the table of contents.
                HtmlHelp(0, HelpFile, HH_DISPLAY_TOC, 0);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows MIL Config/Defaults.
        /// </summary>
        public void ShowMILConfig()
        {
            string strMILConfigFile;

            strMILConfigFile = GetMilDirectory() + @"Tools\MILConfig.exe";
            // Process.Start is not wrapped in a try here, so a missing executable throws to the
            // caller, which for the menu command is Exec in Connect.
            System.Diagnostics.Process.Start(strMILConfigFile, "-page def");
        }

        /// <summary>
        /// Add and sets the ActiveMIL paths in the IDE.
        /// </summary>
        public void AddActiveMILPath()
        {
            // Every failure below is swallowed, from the registry read to the VC project engine
            // casts, which leaves the directory lists unchanged or only partly updated.
            try
            {
                // Both paths are upper-cased, and the IndexOf checks below upper-case the current
                // lists too, so they match regardless of letter case. The entries are appended in
                // upper case.
                string LibDirectory = GetMilDirectory().ToUpper() + @"ACTIVEMIL\CONTROLS";
                string IncludeDirectory = GetMilDirectory().ToUpper() + @"ACTIVEMIL\CONTAINERS\VSTUDIO.NET\VC++\INCLUDE";


                // A null property object skips the update entirely.
                EnvDTE.Properties prop = applicationObject.get_Properties("Projects", "VCDirectories");
                if (prop != null)
                {
                    // Only the Win32 entry of the Platforms collection is changed, and other
                    // platforms keep their directories.
                    Microsoft.VisualStudio.VCProjectEngine.VCPlatform platformObject = (Microsoft.VisualStudio.VCProjectEngine.VCPlatform)((Microsoft.VisualStudio.VCProjectEngine.IVCCollection)prop.Item("Platforms").Object).Item("Win32");
                    // This is a substring test, so the directory also counts as present when it is
                    // part of a longer entry. Example: a list "X;Y" without the path becomes
                    // "X;Y;" followed by the upper-cased include path.
                    if (platformObject.IncludeDirectories.ToUpper().IndexOf(IncludeDirectory) == -1)
                    {
                        // Add the ActiveMIL includes directory
                        platformObject.IncludeDirectories = platformObject.IncludeDirectories + ";" + IncludeDirectory;
                    }
                    // The same check and append for the controls folder in the library directory
                    // list.
                    if (platformObject.LibraryDirectories.ToUpper().IndexOf(LibDirectory) == -1)
                    {
                        // Add the ActiveMIL library directory
                        platformObject.LibraryDirectories = platformObject.LibraryDirectories + ";" + LibDirectory;
                    }
                    // There is no need to save registered properties.
                    // This is IDE specific settings.
                }
            }
            catch (System.Exception)
            {

            }

        }


        /// <summary>
        /// Creates the ActiveMIL tab in the toolbox and adds the ActiveMIL controls to it.
        /// </summary>
        public void CreateActiveMILControlToolbar()
        {
            EnvDTE.ToolBox toolbox;
            bool bFound = false;
            EnvDTE.ToolBoxTab tab;
            EnvDTE.ToolBoxItems items;
            int MaxNumberOfActiveX;

            // Gets the toolbox window's automation object. Failures from here on are not caught
            // and reach the caller.
            toolbox = (EnvDTE.ToolBox)applicationObject.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox).Object;

            // Scans every tab without breaking, and the name match is exact and case-sensitive.
            foreach (EnvDTE.ToolBoxTab tmp in toolbox.ToolBoxTabs)
            {
                if (tmp.Name == "ActiveMIL")
                {
                    bFound = true;
                }
            }

            if (bFound == false)
            {
                // Added only when no tab named "ActiveMIL" exists, so repeated runs keep a single
                // tab.
                toolbox.ToolBoxTabs.Add("ActiveMIL");
            }

            // Looked up again by name, so the code below works whether the tab was found or just
            // created.
            tab = toolbox.ToolBoxTabs.Item("ActiveMIL");
            items = tab.ToolBoxItems;

            // In VERY rare cases there may be a mismatch between the add-in's uninstall file and the toolbox
            // items registered in the registry and the toolbox itself.
            // We wont deal with this case because it is too rare and has no impact on the functionality of the add-in
            // Items are removed too often in the toolbox.
            MaxNumberOfActiveX = NUMBER_OF_ACTIVEMIL_LITE_CONTROL;
            // Any Type value other than FULL, and a failed registry read, keep the 8-control set.
            if (IsActiveMILFullInstalled() == true)
            {
                MaxNumberOfActiveX = NUMBER_OF_ACTIVEMIL_FULL_CONTROL;
            }

            // Indices start at 1 because both switches map 1 to 20. Controls are added in this
            // order, and AddControlOnToolBar skips any already present, so calling this again adds
            // only the missing ones.
            for (int i = 1; i <= MaxNumberOfActiveX; i++)
            {
                AddControlOnToolBar(items, GetDescriptionFromIndex(i), GetClassIDFromIndex(i));
            }
        }

        /// <summary>
        /// Adds the ActiveMIL control to the toolbox.
        /// </summary>
        /// <param name="items">List of items already in the toolbox.</param>
        /// <param name="controlName">Control description</param>
        /// <param name="controlGUID">Control GUID</param>
        private void AddControlOnToolBar(EnvDTE.ToolBoxItems items, string controlName, string controlGUID)
        {
            bool bNotFound;

            // Stays true unless an existing item matches, and only then is the Add below skipped.
            bNotFound = true;
            // Look for the control in the ToolBox
            foreach (EnvDTE.ToolBoxItem tmp in items)
            {
                // An exact, case-sensitive name match ends the search.
                if (tmp.Name == controlName)
                {
                    bNotFound = false;
                    break;
                }
                else
                {
                    // There was an typo in ActiveMIL 5.1 and 6.0 so we must check if that item is present.
                    if (tmp.Name == "ActiveMIL Edge Finder Control" && controlName == ActiveMILUtility.DESC_EdgeFinder)
                    {
                        bNotFound = false;
                        break;
                    }
                }
            }

            // If the control has not been found in the toolbox, add it.
            if (bNotFound == true)
            {
                try
                {
                    // Adds the item by class ID. The check that follows takes the last item of the
                    // 1-based collection, at position Count, to be the one just added.
                    items.Add(controlName, controlGUID, EnvDTE.vsToolBoxItemFormat.vsToolBoxItemFormatGUID);
                    // If the last item's trimmed, upper-cased name differs from the requested
                    // name, that item is deleted. Example: " ActiveMIL Image Control " still
                    // matches DESC_Image, so it is kept.
                    if (items.Item(items.Count).Name.ToUpper().Trim().CompareTo(controlName.ToUpper().Trim()) != 0)
                    {
                        items.Item(items.Count).Delete();
                    }
                }
                catch (System.Exception)
                {
                    // On an exception, the last item is deleted only if its name matches exactly.
                    // An exception from this lookup itself, such as on an empty tab, is not
                    // caught.
                    if (items.Item(items.Count).Name == controlName)
                    {
                        items.Item(items.Count).Delete();
                    }
                }
            }

        }

        /// <summary>
        /// Retrieve the MIL directory from the registry.
        /// </summary>
        /// <returns>MIL Directory</returns>
        public string GetMilDirectory()
        {
            // Returned unchanged if the read fails, after the error box has been shown. Callers
            // append subpaths with no separator, so this value is used as a prefix exactly as
            // stored.
            string MILDir = "";

            // Reading registry for MIL Directory
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine;
                // OpenSubKey gives null for a missing key and GetValue gives null for a missing
                // value. Either one makes the next line throw, and the catch turns that into the
                // error box.
                Microsoft.Win32.RegistryKey MILkey = key.OpenSubKey(@"Software\Matrox\Matrox Imaging Library");
                MILDir = MILkey.GetValue("Directory").ToString();
            }
            catch (System.Exception)
            {
                System.Windows.Forms.MessageBox.Show("MIL registry seem to be corrupted.", "ActiveMIL Add-in", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            return MILDir;
        }

        /// <summary>
        /// Check if MIL FULL is installed.
        /// </summary>
        /// <returns>True if MIL FULL is installed.</returns>
        public bool IsActiveMILFullInstalled()
        {
            bool ret;
            string strFullOrLite;

            // False is also the result when the key or the value is missing, after the error box.
            ret = false;
            strFullOrLite = "";
            // Reading registry for MIL Directory
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine;
                Microsoft.Win32.RegistryKey MILkey = key.OpenSubKey(@"Software\Matrox\Matrox Imaging Library");
                strFullOrLite = MILkey.GetValue("Type").ToString();

                // Trimmed and upper-cased before comparing, so " full " gives true, while "Lite"
                // and an empty value give false.
                if (strFullOrLite.Trim().ToUpper().CompareTo("FULL") == 0)
                {
                    ret = true;
                }
            }
            catch (System.Exception)
            {
                System.Windows.Forms.MessageBox.Show("MIL registry seem to be corrupted.", "ActiveMIL Add-in", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            return ret;
        }

        /// <summary>
        /// Sets the ref parameters to the registered version of the library identified by strLIBID.
        /// The version is read from one control class paired with that library in the switch below.
        /// </summary>
        public void GetOCXVersionFromLIBID(string strLIBID, ref int MajorVersion, ref int MinorVersion)
        {
            string Ctlid;
            string RegID;
            string[] VersionTab;
            char[] Separator = { '.' };
            Microsoft.Win32.RegistryKey key;
            string strVersion;

            // An exact string match, so the ID must have the same braces and case as the
            // constants. An unmatched ID gets the built-in 9.1 and returns without touching the
            // registry.
            switch (strLIBID)
            {
                case LIBID_MILOCX:
                    Ctlid = ActiveMILUtility.CLSID_System;
                    break;

                case LIBID_MILBLOBANALYSISOCX:
                    Ctlid = ActiveMILUtility.CLSID_BlobAnalysis;
                    break;

                case LIBID_MILCALIBRATIONOCX:
                    Ctlid = ActiveMILUtility.CLSID_Calibration;
                    break;

                case LIBID_MILCHARACTERRECOGNITIONOCX:
                    Ctlid = ActiveMILUtility.CLSID_CharacterRecognition;
                    break;

                case LIBID_MILCODEOCX:
                    Ctlid = ActiveMILUtility.CLSID_Code;
                    break;

                case LIBID_MILCODEREADEROCX:
                    Ctlid = ActiveMILUtility.CLSID_CodeReader;
                    break;

                case LIBID_MILEDGEFINDEROCX:
                    Ctlid = ActiveMILUtility.CLSID_EdgeFinder;
                    break;

                case LIBID_MILIMAGEPROCESSINGOCX:
                    Ctlid = ActiveMILUtility.CLSID_ImageProcessing;
                    break;

                case LIBID_MILMEASUREMENTOCX:
                    Ctlid = ActiveMILUtility.CLSID_Measurement;
                    break;

                case LIBID_MILMODELFINDEROCX:
                    Ctlid = ActiveMILUtility.CLSID_ModelFinder;
                    break;

                case LIBID_MILPATTERNMATCHINGOCX:
                    Ctlid = ActiveMILUtility.CLSID_PatternMatching;
                    break;

                case LIBID_MILSTRINGREADEROCX:
                    Ctlid = ActiveMILUtility.CLSID_StringReader;
                    break;

                case LIBID_MILREGISTRATIONOCX:
                    Ctlid = ActiveMILUtility.CLSID_Registration;
                    break;

                case LIBID_MILMETROLOGYOCX:
                    Ctlid = ActiveMILUtility.CLSID_Metrology;
                    break;

                default:
                    MajorVersion = ActiveMILUtility.ACTIVEMIL_MAJOR_VERSION;
                    MinorVersion = ActiveMILUtility.ACTIVEMIL_MINOR_VERSION;
                    return;
            }
            // Pre-set to the built-in version, so the ref values already hold 9.1 if the read
            // below fails, even though that failure is still thrown.
            MajorVersion = ActiveMILUtility.ACTIVEMIL_MAJOR_VERSION;
            MinorVersion = ActiveMILUtility.ACTIVEMIL_MINOR_VERSION;

            // For LIBID_MILOCX, for example, this reads the default value of the Version subkey of
            // CLSID_System under HKCR.
            RegID = @"CLSID\" + Ctlid + @"\Version";
            try
            {
                key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(RegID);
                strVersion = key.GetValue("").ToString();

                // Splits at the first dot into at most two parts. "9.1" gives 9 and 1, while
                // "9.1.0" leaves "1.0" in the second part, which int.Parse rejects, and "9" with
                // no dot makes VersionTab[1] throw.
                VersionTab = strVersion.Split(Separator, 2);

                MajorVersion = int.Parse(VersionTab[0]);
                MinorVersion = int.Parse(VersionTab[1]);

            }
            catch (System.Exception ex)
            {
                string Msg;

                // Every failure, including a null key from OpenSubKey, is rethrown as a plain
                // Exception that names the key, and CheckReferenceVersion in Connect catches it
                // and shows it.
                Msg = "Error while searching the ActiveMIL OCX reference version in the registry in key : " + RegID;
                Msg += ":" + ex.Message;
                throw new System.Exception(Msg);

            }
        }

        /// <summary>
        /// Retrieve the active X control GUID based on an certain index.
        /// This methode is used because in the IDE, ActiveX get registered in reversing order.
        /// </summary>
        /// <param name="Index">Index</param>
        /// <returns>ActiveX GUID</returns>
        public string GetClassIDFromIndex(int Index)
        {

            // Each index from 1 to 20 must name the same control as in GetDescriptionFromIndex,
            // because the toolbox pairs the two results by index. The first 8 form the lite set.
            switch (Index)
            {
                case 1:
                    return ActiveMILUtility.CLSID_Application;
                case 2:
                    return ActiveMILUtility.CLSID_System;
                case 3:
                    return ActiveMILUtility.CLSID_Image;
                case 4:
                    return ActiveMILUtility.CLSID_Display;
                case 5:
                    return ActiveMILUtility.CLSID_Digitizer;
                case 6:
                    return ActiveMILUtility.CLSID_GraphicContext;
                case 7:
                    return ActiveMILUtility.CLSID_Threading;
                case 8:
                    return ActiveMILUtility.CLSID_ImageProcessing;
                case 9:
                    return ActiveMILUtility.CLSID_CharacterRecognition;
                case 10:
                    return ActiveMILUtility.CLSID_Code;
                case 11:
                    return ActiveMILUtility.CLSID_CodeReader;
                case 12:
                    return ActiveMILUtility.CLSID_PatternMatching;
                case 13:
                    return ActiveMILUtility.CLSID_Measurement;
                case 14:
                    return ActiveMILUtility.CLSID_BlobAnalysis;
                case 15:
                    return ActiveMILUtility.CLSID_Calibration;
                case 16:
                    return ActiveMILUtility.CLSID_ModelFinder;
                case 17:
                    return ActiveMILUtility.CLSID_EdgeFinder;
                case 18:
                    return ActiveMILUtility.CLSID_StringReader;
                case 19:
                    return ActiveMILUtility.CLSID_Registration;
                case 20:
                    return ActiveMILUtility.CLSID_Metrology;
            }

            // Any index outside 1 to 20 gives an empty class ID.
            return "";
        }

        /// <summary>
        /// Retrieve the active X Description based on an certain index.  
        /// This methode is used because in the IDE, ActiveX get registered in reversing order.
        /// </summary>
        /// <param name="Index">Index</param>
        /// <returns>ActiveX Description</returns>
        public string GetDescriptionFromIndex(int Index)
        {
            // Must stay in step with GetClassIDFromIndex case by case, so a new control needs the
            // same index in both switches and a raised NUMBER_OF_ACTIVEMIL_FULL_CONTROL.
            switch (Index)
            {
                case 1:
                    return ActiveMILUtility.DESC_Application;
                case 2:
                    return ActiveMILUtility.DESC_System;
                case 3:
                    return ActiveMILUtility.DESC_Image;
                case 4:
                    return ActiveMILUtility.DESC_Display;
                case 5:
                    return ActiveMILUtility.DESC_Digitizer;
                case 6:
                    return ActiveMILUtility.DESC_GraphicContext;
                case 7:
                    return ActiveMILUtility.DESC_Threading;
                case 8:
                    return ActiveMILUtility.DESC_ImageProcessing;
                case 9:
                    return ActiveMILUtility.DESC_CharacterRecognition;
                case 10:
                    return ActiveMILUtility.DESC_Code;
                case 11:
                    return ActiveMILUtility.DESC_CodeReader;
                case 12:
                    return ActiveMILUtility.DESC_PatternMatching;
                case 13:
                    return ActiveMILUtility.DESC_Measurement;
                case 14:
                    return ActiveMILUtility.DESC_BlobAnalysis;
                case 15:
                    return ActiveMILUtility.DESC_Calibration;
                case 16:
                    return ActiveMILUtility.DESC_ModelFinder;
                case 17:
                    return ActiveMILUtility.DESC_EdgeFinder;
                case 18:
                    return ActiveMILUtility.DESC_StringReader;
                case 19:
                    return ActiveMILUtility.DESC_Registration;
                case 20:
                    return ActiveMILUtility.DESC_Metrology;
            }

            // Any index outside 1 to 20 gives an empty description.
            return "";
        }

    }
}
