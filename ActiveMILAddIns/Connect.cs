/*
 * Acts as the IDE add-in: it handles two menu commands and keeps ActiveX references in C# and VB
 * projects in step with the installed ActiveMIL version. Exec and QueryStatus recognize only the
 * ActiveMILDefaults and ActiveMILHelp command names and pass the work to the ActiveMILUtility
 * instance. The Opened, ProjectAdded and ItemAdded handlers each run CheckReferenceVersion. It
 * scans every project, collects references whose version differs from the one in the registry, and
 * hands each project's list to UpdateReferenceVersion, which asks the user and then swaps the
 * references. applicationObject and utilityObject must be set before any of these run.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Office.Core;
using Extensibility;
using EnvDTE;
using VSLangProj;


using System.Runtime.InteropServices;

namespace ActiveMILAddIns
{
    /// <summary>The object for implementing an Add-in.</summary>
	[GuidAttribute("FDDA6FD1-7A52-4092-97FE-30A4F097665E"), ProgId("ActiveMILAddIns.Connect")]
    public partial class Connect : Extensibility.IDTExtensibility2, EnvDTE.IDTCommandTarget
    {
        /// <summary>
        /// Used by the toolbar helpers and the reference scan, and both need it set to the running
        /// IDE.
        /// </summary>
        private EnvDTE.DTE applicationObject;
        private EnvDTE.AddIn addInInstance;
        /// <summary>
        /// Provides the registry version lookup and the actions for both commands.
        /// </summary>
        private ActiveMILUtility utilityObject;
		/// <summary>
		/// IDE event source objects need a live reference for their handlers to keep firing, and
		/// these fields provide it.
		/// </summary>
		private EnvDTE.SolutionEvents solutionEvents;
        private EnvDTE.ProjectItemsEvents solutionItemsEvents;

		/// <summary>Implements the constructor for the Add-in object.</summary>
		public Connect()
		{

		}

        /// <summary>
        /// Checks if the ActiveMIL toolbar is present in the IDE.
        /// This function is needed because the few first time the IDE is 
        /// used after the installation of the ActiveMIL add-in 
        /// the reinstall the toolbar and commands.
        /// </summary>
        /// <returns>True if the toolbar and menu command is present.</returns>
        private bool IsActiveMILToolbarPresent()
        {
            bool ToolbarFound;
            bool CommandFound;

            ToolbarFound = false;
            CommandFound = false;
            // Any exception while enumerating is swallowed, which keeps whatever was found up to
            // that point.
            try
            {
                // Searching ActiveMIL toolbar.
                foreach (object objCommandBar in ((Microsoft.Office.Core._CommandBars)applicationObject.CommandBars))
                {
                    // as gives null for an entry that is not a CommandBar, and the Name access
                    // then throws into the catch.
                    Microsoft.Office.Core.CommandBar commandBar = objCommandBar as Microsoft.Office.Core.CommandBar;
                    // Only the exact name "ActiveMIL" counts here, while RemoveActiveMILCommandBar
                    // also removes "ActiveMIL toolbar".
                    if (commandBar.Name == "ActiveMIL")
                    {
                        ToolbarFound = true;
                        break;
                    }
                }

                // Searching ActiveMIL Menus.
                foreach (EnvDTE.Command Cmd in applicationObject.Commands)
                {
                    // Finding either of the two commands is enough.
                    if (Cmd.Name == "ActiveMILAddIns.Connect.ActiveMILDefaults" || Cmd.Name == "ActiveMILAddIns.Connect.ActiveMILHelp")
                    {
                        CommandFound = true;
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
            }

            if (CommandFound == false)
            {
                // Menus have not been found.
                // The Toolbar is not present even if it has been found.
                return false;
            }

            // True only when a command and the toolbar were both found.
            return ToolbarFound;
        }

        /// <summary>
        /// Remove ActiveMIL toolbar, control and menu from the IDE.
        /// </summary>
        private void RemoveActiveMILCommandBar()
        {
            try
            {
                // Removing the toolbar.
                foreach (object objCommandBar in ((Microsoft.Office.Core._CommandBars)applicationObject.CommandBars))
                {
                    Microsoft.Office.Core.CommandBar commandBar = objCommandBar as Microsoft.Office.Core.CommandBar;
                    if (commandBar.Name == "ActiveMIL toolbar" || commandBar.Name == "ActiveMIL")
                    {
                        applicationObject.Commands.RemoveCommandBar(commandBar);
                    }
                }

                // Removing the menu commands
                foreach (EnvDTE.Command Cmd in applicationObject.Commands)
                {
                    // Deletes each command with either of the two names.
                    if (Cmd.Name == "ActiveMILAddIns.Connect.ActiveMILDefaults" || Cmd.Name == "ActiveMILAddIns.Connect.ActiveMILHelp")
                    {
                        Cmd.Delete();
                    }
                }
            }
            catch (System.Exception ex)
            {

                // Shows the first error and stops, and any later bars or commands stay in place.
                MessageBox.Show("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Asks once per project. On Yes, it replaces each listed reference by removing it and
        /// adding the ActiveX reference again at the registered version.
        /// </summary>
        private void UpdateReferenceVersion(VSLangProj.VSProject AMILVSProject, ArrayList AMILRefListToUpdate)
        {
            string strMsg;
            DialogResult Rep;

            strMsg = "A new version of ActiveMIL has been installed since the last time the '" + AMILVSProject.Project.Name;
            strMsg += "' project was open. ActiveMIL References need to be updated in order to make your application ";
            strMsg += "work correctly. Do you want to update the ActiveMIL References?";

            // Yes is the default button, and both No and Cancel leave the references unchanged.
            Rep = MessageBox.Show(strMsg, "ActiveMIL Add-in - Reference Update", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            try
            {
                if (Rep == System.Windows.Forms.DialogResult.Yes)
                {
                    // Each entry is a boxed ReferenceToUpdateType, which is unboxed to a copy
                    // below.
                    foreach (Object tmp in AMILRefListToUpdate)
                    {
                        ReferenceToUpdateType Ref;
                        string strType;
                        string Msg;

                        Ref = (ReferenceToUpdateType)tmp;

                        try
                        {
                            // The wrapper tool is chosen from the old reference's Identity. One
                            // containing "aximp" is re-added with aximp and any other with tlbimp,
                            // so the new wrapper kind matches the old one.
                            if (Ref.AMILRef.Identity.IndexOf("aximp") == -1)
                            {
                                strType = "tlbimp";
                            }
                            else
                            {
                                strType = "aximp";
                            }
                        }
                        catch (System.Exception ex)
                        {
                            Msg = "Error while searching the wrapper tools for reference library " + Ref.strLibraryID;
                            Msg += " version " + Ref.AMILRef.Version + ":" + ex.Message;
                            throw new System.Exception(Msg);
                        }

                        // Remove the active X reference
                        try
                        {
                            // The reference is removed first, so if AddActiveX then fails, the
                            // project is left without this reference.
                            Ref.AMILRef.Remove();
                        }
                        catch (System.Exception ex)
                        {
                            Msg = "Error while removing ActiveX reference (" + strType.ToUpper().Trim() + ".exe) for library " + Ref.strLibraryID;
                            Msg += " version " + Ref.AMILRef.Version + ":" + ex.Message;
                            throw new System.Exception(Msg);
                        }


                        // Add a new active X reference
                        int Major = Ref.RegisteredMajorVersion;
                        int Minor = Ref.RegisteredMinorVersion;
                        try
                        {
                            // Adds the library by ID and registered version with locale 0, using
                            // the chosen wrapper tool, and then refreshes the project.
                            AMILVSProject.References.AddActiveX(Ref.strLibraryID, Major, Minor, 0, strType);
                            AMILVSProject.Refresh();
                        }
                        catch (System.Exception ex)
                        {
                            Msg = "Error while adding ActiveX reference (" + strType.ToUpper().Trim() + ".exe) for library " + Ref.strLibraryID;
                            Msg += " for version " + Major + "." + Minor + ":" + ex.Message;
                            throw new System.Exception(Msg);
                        }
                    }

                }
            }
            catch (System.Exception ex)
            {
                // A failure on any reference stops the loop, so later references in the list keep
                // their old versions. The message also shows the source, the target site and the
                // stack trace.
                string strMsgEx;
                strMsgEx = "An error occur while updating reference version: " + ex.Message;
                strMsgEx = strMsgEx + "\nSource: " + ex.Source;
                strMsgEx += "\nTarget site:" + ex.TargetSite;
                strMsgEx = strMsgEx + "\nStackFrame:\n" + ex.StackTrace;
                MessageBox.Show(strMsgEx, "ActiveMIL Add-In - Reference update");
            }
        }

        /// <summary>
        /// One out-of-date reference: the project reference itself, the version read from the
        /// registry and the matched type library ID.
        /// </summary>
        private struct ReferenceToUpdateType
        {
            public VSLangProj.Reference AMILRef;
            public int RegisteredMajorVersion;
            public int RegisteredMinorVersion;
            public string strLibraryID;
        };

        /// <summary>
        /// Runs over every project in the solution, not only the one an event names, and checks
        /// only C# and VB projects.
        /// </summary>
        private void CheckReferenceVersion()
        {
            try
            {
                foreach (EnvDTE.Project ProjectsTmp in applicationObject.Solution.Projects)
                {
                    if (ProjectsTmp.Kind == VSLangProj.PrjKind.prjKindCSharpProject || ProjectsTmp.Kind == VSLangProj.PrjKind.prjKindVBProject)
                    {

                        VSLangProj.VSProject vsProject = (VSLangProj.VSProject)ProjectsTmp.Object;

                        bool FoundAMILReference;
                        int RegisteredMajorVersion;
                        int RegisteredMinorVersion;
                        ReferenceToUpdateType RefToUpdateTmp;
                        ArrayList AMILReferenceToUpdate = new ArrayList();
                        string strGUIDRef;

                        FoundAMILReference = false;
                        // For each matching reference, GetOCXVersionFromLIBID overwrites these
                        // start values before the comparison.
                        RegisteredMajorVersion = ActiveMILUtility.ACTIVEMIL_MAJOR_VERSION;
                        RegisteredMinorVersion = ActiveMILUtility.ACTIVEMIL_MINOR_VERSION;

                        // Check all project references looking for ActiveMIL one.
                        foreach (Reference RefTmp in vsProject.References)
                        {
                            // Check if the reference is from a external library
                            if (RefTmp.Type == prjReferenceType.prjReferenceTypeActiveX)
                            {
                                // Check if it is an ActiveMIL reference
                                strGUIDRef = GetGUIDForReferenceIdentity(RefTmp.Identity);
                                // Only the listed type library IDs are acted on, and other ActiveX
                                // references match no case and are skipped.
                                switch (strGUIDRef)
                                {
                                    case ActiveMILUtility.LIBID_MILOCX:
                                    case ActiveMILUtility.LIBID_MILBLOBANALYSISOCX:
                                    case ActiveMILUtility.LIBID_MILCALIBRATIONOCX:
                                    case ActiveMILUtility.LIBID_MILCHARACTERRECOGNITIONOCX:
                                    case ActiveMILUtility.LIBID_MILCODEOCX:
                                    case ActiveMILUtility.LIBID_MILCODEREADEROCX:
                                    case ActiveMILUtility.LIBID_MILEDGEFINDEROCX:
                                    case ActiveMILUtility.LIBID_MILIMAGEPROCESSINGOCX:
                                    case ActiveMILUtility.LIBID_MILMEASUREMENTOCX:
                                    case ActiveMILUtility.LIBID_MILMODELFINDEROCX:
                                    case ActiveMILUtility.LIBID_MILPATTERNMATCHINGOCX:
                                    case ActiveMILUtility.LIBID_MILSTRINGREADEROCX:
                                    case ActiveMILUtility.LIBID_MILREGISTRATIONOCX:
                                    case ActiveMILUtility.LIBID_MILMETROLOGYOCX:
                                        // Throws if the registry version can't be read, and the
                                        // outer catch then ends the scan of all remaining
                                        // projects.
                                        utilityObject.GetOCXVersionFromLIBID(strGUIDRef, ref RegisteredMajorVersion, ref RegisteredMinorVersion);
                                        // Any difference, older or newer, marks the reference.
                                        // Example: a reference at 8.0 against a registered 9.1 is
                                        // listed for update.
                                        if (RefTmp.MajorVersion != RegisteredMajorVersion || RefTmp.MinorVersion != RegisteredMinorVersion)
                                        {
                                            FoundAMILReference = true;
                                            RefToUpdateTmp.AMILRef = RefTmp;
                                            RefToUpdateTmp.RegisteredMajorVersion = RegisteredMajorVersion;
                                            RefToUpdateTmp.RegisteredMinorVersion = RegisteredMinorVersion;
                                            RefToUpdateTmp.strLibraryID = strGUIDRef;
                                            // The struct is copied into the list, so reusing
                                            // RefToUpdateTmp for the next reference does not
                                            // change entries already added.
                                            AMILReferenceToUpdate.Add(RefToUpdateTmp);
                                        }
                                        break;

                                }
                            }
                        }

                        // The prompt appears only for projects with at least one mismatched
                        // reference.
                        if (FoundAMILReference == true)
                        {
                            UpdateReferenceVersion(vsProject, AMILReferenceToUpdate);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                string strMsgEx;
                strMsgEx = "An error occur while updating reference version: " + ex.Message;
                strMsgEx = strMsgEx + "\nSource: " + ex.Source;
                strMsgEx += "\nTarget site:" + ex.TargetSite;
                strMsgEx = strMsgEx + "\nStackFrame:\n" + ex.StackTrace;
                MessageBox.Show(strMsgEx, "ActiveMIL Add-In - Reference update");
            }

        }

        /// <summary>
        /// Retrieve the GUID for a VS reference library.
        /// </summary>
        /// <param name="RefIdentity">Reference library Identity string.</param>
        /// <returns>GUID part of the reference library identity</returns>
        private string GetGUIDForReferenceIdentity(string RefIdentity)
        {

            try
            {
                // A braced GUID is 38 characters, 36 plus the two braces. A shorter identity makes
                // Substring throw, and that is rethrown with the identity in the message.
                return RefIdentity.Substring(0, 38);
            }
            catch (System.Exception ex)
            {
                string Msg;
                Msg = "Error while searching the ActiveX LIBID for reference Identity " + RefIdentity + ": " + ex.Message;
                throw new System.Exception(Msg);
            }
        }

        /// <summary>
        /// Occurs when the collection of add-ins has changed.
        /// </summary>
        /// <param name="custom">An array of context-sensitive values.</param>
        public void OnAddInsUpdate(ref System.Array custom)
        {

        }

        /// <summary>
        /// Occurs after all add-ins are fully loaded and UI has been established.
        /// </summary>
        /// <param name="custom">An array of context-sensitive values.</param>
        public void OnStartupComplete(ref System.Array custom)
        {

        }

        /// <summary>
        /// Occurs when the host application is about to close.
        /// </summary>
        /// <param name="custom">An array of context-sensitive values.</param>
        public void OnBeginShutdown(ref System.Array custom)
        {

        }

        /// <summary>
        /// Handles only the default execute option and the two command names, and anything else
        /// leaves handled false.
        /// </summary>
        void EnvDTE.IDTCommandTarget.Exec(string CmdName, EnvDTE.vsCommandExecOption ExecuteOption, ref object VariantIn, ref object VariantOut, ref bool handled)
        {
            handled = false;
            if (ExecuteOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
            {
                if (CmdName == "ActiveMILAddIns.Connect.ActiveMILDefaults")
                {
                    // Handle the command.
                    handled = true;
                    utilityObject.ShowMILConfig();
                    return;
                }

                if (CmdName == "ActiveMILAddIns.Connect.ActiveMILHelp")
                {
                    // Handle the command.
                    handled = true;
                    utilityObject.ShowActiveMILHelp();
                    return;
                }
            }
        }


        void EnvDTE.IDTCommandTarget.QueryStatus(string CmdName, EnvDTE.vsCommandStatusTextWanted NeededText, ref EnvDTE.vsCommandStatus StatusOption, ref object CommandText)
        {
            StatusOption = vsCommandStatus.vsCommandStatusUnsupported;

            // Requests for the command name get an empty string.
            if (NeededText == EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedName)
            {
                CommandText = "";
            }
            if (NeededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
            {
                if (CmdName == "ActiveMILAddIns.Connect.ActiveMILDefaults" || CmdName == "ActiveMILAddIns.Connect.ActiveMILHelp")
                {
                    // Enabled and supported are combined as flags, so both commands show as
                    // available, and every other name stays unsupported.
                    StatusOption = vsCommandStatus.vsCommandStatusEnabled + (int)vsCommandStatus.vsCommandStatusSupported;
                }
                else
                {
                    StatusOption = vsCommandStatus.vsCommandStatusUnsupported;
                }
            }
        }

        /// <summary>
        /// Each of these three handlers rechecks the whole solution rather than only the opened
        /// solution, the added project or the added item.
        /// </summary>
        public void Opened()
        {
            CheckReferenceVersion();
        }

        public void ProjectAdded(EnvDTE.Project project)
        {
            CheckReferenceVersion();
        }

        public void SolutionItemsEvents_ItemAdded(EnvDTE.ProjectItem projectItem)
        {
            CheckReferenceVersion();
        }
    }
}
