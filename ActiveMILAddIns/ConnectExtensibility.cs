using System;
using Extensibility;
using EnvDTE;

namespace ActiveMILAddIns
{
    public partial class Connect
    {
        /// <summary>
        /// Receives notification that the Add-in is being loaded.
        /// Installs the ActiveMIL toolbar and commands when they are missing, the ActiveMIL paths,
        /// the ActiveMIL toolbox tab, and hooks the solution events.
        /// </summary>
        /// <param name="application">Root object of the host application.</param>
        /// <param name="connectMode">Describes how the Add-in is being loaded.</param>
        /// <param name="addInInst">Object representing this Add-in.</param>
        /// <param name="custom">An array of context-sensitive values.</param>
        public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
        {
            applicationObject = (EnvDTE.DTE)application;
            addInInstance = (EnvDTE.AddIn)addInInst;
            utilityObject = new ActiveMILUtility(applicationObject, addInInstance);

            // The toolbar is rebuilt on the one-time UI setup load and on any later load where the
            // ActiveMIL bar is missing.
            if (connectMode == Extensibility.ext_ConnectMode.ext_cm_UISetup || IsActiveMILToolbarPresent() == false)
            {
                object[] contextGUIDS = new object[] { };
                // The status flags are distinct bits, so adding them gives the same value as
                // combining them with OR.
                int commandStatus = (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled;
                EnvDTE.Command command;

                // (Re)installing the toolbar and the menu commands.
                RemoveActiveMILCommandBar();
                object commandBar = applicationObject.Commands.AddCommandBar("ActiveMIL", vsCommandBarType.vsCommandBarTypeToolbar, null, 1);

                command = applicationObject.Commands.AddNamedCommand(addInInstance, "ActiveMILDefaults", "MIL Defaults", "MIL Defaults", true, 0, ref contextGUIDS, commandStatus);
                // The second argument is the position on the bar: Defaults first, Help second.
                command.AddControl(commandBar, 1);

                command = applicationObject.Commands.AddNamedCommand(addInInstance, "ActiveMILHelp", "ActiveMIL Help", "ActiveMIL Help", true, 0, ref contextGUIDS, commandStatus);
                command.AddControl(commandBar, 2);
            }

            // Paths and the toolbox tab are set up on every load, not only when the toolbar is
            // reinstalled.
            utilityObject.AddActiveMILPath();
            utilityObject.CreateActiveMILControlToolbar();

            // The event objects are held in fields, because a COM event source kept only in a
            // local can be collected and its handlers stop firing.
            solutionEvents = applicationObject.Events.SolutionEvents;
            solutionEvents.Opened += new _dispSolutionEvents_OpenedEventHandler(Opened);
            solutionEvents.ProjectAdded += new _dispSolutionEvents_ProjectAddedEventHandler(ProjectAdded);
            solutionItemsEvents = applicationObject.Events.SolutionItemsEvents;
            solutionItemsEvents.ItemAdded += new _dispProjectItemsEvents_ItemAddedEventHandler(SolutionItemsEvents_ItemAdded);
        }

        /// <summary>
        /// Receives notification that the Add-in is being unloaded.
        /// </summary>
        /// <param name="disconnectMode">Describes how the Add-in is being unloaded.</param>
        /// <param name="custom">An array of context-sensitive values.</param>
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
            // Removal matches by target and method, so fresh delegate instances detach the
            // handlers added in OnConnection.
            solutionEvents.Opened -= new _dispSolutionEvents_OpenedEventHandler(Opened);
            solutionEvents.ProjectAdded -= new _dispSolutionEvents_ProjectAddedEventHandler(ProjectAdded);
            solutionItemsEvents.ItemAdded -= new _dispProjectItemsEvents_ItemAddedEventHandler(SolutionItemsEvents_ItemAdded);
        }
    }
}
