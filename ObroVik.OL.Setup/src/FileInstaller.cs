/*
 * Carries out the file steps that Main dispatches: deleting files and folders, writing embedded
 * resources to disk, and running an external tool over files, either into new files or in place.
 * Resources come from this executable in two forms. Manifest streams are read through
 * GetFileFromResource and SaveStreamToFile, and byte[] entries are read by ExtractFileFromResource
 * through a ResourceManager. EncryptFile is the one place that starts the tool, with the source
 * and destination as two quoted arguments, and ExtractCryptFile, UncryptFiles and UncryptDirectory
 * all go through it. Most methods log to Trace and rethrow so failures reach Main's catch, while
 * DeleteDirWithFiles and DeleteDir only log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;

namespace ObroVik.OL
{
  class FileInstaller
  {
    /// <summary>
    /// Runs exeFile hidden with commandLine and blocks until it exits; when setWorkingFolder is
    /// true, the process starts in the executable's own folder. The finally releases the Process
    /// whether or not it started, and the exit code is not read.
    /// </summary>
    public  static void ProcessFile(string exeFile, string commandLine, bool setWorkingFolder)
    {
      Process proc = null;
      try
      {
        proc = new Process();
        proc.StartInfo.FileName = exeFile;
        if(setWorkingFolder)
          proc.StartInfo.WorkingDirectory = Path.GetDirectoryName(exeFile);
        proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        proc.StartInfo.Arguments = commandLine;
        proc.Start();
        proc.WaitForExit();
      }
      finally
      {
        if (proc != null)
        {
          proc.Close();
          proc.Dispose();
        }
      }
    }


    /// <summary>
    /// GetManifestResourceStream returns null rather than throwing when no resource has this name,
    /// so callers must test the result for null.
    /// </summary>
    private static Stream GetFileFromResource(string fileName)
    {
      try
      {
        Assembly assembly = Assembly.GetExecutingAssembly();
        Stream stream = assembly.GetManifestResourceStream(fileName);
        return stream;
      }
      catch(Exception ex)
      {
        Trace.WriteLine(ex.Message + Environment.NewLine + ex.ToString(), "GetFileFromResource " + fileName);
        throw ex;
      }
    }

    private static void SaveStreamToFile(Stream stream, string fullFileName)
    {
      try
      {
        // A null stream writes nothing and creates no file.
        if (stream != null)
        {
          // The whole resource is buffered in memory, sized from stream.Length, and written in one
          // call; FileMode.Create replaces any existing file.
          byte[] bytes = new byte[stream.Length];
          stream.Read(bytes, 0, (int)stream.Length);
          FileStream fileStream = null;
          try
          {
            fileStream = new FileStream(fullFileName, FileMode.Create, FileAccess.Write);
            fileStream.Write(bytes, 0, bytes.Length);
            fileStream.Flush();
          }
          finally
          {
            if (fileStream != null)
            {
              fileStream.Close();
            }
          }
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message + Environment.NewLine + ex.ToString(), "SaveStreamToFile");
        throw ex;
      }
    }
  

    internal static void ExtractFileFromResource(string resource, string resourceID, string targetFile)
    {
      try
      {
        FileStream s = null;
        // resource is the base name of a resource set in this assembly and resourceID the entry
        // inside it, which must be stored as byte[] for the cast below.
        ResourceManager manager = new ResourceManager(resource, typeof(EntryPoint).Assembly);
        if (manager == null)
          throw new Exception(resource + " not found.");

        if (manager != null)
        {
          byte[] helpContent = (byte[])manager.GetObject(resourceID);
          try
          {
            s = new FileStream(targetFile, FileMode.Create);
            s.Write(helpContent, 0, helpContent.Length);
          }
          finally
          {
            if (s != null)
              s.Close();
          }
        }
      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine(ex.Message + System.Environment.NewLine + string.Format("{0}, {1}, {2}", resource, resourceID, targetFile), "ExtractFileFromResource");
        throw ex;
      }
    }
    
    /// <summary>
    /// Unlike EncryptFile, a missing program is not an error here: the call returns without doing
    /// anything.
    /// </summary>
    internal static void Execute(string file, string arguments)
    {
      try
      {
        Process proc = null;
        if (!File.Exists(file))
        {
          return;
        }
        proc = new Process();
        proc.StartInfo.FileName = file;
        proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        proc.StartInfo.Arguments = arguments;
        proc.Start();
        proc.WaitForExit();
        proc.Close();
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message, "Execute");
        throw ex;
      }
    }

    /// <summary>
    /// Starts the tool as tool "srcFile" "dstFile", hidden, and waits for it to exit. srcFile and
    /// dstFile may be the same path, which is how callers process files in place. The tool and the
    /// source must both exist, and an existing dstFile is refused unless overwrite is true. The
    /// tool's exit code is not checked.
    /// </summary>
    private static void EncryptFile(string encryptFile, string srcFile, string dstFile, bool overwrite)
    {
      try
      {
        Process proc = null;
        if (!File.Exists(encryptFile))
          throw new FileNotFoundException( encryptFile);

        if (!File.Exists(srcFile))
          throw new FileNotFoundException(srcFile);

        if (!overwrite && File.Exists(dstFile))
          throw new Exception("File already exists " + dstFile );

        proc = new Process();
        proc.StartInfo.FileName = encryptFile;
        proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        proc.StartInfo.Arguments = "\"" + srcFile + "\" \"" + dstFile + "\"";
        proc.Start();
        proc.WaitForExit();
        proc.Close();
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message, "EncryptFile !!!");
        throw ex;
      }    
    }

    /// <summary>
    /// A missing file is only written to Debug output, so deleting the same file twice does not
    /// throw.
    /// </summary>
    internal static void DeleteFile(string file)
    {
      try
      {
        if (File.Exists(file))
        {
          File.Delete(file);
        }
        else
        {
          Debug.WriteLine("DeleteFile: " + file + " is not exists.");
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message, "DeleteFile");
        throw ex;
      }
    }

    /// <summary>
    /// Returns true only when the file existed and was deleted, so callers can tell whether a
    /// wizard was present.
    /// </summary>
    internal static bool DeleteWizard(string file)
    {
      try
      {
        if (File.Exists(file))
        {
          File.Delete(file);
          return true;
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message, "DeleteWizard");
        throw ex;
      }
      return false;
    }

    internal static void DeleteDirWithFiles(string dir)
    {
      try
      {
        // Deletes recursively only if the path contains the marker text, matched case-sensitively.
        // Any other path or a missing folder is left alone, and errors are logged, not thrown.
        if(dir.IndexOf("ObroVik") >= 0)
          if (Directory.Exists(dir))
          {
            Directory.Delete(dir, true);
          }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message, "DeleteDir");
      }
    }

    /// <summary>
    /// Removes the folder only when it holds no files and no subfolders, so a folder that still has
    /// content is kept; errors are only logged.
    /// </summary>
    internal static void DeleteDir(string fullDir)
    {
      try
      {
        if (Directory.Exists(fullDir))
        {
          string[] stringFiles = Directory.GetFiles(fullDir);
          string[] stringDirs = Directory.GetDirectories(fullDir);
          if (stringFiles.Length == 0 && stringDirs.Length == 0)
          {
            Directory.Delete(fullDir);
          }
        }
        else
        {
          Trace.WriteLine("DeleteDir: " + fullDir + " is not exists.");
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message, "DeleteDir exception");
      }
    }

    internal static void ExtractCryptFile(string product, string index, string targetFile, string encryptFile)
    {
      try
      {
        if (product.ToUpper() == Consts.productSelveRenFormsManager.ToUpper() ||
          product.ToUpper() == Consts.productOBDELIXXlFormsManager.ToUpper() ||
          product.ToUpper() == Consts.productOBDELIXWdFormsManager.ToUpper() ||
          product.ToUpper() == Consts.productOBDELIXPpFormsManager.ToUpper())
        {
          // Only these resource names are extracted; any other index, or any product outside the
          // four form managers, makes the call do nothing.
          if (index.ToUpper() == "crypt2003OL".ToUpper() ||
            index.ToUpper() == "crypt2003XL".ToUpper() ||
            index.ToUpper() == "crypt2003WD".ToUpper() ||
            index.ToUpper() == "crypt2003PP".ToUpper() ||
            index.ToUpper() == "cryptOL".ToUpper() ||

            index.ToUpper() == "crypt2005XL".ToUpper() ||
            index.ToUpper() == "crypt2005WD".ToUpper() ||
            index.ToUpper() == "crypt2005PP".ToUpper() )
          {
            // Builds the intermediate path beside the target with the Consts.cryptext extension;
            // for example, C:\Out\Addin.dll gives C:\Out\Addin.<cryptext>. The resource is written
            // there, the tool turns it into targetFile, and the intermediate file is then deleted.
            // Because overwrite is false, an existing targetFile makes EncryptFile throw.
            string s = Path.Combine(Path.GetDirectoryName(targetFile), Path.GetFileNameWithoutExtension(targetFile) + "." + Consts.cryptext);
            ExtractFileFromResource(Consts.recourceSelveRenFormsManager, index, s);
            try
            {
              EncryptFile(encryptFile, s, targetFile, false);
            }
            finally
            {
              DeleteFile(s);
            }
          }
        }

      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message + Environment.NewLine + ex.ToString(), "ExtractCryptFile");
        throw ex;
      }
    }

    internal static void UncryptFiles(string encryptFile, string dir, string filesList)
    {
      // A missing tool makes the call return silently without looking at dir or the list.
      if (!File.Exists(encryptFile))
      {
        return;
      }

      try
      {
        // Example: "a.cs;;b.cs" gives three entries. The empty one combines to dir itself, which
        // File.Exists rejects, so only existing files reach the tool, each as both source and
        // destination.
        string[] stringFiles = filesList.Split(Convert.ToChar(";"));
        for (int i = 0; i < stringFiles.Length; i++)
        {
          if (File.Exists(Path.Combine(dir, stringFiles[i])))
          {
            EncryptFile(encryptFile, Path.Combine(dir, stringFiles[i]), Path.Combine(dir, stringFiles[i]), true);
          }
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message, "UncryptFiles");
        throw ex;
      }
    }

    /// <summary>
    /// Searches dir's own files first and then each subfolder recursively, reading every file fully
    /// as text. It returns true at the first file containing the marker text, and false if none
    /// does or dir is missing.
    /// </summary>
    internal static bool FindUncryptOBDELIXSourceFile(string dir)
    {
      if (!Directory.Exists(dir))
      {
        return false;
      }

      try
      {
        string[] stringFiles = Directory.GetFiles(dir);
        for (int i = 0; i < stringFiles.Length; i++)
        {
          if (File.Exists(stringFiles[i]))
          {
            if (Directory.Exists(stringFiles[i]))
              continue;

            StreamReader sr = new StreamReader(File.OpenRead(stringFiles[i]));
            string line = sr.ReadToEnd();
            sr.Close();

            if (line.IndexOf("ObroVik") > -1)
            {
              return true;
            }

          }
        }

        string[] stringDirs = Directory.GetDirectories(dir);
        for (int i = 0; i < stringDirs.Length; i++)
        {
          if(FindUncryptOBDELIXSourceFile(stringDirs[i]))
          {
            return true;
          }
        }
 
        return false;
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message, "UncryptDirectory");
        throw ex;
      }
    }

    /// <summary>
    /// Processes every file in dir in place with the tool, then recurses into each subfolder; a
    /// missing tool or folder ends that level silently.
    /// </summary>
    internal static void UncryptDirectory(string encryptFile, string dir)
    {
      if (!File.Exists(encryptFile))
      {
        return;
      }

      if (!Directory.Exists(dir))
      {
        return;
      }

      try
      {
        string[] stringFiles = Directory.GetFiles(dir);
        for (int i = 0; i < stringFiles.Length; i++)
        {
          if (File.Exists(stringFiles[i]))
          {
            if (Directory.Exists(stringFiles[i]))
              return;

            EncryptFile(encryptFile, stringFiles[i], stringFiles[i], true);
          }
          else
          {
            Debug.WriteLine("UncryptDirectory: " + stringFiles[i] + " file is not found.");
          }
        }

        string[] stringDirs = Directory.GetDirectories(dir);
        for (int i = 0; i < stringDirs.Length; i++)
        {
            UncryptDirectory(encryptFile, stringDirs[i]);
        }

      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message, "UncryptDirectory");
        throw ex;
      }

    }

    /// <summary>
    /// Only productANY is handled; the file comes from the resource set named by
    /// Consts.recourceSelveRenEncrypt, with index as the entry ID.
    /// </summary>
    internal static void ExtractFile(string product, string index, string targetFile)
    {
      try
      {
        if (product.ToUpper() == Consts.productANY.ToUpper())
        {
          ExtractFileFromResource(Consts.recourceSelveRenEncrypt, index, targetFile);
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message, "ExtractFile");
        throw ex;
      }
    }

    /// <summary>
    /// Closes the resource stream after saving it. When no resource has this fileName, nothing is
    /// written and only a Debug line records it.
    /// </summary>
    internal static void ExtractFileFromResourceAndSaveIt(string fileName, string targetFullFileFile)
    {
      try
      {
        Stream stream = GetFileFromResource(fileName);
        if (stream != null)
        {
          try
          {
            SaveStreamToFile(stream, targetFullFileFile);
          }
          finally
          {
            if (stream != null)
            {
              stream.Close();
            }
          }
        }
        else
        {
          Debug.WriteLine("ExtractFile: file not found -" + fileName);
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message, "ExtractFileFromResourceAndSaveIt");
        throw ex;
      }
    }
  }
}
