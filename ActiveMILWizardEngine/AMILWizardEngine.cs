using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.InteropServices;
using EnvDTE;
using VSLangProj;

namespace ActiveMILWizardEngine
{
	/// <summary>
	/// AMILWizardEngine is an IDTWizard. Its job is to copy and/or modify template file(s) then add
	/// it/them to a VStudio project.
	/// </summary>
	[ProgId("Matrox.ActiveMIL.AddIn.WizardEngine.8.0")]
	public class AMILWizardEngine : IDTWizard
	{
		
		// AMILWizardEngine Class
		// Enums and structures
		public enum ProjectLanguage
		{
			vb=0,
			cs,
			vc,
			managevc
		};
		// Enum sent to wizard from Vstudio's customParam
		public enum TemplateFileMode
		{
			Folder = 0,
			Template,
			CopyOnly,
			TemplateToOpen,
			CopyToOpen,
		};
		public struct TemplateFileDefinitionStruct
		{
			// file name (!!!name of directory in template tree)
			public string fileName;	
			// how the file is rendered and whether it is opened
			public TemplateFileMode fileMode;
		};

		// Visual Studio automation object
		private EnvDTE.DTE appObject;

		// Indicated the action  taken by the user in Vstudion (New Solution? New Project?, Add
		// to Project?,...)
		private String wizardType;
        private String wizardName;
        // Assembly GUID used to create unique type names for compatible objects
        private Guid assemblyGUID;

		// Those paramters are sent by Vstudio to define the project
		private String projectName;
		private EnvDTE.ProjectItems projectItems;
		private String localDirectory;
		private String installationDirectory;
		private bool fExclusive;
		private String solutionName;

		// If true no message or input from user are expected
		private bool silent;

		// Folders, template files and references read from the custom parameters
		private ArrayList ArrayOfFolderToAdd = new ArrayList();
		private ArrayList ArrayOfTemplateFile = new ArrayList();
		private ArrayList ArrayOfReference = new ArrayList();


		// MIL installation path
		private String milPath;

		// item name sent by vstudio (mostly unused value)
		private String itemName;

		// templat files used for the creation of the project
		private String templateProjectFile;

		// language selected, currently vb,cs and vc
		private ProjectLanguage templateLanguage;

		// template caption used (for example "HelloWorld" used to name project and generic class)
		private String templateCaption;

        private bool supportDigitizer;


		public AMILWizardEngine()
		{
		
		}

		/// <summary>
		/// Called by Visual Studio. The layout of ContextParams depends on the wizard type in
		/// ContextParams[0]. CustomParams holds the NAME=value lines. retval is set only for an
		/// unknown wizard type.
		/// </summary>
		public void Execute(Object Application, IntPtr hwndOwner, ref Object[] ContextParams, ref Object[] CustomParams, ref wizardResult retval)
		{
			// Fill Application var
			appObject = (EnvDTE.DTE) Application;
			
			// Find out which wizard method is called
			wizardType = ((String)ContextParams[0]).ToUpper();
			
			// Read Vstudio custom parameters.
			ReadCustomParameters(CustomParams);

			// Find out MilPath and Digitizer Support
			milPath = GetMilDirectory();
			supportDigitizer = IsDigitizerSupported();

			if (wizardType == EnvDTE.Constants.vsWizardNewProject)		// new project
				// Create a solution file
			{

				// retrieve Vstudio custom parameters.
				projectName = (String)ContextParams[1];
				// New-project layout: 1 name, 2 local directory, 3 installation directory, 4
				// exclusive (create a new solution), 5 solution name, 6 silent.
				localDirectory = (String)ContextParams[2];
				installationDirectory = (String)ContextParams[3];
				fExclusive = (bool)ContextParams[4];
				solutionName = (String)ContextParams[5];
				silent = (bool)ContextParams[6];
				
				AddSolution();
			}
			else if (wizardType == EnvDTE.Constants.vsWizardAddItem ||
				wizardType == EnvDTE.Constants.vsWizardAddSubProject)
				
			{
				
				// retrieve VStudio custom parameters.
				projectName = (String)ContextParams[1];
				// The add-item and add-subproject layout differs: index 2 is the target
				// ProjectItems and index 4 is the item name.
				projectItems = (EnvDTE.ProjectItems) ContextParams[2];
				localDirectory = (String)ContextParams[3];
				itemName = (String)ContextParams[4];
				installationDirectory = (String)ContextParams[5]; 
				silent = (bool)ContextParams[6];
				
				if (wizardType == EnvDTE.Constants.vsWizardAddSubProject)	// project
				{
					AddProject();
				}
				else																	// item
				{
					AddItem();
				}
			}
			else
			{
                retval = EnvDTE.wizardResult.wizardResultFailure;
			}
		}

		// Create a new solution
		public void AddSolution()
		{
			// Read the current setting of SuppressUI so we can restore it later.
			bool bCurrentSuppressUIState = appObject.SuppressUI;
			// Set the SuppressUI property to false
			appObject.SuppressUI = false;
			// Records whether a solution was created here, which decides where the solution is
			// saved at the end.
			bool bSolution = false;

			// Create a new GUID to identify the assembly so that the new component 
			// types don't clash with other compatible objects that run concurrently with this one.
			assemblyGUID = Guid.NewGuid();

			// Add project directory
			Directory.CreateDirectory(localDirectory);

			// Add needed subdirectory
			foreach (String folderName in ArrayOfFolderToAdd)
			{
				// ADDFOLDER names are relative to localDirectory. CreateDirectory also creates
				// missing parents and accepts folders that already exist.
				Directory.CreateDirectory(localDirectory + @"\" + folderName);
			}

			// Build Directory where source code resides
			String sourcePath = GetTemplatePath();
			// Build Project Path from source file path
			String sourceFile = sourcePath + templateProjectFile;
				
			// When exclusive, a new solution named after the project is created; otherwise the
			// project joins the solution already open.
			if (fExclusive)
			{
				// First Create Solution if selected from Vstudio
				appObject.Solution.Create(localDirectory, projectName);
				bSolution = true;
			}
                
			// Add Project to solution
			EnvDTE.Project project = appObject.Solution.AddFromTemplate(sourceFile, localDirectory, projectName + GetProjectExtension(),false);
			// A VB project named "Demo" gets the startup object "Demo.Demo", so the VB template
			// must name its namespace and class after the project.
			if (templateLanguage == ProjectLanguage.vb)
			{
				project.Properties.Item("StartupObject").Value = projectName + "." + projectName;
			}
			// Write project to file
			try
			{
				project.SaveAs(localDirectory + @"\" + projectName + GetProjectExtension());
			}
			catch (Exception)
			{
			}
				
			VSLangProj.VSProject vsProject1 = (VSLangProj.VSProject)project.Object;
			// Add Active MIL references to project
			AddActiveMILReference(vsProject1.References);
			// Add needed file to project
			AddTemplateFilesToProject(project.ProjectItems, sourcePath, projectName, assemblyGUID.ToString());
				
			// A new solution is saved beside the project as <name>.sln, with blanks trimmed;
			// otherwise the open solution is saved to its current file.
			if (bSolution)
			{
				// if multiple project save solution
				appObject.Solution.SaveAs(localDirectory.Trim() + @"\" + projectName.Trim() + @".sln");
			}
			else
			{
				appObject.Solution.SaveAs(appObject.Solution.FileName);
			}

			// Restore original value.
			appObject.SuppressUI = bCurrentSuppressUIState;
		}
		
		/// <summary>
		/// Works like AddSolution but never creates a solution, so the project always joins the
		/// open one.
		/// </summary>
		public void AddProject()
		{
			fExclusive = false;
			// add a project to an existing solution
			AddSolution();
		}
		
		/// <summary>
		/// Here itemName, not projectName, replaces the template caption in file names and tokens.
		/// </summary>
		public void AddItem()
		{
			// Read the current setting of SuppressUI so we can restore it later.
			bool bCurrentSuppressUIState = appObject.SuppressUI;
			// Set the SuppressUI property to false
			appObject.SuppressUI = false;
			String sourcePath;
			VSLangProj.VSProject vsProject1;


			// Add Item to a project
			sourcePath = GetTemplatePath();
			
			// Create a new GUID to identify the assembly so that the new component 
			// types don't clash with other compatible objects that run concurrently with this one.
			assemblyGUID = Guid.NewGuid();

			// Add Active MIL references to project
			vsProject1 = (VSLangProj.VSProject)projectItems.ContainingProject.Object;
			// References go to the project that contains projectItems.
			AddActiveMILReference(vsProject1.References);

			// Add needed file to project
			AddTemplateFilesToProject(projectItems, sourcePath, itemName, assemblyGUID.ToString());

			// Restore original value.
			appObject.SuppressUI = bCurrentSuppressUIState;
		}

		public void AddActiveMILReference (VSLangProj.References refManager)
		{
			double fMilVersion;
			int hApplication;
			int iMajorVersion;
			int iMinorVersion;

			foreach (String refName in ArrayOfReference)
			{
				fMilVersion = 0;
				hApplication = 0;

				// A quiet MIL application exists only around the version inquiry. It is freed only
				// if the allocation returned an id.
				MILExport.MappAlloc(MILExport.M_QUIET, ref hApplication);
				MILExport.MappInquire (MILExport.M_VERSION, ref fMilVersion);
				if (hApplication != 0)
				{
					MILExport.MappFree(hApplication);
				}

				// Splits the version into a major number and one minor digit: 9.1 gives 9 and 1.
				// Rounding is needed because (9.1 - 9) * 10 is 0.99999... as a double and would
				// truncate to 0.
				iMajorVersion = (Int32)fMilVersion;
				iMinorVersion = ((Int32)Math.Round((fMilVersion - iMajorVersion) * 10.0));

				// Uses locale 0. The first call uses the default wrapper; the second asks for the
				// aximp ActiveX-control wrapper as well.
				refManager.AddActiveX(refName, iMajorVersion, iMinorVersion, 0, "");
				// for some dll we need the ax_ assembly as well
				refManager.AddActiveX(refName, iMajorVersion, iMinorVersion, 0, "aximp"); 
			}
		}
		
		// for each template file read from the custom parameters, render it in the Vsproject folder
		public void AddTemplateFilesToProject(EnvDTE.ProjectItems prjItems, String templatePath, String objectName, String strGUID)
		{
			EnvDTE.ProjectItem prjItem;
			// Entries keep the order of the custom parameters. A Folder entry matches neither
			// branch and is skipped.
			foreach (TemplateFileDefinitionStruct tfds in ArrayOfTemplateFile)
			{
				if (tfds.fileMode == TemplateFileMode.Template ||
					tfds.fileMode == TemplateFileMode.TemplateToOpen)
				{
					// render the files to the local systems and obtain created files path
					String renderedFilePath = RenderFiles(templatePath, tfds.fileName, objectName, strGUID);
					prjItem = prjItems.AddFromFile(renderedFilePath);
					// the first file (containing the form) is open to get the focus
					if ( tfds.fileMode == TemplateFileMode.TemplateToOpen)
					{
						// Opens the item in designer view and activates it. With several *ToOpen
						// entries, the last one opened ends up active.
						prjItem.Open(EnvDTE.Constants.vsViewKindDesigner).Activate();
					}
				}
				else if (tfds.fileMode == TemplateFileMode.CopyOnly ||
					tfds.fileMode == TemplateFileMode.CopyToOpen)
				{
					String sourceFileName = templatePath + tfds.fileName;
					// Only the caption in the name changes: with caption "ActiveMILTemplate" and
					// objectName "Demo", "ActiveMILTemplate.cs" becomes localDirectory\Demo.cs.
					// Any subfolder in the name must already exist.
					String destinationFileNamePath = tfds.fileName.Replace(templateCaption, objectName);
					destinationFileNamePath = localDirectory + "\\" + destinationFileNamePath;
					// copy and overwrite existing file
					System.IO.File.Copy(sourceFileName, destinationFileNamePath, true);

					// The copy overwrites an existing file, whereas a rendered file must not exist
					// yet.
					prjItem = prjItems.AddFromFile(destinationFileNamePath);
					// the first file (containing the form) is open to get the focus
					if ( tfds.fileMode == TemplateFileMode.CopyToOpen)
					{
						prjItem.Open(EnvDTE.Constants.vsViewKindDesigner).Activate();
					}
				}
			}
		}


		// render files int the templatePath to a localPath
		public String RenderFiles(String templatePath, String templateFile, String projectName)
		{
			// Without a GUID, the GUID_ASSEMBLY token is replaced by an empty string.
			return RenderFiles (templatePath, templateFile, projectName, "");
		}
		public String RenderFiles(String templatePath, String templateFile, String projectName, String guid)
		{
			String inFileName = templatePath + templateFile;
			// templateCaption must be set through TEMPLATECAPTION, because String.Replace throws
			// on a null or empty search string.
			String outFileName = templateFile.Replace(templateCaption, projectName);
			outFileName = localDirectory + "\\" + outFileName;
			// set input file
			FileStream inFile = new FileStream(inFileName,FileMode.Open,FileAccess.Read);
			StreamReader inStream = new StreamReader(inFile);

			// load file in memory, replace token and write it to new file
			String sourceFile;
			sourceFile = inStream.ReadToEnd();

			inStream.Close();
			inFile.Close();
			// No token contains another, so the order of these replacements does not change the
			// result.
			sourceFile = ReplaceToken (sourceFile, "[!output SAFE_CLASS_NAME]", projectName);
			sourceFile = ReplaceToken (sourceFile, "[!output SAFE_CLASS_NAME_UPPERCASE]", projectName.ToUpper());
			sourceFile = ReplaceToken (sourceFile, "[!output GUID_ASSEMBLY]", guid);
	        // Exactly one variant survives. The other block is removed together with its markers,
	        // and only the markers of the kept block are stripped, leaving their lines empty.
	        if (!IsDigitizerSupported())
			{
				// The tags are regex patterns, hence the escaped brackets and exclamation marks.
				sourceFile = DeleteLinesBetween(sourceFile, @"\[\!beginnot DIGITIZERDECLARE\]",@"\[\!endnot DIGITIZERDECLARE\]");
				sourceFile = ReplaceToken (sourceFile, "[!beginnot NODIGITIZERDECLARE]", "");
				sourceFile = ReplaceToken (sourceFile, "[!endnot NODIGITIZERDECLARE]", "");
				
			}
			else
			{
				sourceFile = DeleteLinesBetween(sourceFile, @"\[\!beginnot NODIGITIZERDECLARE\]",@"\[\!endnot NODIGITIZERDECLARE\]");
				sourceFile = ReplaceToken (sourceFile, "[!beginnot DIGITIZERDECLARE]", "");
				sourceFile = ReplaceToken (sourceFile, "[!endnot DIGITIZERDECLARE]", "");
			}

			// CreateNew throws IOException when the output file already exists.
			FileStream outFile = new FileStream(outFileName,FileMode.CreateNew,FileAccess.Write);
			StreamWriter outStream = new StreamWriter(outFile);

			outStream.Write(sourceFile);
			outStream.Close();
			outFile.Close();

			return outFileName;
		}

		private String ReplaceToken(String strFile, String strToken, String strNewTokenValue)
		{
			return strFile.Replace(strToken , strNewTokenValue);
		}

		// delete the tags strBeginTag and strEndTag and everything between them
		private String DeleteLinesBetween(String strFile, String strBeginTag, String strEndTag)
		{
			// The lazy match with Singleline lets '.' span line breaks and pairs each begin tag
			// with the nearest following end tag, so several blocks are removed separately. A
			// begin tag without an end tag stays in place.
			String strRegex = strBeginTag + ".*?" + strEndTag;

			Regex regEx = new Regex(strRegex,RegexOptions.Singleline);
			return regEx.Replace(strFile,"");
		}
		
		// copy each param read from Vstudio and parse parameters
		public bool ReadCustomParameters( Object[] customParams)
		{
			// Names are compared trimmed and uppercased, values are trimmed, and unknown names are
			// ignored.
			for (int i = 0 ; i < customParams.Length; i++)
			{
				char[] sepArray = new char[]{'='};
				String[] strArray =  null;														   

				TemplateFileDefinitionStruct tfds;
				// Splits at the first '=' only, so a value may itself contain '='. A parameter
				// without '=' has no strArray[1] and throws IndexOutOfRangeException.
				strArray = ((String)customParams[i]).Split(sepArray,2);
				//******Main Wizard Type Name******
				String strName = strArray[0].ToUpper().Trim();
				String strValue = strArray[1].Trim();
					
				// A repeated scalar key keeps its last value; list keys accumulate in order.
				if (strName == "AMILLANGUAGE")
				{
					templateLanguage = GetProjectLanguageFromString(strValue.ToUpper());
				}
				else if (strName == "WIZARD_NAME")
				{
					wizardName = strValue;				
				}

				//******Add Folder List******
				else if (strName == "ADDFOLDER")
				{
					ArrayOfFolderToAdd.Add(strValue);
				}
				
				//******File List******
				else if (strName == "FILE")
				{
					tfds.fileName = strValue;
					tfds.fileMode = TemplateFileMode.Template;
					// tfds is a struct, so Add stores a boxed copy and reusing the variable leaves
					// earlier entries unchanged.
					ArrayOfTemplateFile.Add(tfds);
				}
                
				//******File List - Copy Only******
				else if (strName == "FILECOPYONLY")
				{
					tfds.fileName = strValue;
					tfds.fileMode = TemplateFileMode.CopyOnly;
					ArrayOfTemplateFile.Add(tfds);
				}

				//******File List - Open File******
				else if (strName == "FILE_AND_OPEN")
				{
					tfds.fileName = strValue;
					tfds.fileMode = TemplateFileMode.TemplateToOpen;
					ArrayOfTemplateFile.Add(tfds);
				}
                
				//******File List - Copy Only - Open File******
				else if (strName == "FILE_COPY_AND_OPEN")
				{
					tfds.fileName = strValue;
					tfds.fileMode = TemplateFileMode.CopyToOpen;
					ArrayOfTemplateFile.Add(tfds);
				}

				//******Project File List******
				else if (strName == "PROJECTFILE")
				{
					templateProjectFile = strValue;
				}

				//******Template Caption******
				else if (strName == "TEMPLATECAPTION")
				{
					templateCaption = strValue;
				}

				//******References List******
				else if (strName == "ADD_REFERENCE")
				{
					ArrayOfReference.Add(strValue);
				}

			}
			return true;
		}


		// return the member of enum corresponding to a string language name
		public ProjectLanguage GetProjectLanguageFromString(String language)
		{
			// Expects an uppercased name. Anything else gives vb, so managevc is never chosen from
			// a parameter.
			if (language == "VB")
				return ProjectLanguage.vb;
			else if (language == "VC")
				return ProjectLanguage.vc;
			else if (language == "CS")
				return ProjectLanguage.cs;
			return ProjectLanguage.vb;
		}

		// Return the project name according to the template language selected
		public string GetProjectName()
		{
			switch (templateLanguage)
			{
				case ProjectLanguage.cs:
					return projectName + ".csproj";
				
				case ProjectLanguage.vb:
					return projectName + ".vbproj";
				case ProjectLanguage.vc:
					return projectName + ".vcproj";
			}
			return "ActiveMILApplication.vbproj";
		}

		public string GetProjectFileName()
		{
			return "ActiveMILTemplate" + GetProjectExtension();
		}
		
		public string GetFormFileName()
		{
			return "ActiveMILTemplate" + GetFormExtension();
		}

		public string GetFormResxFileName()
		{
			return "ActiveMILTemplate.resx";
		}		
		
		public string GetFormExtension()
		{
			switch (templateLanguage)
			{
				case ProjectLanguage.cs:
					return ".cs";
				
				case ProjectLanguage.vb:
					return ".vb";
				case ProjectLanguage.vc:
					return ".cpp";
			}
			return "";
		}

		public string GetProjectExtension()
		{
			switch (templateLanguage)
			{
				case ProjectLanguage.cs:
					return ".csproj";
				
				case ProjectLanguage.vb:
					return ".vbproj";
				case ProjectLanguage.vc:
					return ".vcproj";
			}
			// Empty for managevc, which leaves the project file in AddSolution without an
			// extension.
			return "";
		}

		// get the path for the right template using the MIL installation path and the language to build
		// the path.
		public string GetTemplatePath()
		{
			// milPath is concatenated directly, so it must end with a separator: "C:\MIL\" gives
			// "C:\MIL\ActiveMil\Containers\...". managevc gets no language folder.
			String templatePath = milPath + "ActiveMil\\Containers\\VStudio.NET\\Template\\";

			switch (templateLanguage)
			{
				case ProjectLanguage.cs:
					templatePath =  templatePath + "VC#\\VC#Wizards\\" + wizardName + "\\";
					break;
				case ProjectLanguage.vb:
					templatePath =  templatePath + "Vb7\\VBWizards\\" + wizardName + "\\";
					break;
				case ProjectLanguage.vc:
					templatePath =  templatePath + "Vc7\\VCWizards\\" + wizardName + "\\";
					break;
			}

			return templatePath;
		}

		// Type of inquire:
		// M_REG_DEF_BOARD_NAME:        The default board name found in the registry (used by MsysAlloc()).
		// M_REG_DEF_SYSTEM_NAME:       The default acquisition system name (used by MsysAlloc()).
		// M_REG_DEF_SYSTEM_DISPLAYABLE_NAME:
		//                              The default acquisition system name (used by MsysAlloc()).
		// M_REG_DEF_SYSTEM_CAN_GRAB :  Indicates if the default acquisition system has grabbing capability.

		private bool IsDigitizerSupported()
		{
			int canGrab = 0;
			MILExport.MappInquire(MILExport.M_REG_DEF_SYSTEM_CAN_GRAB,ref canGrab);
			// Any nonzero result counts as able to grab.
			return (canGrab == 0 ? false : true);
		}


		// get the path where mil is	
		public string GetMilDirectory()
        {
            // The StringBuilder is passed as a writable buffer of its capacity, 512 characters,
            // marshalled as ANSI by default.
            StringBuilder strMilDir = new StringBuilder(512);
            MILExport.MappInquire(MILExport.M_REG_INSTALL_DIR, strMilDir);
            return strMilDir.ToString();
        }

	}



	/// <summary>
	/// MIL structures and VBA enumerations that will be used in this class.
	/// </summary>
	public class MILExport 
	{
		/// <summary>
		/// The license flags are distinct powers of two, so they combine into one mask with OR.
		/// </summary>
		public const int M_LICENSE_LITE           = 1;
		public const int M_LICENSE_DEBUG          = 2;
		public const int M_LICENSE_IM             = 4;
		public const int M_LICENSE_CODE           = 8;
		public const int M_LICENSE_MEAS           = 16;
		public const int M_LICENSE_PAT            = 32;
		public const int M_LICENSE_MOD            = 64;
		public const int M_LICENSE_BGA            = 256;
		public const int M_LICENSE_BLOB           = 512;
		public const int M_LICENSE_CAL            = 1024;
		public const int M_LICENSE_OCR            = 2048;
		public const int M_LICENSE_JPEGSTD        = 4096;
		public const int M_LICENSE_METEOR_II_1394 = 8388608;
		public const int M_LICENSE_EDGE           = 16777216;
		/// <summary>
		/// Application inquiry types are offsets from this base: M_VERSION is 5001 and
		/// M_LICENSE_MODULES is 5037.
		/// </summary>
		public const int M_APP_INQUIRE_SYS_START = 5000;
		public const int M_LICENSE_MODULES     = (M_APP_INQUIRE_SYS_START + 37);
		public const int M_REG_INSTALL_DIR           = 5432;
		public const int M_REG_DEF_BOARD_NAME      = 5401;
		public const int M_REG_DEF_SYSTEM_NAME     = 5402;
		public const int M_REG_DEF_SYSTEM_DISPLAYABLE_NAME = 5403;
		public const int M_REG_DEF_SYSTEM_CAN_GRAB = 5414;
		public const int M_QUIET                      = 0x08000000;
		public const int M_DEFAULT                    = 0x10000000;
		public const int M_DIGITIZER_NUM         =   2004;
		public const int M_VERSION =               (M_APP_INQUIRE_SYS_START + 1);
    
		/*****************************************************************************/
		/*
		* Application global functions.
		*/

		[DllImport("MIL.dll")]
        public static extern int MappInquire(      int InquireType,
                                            StringBuilder UserPtr);
        
        /// <summary>
        /// The overloads pick how the result is marshalled: as text, as an int or as a double.
        /// </summary>
        [DllImport("MIL.dll")]
        public static extern int MappInquire(      int InquireType,
                                        ref int       IdVarPtr);
        [DllImport("MIL.dll")]
        public static extern int MappInquire(   int InquireType,
                                        ref double   IdVarPtr);
        
        [DllImport("MIL.dll")]
        public static extern int MappAlloc(        int  InitFlag,
                                    ref int        ApplicationIdPtr);

        [DllImport("MIL.dll")]
        public static extern int MappFree(int ApplicationId);
        
        [DllImport("MIL.dll")]
        public static extern int MsysAlloc(   string SystemTypePtr,
                                               int   SystemNum,
                                               int   InitFlag,
                                       ref int SystemIdVarPtr);

        [DllImport("MIL.dll")]
        public static extern int MsysInquire(          int   SystemId,
                                                       int   InquireType,
                                               ref     int   ResultPtr);
    


        [DllImport("MIL.dll")]
        public static extern void MsysFree(int SystemId);

	}

}
