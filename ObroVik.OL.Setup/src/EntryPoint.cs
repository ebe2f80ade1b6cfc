/*
 * Runs as a command-line entry point for setup steps. Main reads args[0] as the kind of object or
 * product, args[1] as the operation and, for product commands, args[2] as the step. It then passes
 * the remaining positional arguments to Macroses, FileInstaller, WizardInstaller,
 * AssemblyInstaller or InstallerUtils. Every branch is a separate if rather than an else-if, so a
 * run performs whichever branches match, and an unmatched command does nothing. The shared static
 * VisualStudioVersion flags are filled in before Macroses is called, and Main never creates or
 * shows the form; it returns 1 only for a failed compatibility or component check and 0 otherwise.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ObroVik.OL
{
  /// <summary>
  /// Derives from Form only for the designer members below; all installer work is done by static
  /// members.
  /// </summary>
  internal class EntryPoint : Form
  {
    private System.ComponentModel.IContainer components = null;

    public EntryPoint()
    {
      InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Name = "MainClass";
      this.Text = "Form1";
    }

    /// <summary>
    /// Flag set combined with |=; it starts at vUnknown and is only added to within a run, so each
    /// Set...Version call adds to what earlier calls set.
    /// </summary>
    public static VisualStudioVersion VisualStudioVersion = VisualStudioVersion.vUnknown;
    public static VisualStudioVersion VisualStudioUninstallVersions = VisualStudioVersion.vUnknown;

    private static void VSTOPRE_Install()
    {
    }

    private static void VSTOPRE_Uninstall()
    {
      if (Environment.UserInteractive) MessageBox.Show("VSTOPRE_Uninstall");
    }

    /// <summary>
    /// Finds the install root from this executable's folder: it cuts at the first case-insensitive
    /// "\Bin" and ends the result with exactly one backslash. Example: C:\Tools\Kit\Bin\x86 has
    /// "\Bin" at index 12, so the result is C:\Tools\Kit\. A match at index 0 is not cut because
    /// nPos must be above 0, and with no match the whole folder is kept. The folder is searched with
    /// the system's separator (Mono gives /opt/Kit/Bin, and the result is then /opt/Kit\).
    /// </summary>
    public static string GetTargetDir()
    {
      string targetDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      int nPos = targetDir.IndexOf(Path.DirectorySeparatorChar + "Bin", StringComparison.InvariantCultureIgnoreCase);
      if (nPos > 0)
        targetDir = targetDir.Substring(0, nPos);
      return targetDir.TrimStart('"').TrimEnd('"').TrimEnd('\\') + @"\";
    }

    /// <summary>
    /// Maps the install command's flags to versions: args[2] to args[5] each add one version when
    /// equal to "1". Example: InstallVSTO 1 0 1 adds v2010 and v12. Any other value, or a missing
    /// argument, leaves that version out. Main also reads args[5] as the word "message", and
    /// passing that word means v14 is not added.
    /// </summary>
    public static void SetInstallVisualStudioVersion(string[] args)
    {
      if (args.Length >= 3 && args[2] == "1")
        VisualStudioVersion |= VisualStudioVersion.v2010;
      if (args.Length >= 4 && args[3] == "1")
        VisualStudioVersion |= VisualStudioVersion.v11;
      if (args.Length >= 5 && args[4] == "1")
        VisualStudioVersion |= VisualStudioVersion.v12;
      if (args.Length >= 6 && args[5] == "1")
        VisualStudioVersion |= VisualStudioVersion.v14;
    }
    /// <summary>
    /// Adds every listed version whatever the arguments, so the uninstall path covers all of them
    /// before Macroses.UninstallVSTO runs.
    /// </summary>
    public static void SetUnInstallVisualStudioVersion()
    {
        VisualStudioVersion |= VisualStudioVersion.v2005;
        VisualStudioVersion |= VisualStudioVersion.vVBExpress2005;
        VisualStudioVersion |= VisualStudioVersion.vVCSExpress2005;

        VisualStudioVersion |= VisualStudioVersion.v2008;
        VisualStudioVersion |= VisualStudioVersion.vVBExpress2008;
        VisualStudioVersion |= VisualStudioVersion.vVCSExpress2008;

        VisualStudioVersion |= VisualStudioVersion.v2010;
        VisualStudioVersion |= VisualStudioVersion.vVBExpress2010;
        VisualStudioVersion |= VisualStudioVersion.vVCSExpress2010;

        VisualStudioVersion |= VisualStudioVersion.v11;
        VisualStudioVersion |= VisualStudioVersion.v12;
        VisualStudioVersion |= VisualStudioVersion.v14;
        // UninstallVSTO's registry and template clean-up reads the uninstall set.
        VisualStudioUninstallVersions |= VisualStudioVersion;
   }
    
    /// <summary>
    /// Returns the process exit code: 1 when a compatibility or component check fails, 0 in every
    /// other case, including errors passed to OBDELIXExceptionManager.
    /// </summary>
    [STAThread]
    internal static int Main(string[] args)
    {
      // Set just before a compatibility or component check throws. The catch then shows the
      // message in an error box and returns 1 instead of passing the exception to
      // OBDELIXExceptionManager.
      bool msoObroVikIncompatible = false;
      try
      {
        // With no arguments nothing runs and the exit code is 0.
        if (args.Length == 0) return 0;

        // VSTOPreReq Macroses
        if (string.Compare(args[0], Consts.typeObjectMacros, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
        {
          string targetDir;
            
          // VSTOPreReq: Install
          if (string.Compare(args[1], "InstallVSTO", true, System.Globalization.CultureInfo.InvariantCulture) == 0)        
          {
            targetDir = GetTargetDir();

            SetInstallVisualStudioVersion(args);
            Macroses.InstallVSTO(targetDir);
            // The success box needs more than five arguments with args[5] equal to "message",
            // ignoring case, and an interactive user; it shows args[1] in upper case.
            if (Environment.UserInteractive && args.Length > 5 && args[5].ToUpper() == "message".ToUpper())
              System.Windows.Forms.MessageBox.Show(args[1].ToUpper() + " has been executed successfully.");
          }

          // VSTOPreReq: UnInstall
          if (string.Compare(args[1], "uninstallVSTO", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
          {
            targetDir = GetTargetDir();

            SetUnInstallVisualStudioVersion();
            Macroses.UninstallVSTO(targetDir);
            // For uninstall the optional "message" word is read from args[2], because this command
            // takes no version flags.
            if (Environment.UserInteractive && args.Length > 2 && args[2].ToUpper() == "message".ToUpper())
              System.Windows.Forms.MessageBox.Show(args[1].ToUpper() + " has been executed successfully.");
          }
        }

        // Update Macroses
        if (args[0].ToUpper() == Consts.typeObjectUpdate.ToUpper())
        {
          // Stays false when args[1] names none of OL, XL, WD or PP, so an unknown target shows
          // the failure text instead of success.
          bool breturned = false;
          string message = String.Empty;
 
          // Update Macroses: Update OL Installer 
          if (args.Length == 1)
          {
            // A bare update command with no target falls back to UpdateOL.
            breturned =  Macroses.UpdateOL();
            message = System.Reflection.Assembly.GetExecutingAssembly().FullName + Environment.NewLine + "has updated.";
          }
          if (args.Length >= 2)
          {
            if (args[1].ToUpper() == "OL")
            {
              breturned = Macroses.UpdateOL();
              message = System.Reflection.Assembly.GetExecutingAssembly().FullName + Environment.NewLine + "has updated.";
            }
            if (args[1].ToUpper() == "XL")
            {
              breturned = Macroses.UpdateXL();
              message = System.Reflection.Assembly.GetExecutingAssembly().FullName + Environment.NewLine + "has updated.";
            }
            if (args[1].ToUpper() == "WD")
            {
              breturned = Macroses.UpdateWD();
              message = System.Reflection.Assembly.GetExecutingAssembly().FullName + Environment.NewLine + "has updated.";
            }
            if (args[1].ToUpper() == "PP")
            {
              breturned = Macroses.UpdatePP();
              message = System.Reflection.Assembly.GetExecutingAssembly().FullName + Environment.NewLine + "has updated.";
            }
          }

          // Update Macroses: Display Message (only to an interactive user; a box no one can
          // close would stop the run)
          if (Environment.UserInteractive)
          if (breturned)
          {
            MessageBox.Show(message, Consts.ADXXProductName);
          }
          else
          {
            MessageBox.Show(Consts.ADXXProductName + " has not updated correctly.", Consts.ADXXProductName);
          }
        }

        // VSTO Pre-Requires
        if(args[0].ToUpper() == Consts.productVSTO.ToUpper())
        {
          // VSTO Pre-Requiqires: Installing
          if(args[1].ToUpper() == Consts.operationInstall.ToUpper())
          {
            VSTOPRE_Install();
          }

          // VSTO Pre-Requires: Uninstalling
          if(args[1].ToUpper() == Consts.operationUnInstall.ToUpper())
          {
            VSTOPRE_Uninstall();
          }
        }

        // Product commands: args[0] must equal one of these names, ignoring case. args[1] then
        // selects install or uninstall, args[2] selects the step, and the step's own arguments
        // start at args[3].
        if (args[0].ToUpper() == Consts.productANY.ToUpper() ||
          args[0].ToUpper() == Consts.productSelveRenFormsManager.ToUpper() ||
          args[0].ToUpper() == Consts.productOBDELIXXlFormsManager.ToUpper() ||
          args[0].ToUpper() == Consts.productOBDELIXWdFormsManager.ToUpper() ||
          args[0].ToUpper() == Consts.productOBDELIXPpFormsManager.ToUpper()
          )
        {
          // Macroses Installation
          if (args[1].ToUpper() == Consts.operationInstall.ToUpper())
          {
            // 0: Delete ActivationString with Old Version
            if (args[2].ToUpper() == Consts.typeObjectCheckADXMSOVersion.ToUpper())
            {
              // Old activation data is removed before the compatibility check runs, so it is gone
              // even when the check then fails.
              InstallerUtils.DeleteActivationOldVersion();

              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
              string versionMSOFileRes = args[4];

              string messageMsofileres = "";
              // On failure, the text returned by the check becomes the exception message, and the
              // flag makes Main show it as an error and exit with 1.
              if (!InstallerUtils.CheckObroVikMSOCompatibleVersion(productLang, out messageMsofileres, versionMSOFileRes))
              {
                msoObroVikIncompatible = true;
                throw new Exception(messageMsofileres);
              }
            }

            // 1: DeleteFile
            if (args[2].ToUpper() == Consts.typeObjectDeleteFile.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string fileName = args[3];
              // args[3] is the full path; a file that is not there is only logged and does not
              // fail the step.
              FileInstaller.DeleteFile(fileName);
            }

            // 2: ExtractFile
            if (args[2].ToUpper() == Consts.typeObjectExtractFile.ToUpper())
            {
              string product = args[0];
              string productLang = args[3];
              string file = args[4];
              // ExtractFile acts only when args[0] is the productANY name; for the form-manager
              // products this step writes nothing.
              FileInstaller.ExtractFile(product, productLang, file);
            }

            // 22: ExtractResourceFile
            if (args[2].ToUpper() == Consts.typeObjectExtractResourceFile.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string resFileName = args[3];
              string fullTargetFileName = args[4];
              // args[3] is a manifest resource name in this executable and args[4] the full output
              // path; a missing resource is only logged.
              FileInstaller.ExtractFileFromResourceAndSaveIt(resFileName, fullTargetFileName);
            }

            // 3: ExtractEncryptedFile
            if (args[2].ToUpper() == Consts.typeObjectExtractCryptFile.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
              string targetFile = args[4];
              string cryptFile = args[5];
              // args[3] picks the embedded resource, args[4] names the file to produce and args[5]
              // is the external tool that produces it.
              FileInstaller.ExtractCryptFile(product, productLang, targetFile, cryptFile);
            }
            
            // 4: UnecryptFiles
            if (args[2].ToUpper() == Consts.typeObjectUncryptFiles.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string cryptFile = args[3];
              string dir = args[4];
              string files = args[5];
              // args[5] is a semicolon-separated list of names relative to args[4]; the tool at
              // args[3] processes each existing file in place.
              FileInstaller.UncryptFiles(cryptFile, dir, files);
            }

            // 5: UncryptDirectory
            if (args[2].ToUpper() == Consts.typeObjectUncryptDirectory.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string cryptFile = args[3];
              string dir = args[4];
              // The directory is processed only when no file beneath it contains the marker text
              // that FindUncryptOBDELIXSourceFile looks for; if any file has that text, the step is
              // skipped.
              if(!FileInstaller.FindUncryptOBDELIXSourceFile(dir))
                FileInstaller.UncryptDirectory(cryptFile, dir);

            }

            // 5: Wizards
            if (args[2].ToUpper() == Consts.typeObjectWizards.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
              string wzOLAddinsFile = args[4];
              string wzOLSetupFile = args[5];

              // Wizards are created only when args[0] is productSelveRenFormsManager; the other
              // products accept the step but create nothing.
              if (args[0].ToUpper() == Consts.productSelveRenFormsManager.ToUpper())
              {
                WizardInstaller.CreateOLWizards(productLang, wzOLAddinsFile, wzOLSetupFile);
              }

            }

            // 5: VSTOWizards
            if (args[2].ToUpper() == Consts.typeObjectVSTOWizards.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
              WizardInstaller.CreateVSTOWizards(productLang);
            }

            if (args[2].ToUpper() == Consts.typeObjectRegisterComponent.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
              string assembly = args[4];
              string registryRegisterOptions = args[5];

              string message = "";
              // Registers with a fixed option set in which every flag is true except the fourth. A
              // failure sets the flag, so the run ends with an error box and exit code 1.
              if (!AssemblyInstaller.RegisterComponent(productLang,
                                                       assembly,
                                                       true,
                                                       true,
                                                       true,
                                                       false,
                                                       true,
                                                       true,
                                                       true,
                                                       out message))
              {
                msoObroVikIncompatible = true;
                throw new Exception(message);
              }
            }
            // Register Component 
            if (args[2].ToUpper() == Consts.typeObjectRegisterAssembly.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
              string assembly = args[4];

                AssemblyInstaller.RegisterAssembly(productLang, assembly);

            }
            // Register Component 
            if (args[2].ToUpper() == Consts.typeObjectRegister.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
              string assembly = args[4];
              string registryRegisterOptions = args[5];

              // Register Component Options
              bool regGAC = (registryRegisterOptions.ToUpper().IndexOf("GAC;") >= 0);
              bool regCOM = (registryRegisterOptions.ToUpper().IndexOf("COM;") >= 0);
              bool regMSCORE = (registryRegisterOptions.ToUpper().IndexOf("MSCOREE;") >= 0);
              bool regTypeLib = (registryRegisterOptions.ToUpper().IndexOf("TYPELIB;") >= 0);
              bool regCodeBase = (registryRegisterOptions.ToUpper().IndexOf("CODEBASE;") >= 0);
              bool regOBDELIXSet = (registryRegisterOptions.ToUpper().IndexOf("OBDELIX;") >= 0);
              bool regOBDELIXInstallDir = (registryRegisterOptions.ToUpper().IndexOf("ADXINSTALLDIR;") >= 0);

              string message = "";
              // The result and message are not checked here, so a failed registration neither
              // throws nor changes the exit code.
              AssemblyInstaller.RegisterComponent(productLang, assembly, regGAC, regCOM, regMSCORE, regTypeLib, regCodeBase, regOBDELIXSet, regOBDELIXInstallDir, out message);
            }

            // 6: ADXMSOCommand
            if (args[2].ToUpper() == Consts.typeObjectADXMSOCommand.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
              string configFileName = args[4];
            }

            // 7: Packages
            if (args[2].ToUpper() == Consts.typeObjectRegisterPackage.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
              string packagePath = args[4];
              string obdelixVersion = args[5];
              // args[4] is the package path and args[5] the version passed along with it.
              InstallerUtils.RegisrtyPackage(productLang, obdelixVersion, packagePath);
            }

            // adding assemblies folder path to registry
            if (args[2].ToUpper() == Consts.typeObjectAssemblyFolder.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
              string folderName = args[4];
              string fullFolder = args[5];
              // args[4] is the folder name and args[5] the full path recorded for it.
              InstallerUtils.RegisrtyAssemblyFolder(productLang, folderName, fullFolder);
            }

            // Register OBDELIX Utils
            if (args[2].ToUpper() == Consts.typeObjectOBDELIXUtils.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string fileName = args[3];
              UtilsParams Params = new UtilsParams();
              // UtilsParams is created with its defaults; only the file name from args[3] comes
              // from the command line.
              InstallerUtils.RegisterOBDELIXUtils(fileName, Params);
            }

          }// 'Install Macroses'

          // Macroses Uninstallation
          if (args[1].ToUpper() == Consts.operationUnInstall.ToUpper())
          {
            // 1: DeleteFile
            if (args[2].ToUpper() == Consts.typeObjectDeleteFile.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string fileName = args[3];
              FileInstaller.DeleteFile(fileName);
            }

            // 2: DeleteDir
            if (args[2].ToUpper() == Consts.typeObjectDeleteDir.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string dir = args[3];
              // DeleteDirWithFiles removes the tree only when the path contains its marker text
              // and swallows its own errors, so this step never fails the run.
              FileInstaller.DeleteDirWithFiles(dir);
            }


            // 5: Wizards
            if (args[2].ToUpper() == Consts.typeObjectWizards.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];

              if (args[0].ToUpper() == Consts.productSelveRenFormsManager.ToUpper())
              {
                // As on install, only productSelveRenFormsManager has wizards to remove.
                WizardInstaller.DeleteOLWizards(productLang);
              }
            }

            // 5: VSTOWizards
            if (args[2].ToUpper() == Consts.typeObjectVSTOWizards.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];

              WizardInstaller.DeleteVSTOWizards(productLang);
            }


            // Unregister(0) Component
            if (args[2].ToUpper() == Consts.typeObjectUnRegisterComponent.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
              string assembly = args[4];
              AssemblyInstaller.UnRegisterComponent(productLang, assembly);
            
            }// typeObjectUnRegisterComponent

            // Unregister(1) Component
            if (args[2].ToUpper() == Consts.typeObjectUnRegisterAssembly.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
              string assembly = args[4];
              AssemblyInstaller.UnRegisterAssembly(productLang, assembly);

            }

            // 6: ADXMSOCommand
            if (args[2].ToUpper() == Consts.typeObjectADXMSOCommand.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
            }

            // 7: Packages
            if (args[2].ToUpper() == Consts.typeObjectRegisterPackage.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
              string packagePath = args[4];
              string obdelixVersion = args[5];
              // Mirrors the install package step with the same argument positions, args[4] path
              // and args[5] version.
              InstallerUtils.UnRegisrtyPackage(productLang, obdelixVersion, packagePath);
            }

            // remove assemblies folder path to registry
            if (args[2].ToUpper() == Consts.typeObjectAssemblyFolder.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string productLang = args[3];
              string folderName = args[4];
              string fullFolder = args[5];
              InstallerUtils.UnRegisrtyAssemblyFolder(productLang, folderName, fullFolder);
            }

            if (args[2].ToUpper() == Consts.typeObjectActivation.ToUpper())
            {
              // Removes activation data without reading any argument past args[2].
              InstallerUtils.DeleteActivation();
            }

            if (args[2].ToUpper() == Consts.typeObjectOBDELIXUtils.ToUpper())
            {
              string product = args[0];
              string operationType = args[1];
              string fileName = args[3];
              UtilsParams prms = new UtilsParams();
              // The unregister call receives only default UtilsParams.
              InstallerUtils.UnregisterOBDELIXUtils( prms);

            }


          }// 'UnInstall Macroses'

        }// 'check product version'
      }// Try
      catch (Exception ex)
      {
       // Only failures flagged by the checks above get a plain error box and exit code 1.
       if(msoObroVikIncompatible)
       {
         Trace.WriteLine(ex.Message, Consts.productFullName);
         if (Environment.UserInteractive)
         MessageBox.Show(ex.Message,
                         Consts.productFullName,
                         MessageBoxButtons.OK,
                         MessageBoxIcon.Error);
        return 1;
       }
       else
       {
        // All other failures go to OBDELIXExceptionManager, and Main still returns 0.
        OBDELIXExceptionManager.DoError(ex, null, "SELVERENInstaller");
      }
      }
      return 0;
    }

  }
}
