using System.IO;

namespace WizardExample
{
    /// <summary>
    /// Writes a small VSTO Outlook add-in project folder as Visual Studio's project template would: the project file
    /// with its VSTO extension (application type, Office version, host item), the host class with its Startup and
    /// Shutdown handlers, the host class's designer part and AssemblyInfo.
    /// </summary>
    public static class VstoProject
    {
        /// <param name="outlook2003">A VSTO 2005 add-in for Outlook 2003 (host class ThisApplication) rather than a
        /// later one (ThisAddIn).</param>
        /// <returns>The project file.</returns>
        public static string Write(string folder, string name, bool vb, bool outlook2003)
        {
            string host = outlook2003 ? "ThisApplication" : "ThisAddIn";
            string ext = vb ? ".vb" : ".cs";
            Directory.CreateDirectory(Path.Combine(folder, vb ? "My Project" : "Properties"));
            string assemblyInfo = (vb ? "My Project\\AssemblyInfo" : "Properties\\AssemblyInfo") + ext;
            string projectFile = Path.Combine(folder, name + (vb ? ".vbproj" : ".csproj"));
            Write(projectFile,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>",
                "<Project ToolsVersion=\"4.0\" DefaultTargets=\"Build\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">",
                "  <PropertyGroup>",
                "    <ProjectTypeGuids>{BAA0C2D2-18E2-41B9-852F-F413020CAA33};" + (vb ? "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}" : "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}") + "</ProjectTypeGuids>",
                "    <OutputType>Library</OutputType>",
                "    <RootNamespace>" + name + "</RootNamespace>",
                "    <AssemblyName>" + name + "</AssemblyName>",
                "  </PropertyGroup>",
                "  <ItemGroup>",
                "    <Reference Include=\"Microsoft.Office.Interop.Outlook, Version=" + (outlook2003 ? "11" : "14") + ".0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c\" />",
                "    <Reference Include=\"System\" />",
                "  </ItemGroup>",
                "  <ItemGroup>",
                "    <Compile Include=\"" + assemblyInfo + "\" />",
                "    <Compile Include=\"" + host + ext + "\" />",
                "    <Compile Include=\"" + host + ".Designer" + ext + "\">",
                "      <DependentUpon>" + host + ext + "</DependentUpon>",
                "    </Compile>",
                "  </ItemGroup>",
                "  <ProjectExtensions>",
                "    <VisualStudio>",
                "      <FlavorProperties GUID=\"{BAA0C2D2-18E2-41B9-852F-F413020CAA33}\">",
                "        <ProjectProperties HostName=\"Outlook\" OfficeVersion=\"" + (outlook2003 ? "11.0" : "14.0") + "\" ApplicationType=\"Outlook\" Language=\"" + (vb ? "vb" : "cs") + "\" />",
                "        <Host Name=\"Outlook\" GeneratedCodeNamespace=\"" + name + "\" IconIndex=\"0\">",
                "          <HostItem Name=\"" + host + "\" Code=\"" + host + ext + "\" CanonicalName=\"" + (outlook2003 ? "ThisApplication" : "AddIn") + "\" GeneratedCode=\"" + host + ".Designer" + ext + "\" />",
                "        </Host>",
                "      </FlavorProperties>",
                "    </VisualStudio>",
                "  </ProjectExtensions>",
                "</Project>");
            if (vb)
            {
                Write(Path.Combine(folder, assemblyInfo.Replace('\\', Path.DirectorySeparatorChar)), "<Assembly: System.Reflection.AssemblyTitle(\"" + name + "\")>");
                Write(Path.Combine(folder, host + ext),
                    "Public Class " + host,
                    "",
                    "    Private Sub " + host + "_Startup(ByVal sender As Object, ByVal e As System.EventArgs) Handles Me.Startup",
                    "    End Sub",
                    "",
                    "    Private Sub " + host + "_Shutdown(ByVal sender As Object, ByVal e As System.EventArgs) Handles Me.Shutdown",
                    "    End Sub",
                    "",
                    "End Class");
                Write(Path.Combine(folder, host + ".Designer" + ext),
                    "Partial Public NotInheritable Class " + host,
                    "    Inherits Microsoft.Office.Tools.Outlook." + (outlook2003 ? "Application" : "OutlookAddIn"),
                    "",
                    "    Friend WithEvents Application As Microsoft.Office.Interop.Outlook.Application",
                    "",
                    "    Friend ReadOnly Property CustomTaskPanes() As Microsoft.Office.Tools.CustomTaskPaneCollection",
                    "        Get",
                    "            Return Nothing",
                    "        End Get",
                    "    End Property",
                    "",
                    "End Class");
            }
            else
            {
                Write(Path.Combine(folder, assemblyInfo.Replace('\\', Path.DirectorySeparatorChar)), "[assembly: System.Reflection.AssemblyTitle(\"" + name + "\")]");
                Write(Path.Combine(folder, host + ext),
                    "using System;",
                    "using Outlook = Microsoft.Office.Interop.Outlook;",
                    "",
                    "namespace " + name,
                    "{",
                    "    public partial class " + host,
                    "    {",
                    "        private void " + host + "_Startup(object sender, System.EventArgs e)",
                    "        {",
                    "        }",
                    "",
                    "        private void " + host + "_Shutdown(object sender, System.EventArgs e)",
                    "        {",
                    "        }",
                    "",
                    "        #region VSTO generated code",
                    "",
                    "        private void InternalStartup()",
                    "        {",
                    "            this.Startup += new System.EventHandler(" + host + "_Startup);",
                    "            this.Shutdown += new System.EventHandler(" + host + "_Shutdown);",
                    "        }",
                    "",
                    "        #endregion",
                    "    }",
                    "}");
                Write(Path.Combine(folder, host + ".Designer" + ext),
                    "namespace " + name,
                    "{",
                    "    public sealed partial class " + host + " : Microsoft.Office.Tools.Outlook." + (outlook2003 ? "Application" : "OutlookAddIn"),
                    "    {",
                    "        internal Microsoft.Office.Interop.Outlook.Application Application;",
                    "",
                    "        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes { get; private set; }",
                    "    }",
                    "}");
            }
            return projectFile;
        }

        private static void Write(string path, params string[] lines)
        {
            File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n");
        }
    }
}
