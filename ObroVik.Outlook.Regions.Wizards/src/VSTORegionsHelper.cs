using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
//
using Microsoft.Win32;
//
using EnvDTE;

namespace ObroVik
{
	/// <summary>
	///   Regions wizard helper class for VSTO-based addins
	/// </summary>
	internal class VSTORegionsHelper
	{
		#region Help
		public static void ShowHelp(string VisualStudioVersion)
		{
			ShowHelp(GetVisualStudioVersion(VisualStudioVersion));
		}

		public static void ShowHelp(VisualStudioVersion Version)
		{
			System.Diagnostics.Process processObject;
			RegistryKey registryKey;
			switch (Version)
			{
				case VisualStudioVersion.v2008:
					#region 2008
					processObject = null;
					try
					{
						processObject = new System.Diagnostics.Process();
						registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\MSDN\\9.0");
						try
						{
							if (registryKey != null)
							{
								string installDir = (string)registryKey.GetValue("InstallDir", string.Empty);
								if (!string.IsNullOrEmpty(installDir))
								{
									processObject.StartInfo.FileName = Path.Combine(installDir, "dexplore.exe");
								}
							}
						}
						finally
						{
							if (registryKey != null) registryKey.Dispose();
						}
						if (!string.IsNullOrEmpty(processObject.StartInfo.FileName))
						{
							if (File.Exists(processObject.StartInfo.FileName))
							{
								processObject.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
								processObject.StartInfo.Arguments = "/HelpCol ms-help://obrovik.vsto.panes.outlook /LaunchFKeywordTopic SelveRenVstoSample";
								processObject.StartInfo.UseShellExecute = true;
								processObject.Start();
							}
						}
					}
					finally
					{
						if (processObject != null)
						{
							processObject.Close();
							processObject.Dispose();
						}
					}
					#endregion
					break;
				case VisualStudioVersion.v2010:
					System.Diagnostics.Process.Start("ms-xhelp:///?method=f1&query=SelveRenVstoSample&product=VS&productVersion=100&locale=en-US");
					break;
				case VisualStudioVersion.v11:
				case VisualStudioVersion.v12:
				case VisualStudioVersion.v14:
					#region since VS11
					string versionTag = "VS11";
					try
					{
						string keyName = "SOFTWARE\\Microsoft\\Help\\v2.0";
						string configName = "VisualStudio11";
						if (Version == VisualStudioVersion.v12)
						{
							keyName = "SOFTWARE\\Microsoft\\Help\\v2.1";
							configName = "VisualStudio12";
							versionTag = "VS12";
						}
						else if (Version == VisualStudioVersion.v14)
						{
							keyName = "SOFTWARE\\Microsoft\\Help\\v2.2";
							configName = "VisualStudio14";
							versionTag = "VS14";
						}
						registryKey = Registry.LocalMachine.OpenSubKey(keyName, false);
						if (registryKey != null)
						{
							try
							{
								string appRoot = (string)registryKey.GetValue("AppRoot", string.Empty);
								if (!string.IsNullOrEmpty(appRoot))
								{
									appRoot = Path.Combine(appRoot, "HlpViewer.exe");
									if (File.Exists(appRoot))
									{
										processObject = new System.Diagnostics.Process();
										if (processObject != null)
										{
											try
											{
												processObject.StartInfo.FileName = appRoot;
												processObject.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
												processObject.StartInfo.Arguments = "/catalogName " + configName + " /helpQuery \"ms-xhelp:///?method=toc&id=06657c88-6a7f-4f82-8173-209d6186f65e&product=vs&productversion=100&locale=en-us\"";
												processObject.Start();
											}
											finally
											{
												processObject.Close();
												processObject.Dispose();
											}
										}
									}
								}
							}
							finally
							{
								registryKey.Close();
							}
						}
					}
					catch (Exception ex)
					{
						System.Diagnostics.Trace.WriteLine("*** Help error (" + versionTag + "): " + ex.Message);
					}
					#endregion
					break;
				default:
					// not supported
					break;
			}
		}
		#endregion

		#region Methods
		public static OutlookVersion GetOfficeVersion(string officeVersion)
		{
			switch (officeVersion)
			{
				case "11.0":
					return OutlookVersion.v2003;
				case "12.0":
					return OutlookVersion.v2007;
				case "14.0":
					return OutlookVersion.v2010;
				case "15.0":
					return OutlookVersion.v2013;
				case "16.0":
					return OutlookVersion.v2016;
			}
			System.Diagnostics.Trace.WriteLine("Wizard.OfficeVersion: Unknown office version." + officeVersion);
			return OutlookVersion.vUnknown;
		}

		public static VisualStudioVersion GetVisualStudioVersion(string visualStudioVersion)
		{
			switch (visualStudioVersion)
			{
				case "9.0":
					return VisualStudioVersion.v2008;
				case "10.0":
					return VisualStudioVersion.v2010;
				case "11.0":
					return VisualStudioVersion.v11;
				case "12.0":
					return VisualStudioVersion.v12;
				case "14.0":
					return VisualStudioVersion.v14;
			}
			System.Diagnostics.Trace.WriteLine("Wizard.VisualStudioVersion: Unknown Visual Studio version." + visualStudioVersion);
			return VisualStudioVersion.vUnknown;
		}

		public static EnvDTE.Project GetCurrentProject(EnvDTE.DTE application)
		{
			Project retVal = null;
			if (application != null)
			{
				Array projects = application.ActiveSolutionProjects as Array;
				if (projects.Length == 1)
				{
					Project proj = projects.GetValue(0) as Project;
					retVal = proj;
				}
			}
			return retVal;
		}
		#endregion

		#region method GetExtension
		public static bool GetExtension(string fileName, ref string appType, ref string hostName, ref string canonicalName, ref string productGuid, ref string officeVersion)
		{
			XmlTextReader reader = null;
			string tempStr = string.Empty;
			try
			{
				reader = new XmlTextReader(fileName);
				reader.XmlResolver = null;
				reader.MoveToContent();
				reader.Read();
				while (!reader.EOF)
				{
					reader.Read();
					reader.MoveToContent();
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (Globals.CompareOBDELIXStrings(reader.Name, "ProjectExtensions"))
						{
							if (reader.ReadToFollowing("ProjectProperties"))
							{
								appType = reader.GetAttribute("ApplicationType");
								officeVersion = reader.GetAttribute("OfficeVersion");
								if (reader.ReadToFollowing("Host"))
								{
									hostName = reader.GetAttribute("Name");
									if (reader.ReadToFollowing("HostItem"))
										canonicalName = reader.GetAttribute("CanonicalName");
									if (reader.ReadToFollowing("VSTO_CompatibleProducts"))
									{
										if (reader.ReadToDescendant("Product"))
										{
											productGuid = reader.GetAttribute("Code");
										}
									}
									else
									{
										productGuid = "{XX" + officeVersion.Substring(0, 2) + "XXXX-XXXX-XXXX-X000-X000000FF1CE}";
									}
									return true;
								}
							}
						}
					}
				}
			}
			finally
			{
				if (reader != null) reader.Close();
			}
			return false;
		}
		#endregion

		#region method ExistsObdelixCode
		public static bool ExistsObdelixCode(EnvDTE.CodeFunction funcElement, string code)
		{
			try
			{
				if (funcElement != null)
				{
					foreach (EnvDTE.CodeElement element in new EnvDTE.CodeElement[] { (EnvDTE.CodeElement)funcElement })
					{
						EnvDTE.TextPoint start = null;
						EnvDTE.TextPoint end = null;
						EnvDTE.EditPoint point = null;
						string s;

						start = element.GetStartPoint(EnvDTE.vsCMPart.vsCMPartBody);
						end = element.GetEndPoint(EnvDTE.vsCMPart.vsCMPartBody);
						point = start.CreateEditPoint();
						s = point.GetText(end);
						if (Globals.IndexOfOBDELIXString(s, code) != -1)
						{
							return true;
						}
					}
				}
			}
			catch { }
			return false;
		}
		#endregion

		#region method InitVstoNames
		public static void InitVstoNames(OBDELIXProjectLang lang, string host, string canonicalName, out string itemName, out string className, out string formsManagerItemName)
		{
			className = string.Empty;
			itemName = string.Empty;
			formsManagerItemName = string.Empty;
			if (Globals.CompareOBDELIXStrings(host, "Outlook"))
			{
				switch (lang)
				{
					case OBDELIXProjectLang.CSharp:
						if (Globals.IndexOfOBDELIXString(canonicalName, "Application") != -1)
						{
							className = "ThisApplication";
							itemName = "ThisApplication.cs";
							formsManagerItemName = "FormsManager.cs";
						}
						else
						{
							className = "ThisAddIn";
							itemName = "ThisAddIn.cs";
							formsManagerItemName = "FormsManager.cs";
						}
						break;
					case OBDELIXProjectLang.VB:
						if (Globals.IndexOfOBDELIXString(canonicalName, "Application") != -1)
						{
							className = "ThisApplication";
							itemName = "ThisApplication.vb";
							formsManagerItemName = "FormsManager.vb";
						}
						else
						{
							className = "ThisAddIn";
							itemName = "ThisAddIn.vb";
							formsManagerItemName = "FormsManager.vb";
						}
						break;
				}
			}
		}
		#endregion

		#region method ExistsProperty
		public static bool ExistsProperty(EnvDTE.ProjectItem targetItem, string className, string propertyName)
		{
			if (targetItem == null)
			{
				return false;
			}
			if (targetItem.FileCodeModel == null)
			{
				return false;
			}
			EnvDTE.CodeClass classElement = GetApplicationClass(targetItem.FileCodeModel.CodeElements, className) as EnvDTE.CodeClass;
			if (classElement == null) return false;
			EnvDTE.CodeElement element = null;
			EnvDTE.CodeProperty propElement = null;
			string s = string.Empty;
			for (int i = 1; i <= classElement.Members.Count; i++)
			{
				element = classElement.Members.Item(i);
				if (element.Kind == EnvDTE.vsCMElement.vsCMElementProperty)
				{
					propElement = element as EnvDTE.CodeProperty;
					if (Globals.CompareOBDELIXStrings(propElement.Name, propertyName))
					{
						return true;
					}
				}
			}
			return false;
		}

		public static bool ExistsProperty(OBDELIXProjectLang lang, EnvDTE.Project currentProject, string host, string componentName, string canonicalName, string propertyName)
		{
			string itemName = string.Empty;
			string className = string.Empty;
			string formsManagerItemName = string.Empty;
			InitVstoNames(lang, host, canonicalName, out itemName, out className, out formsManagerItemName);

			EnvDTE.ProjectItem item;
			for (int i = 1; i <= currentProject.ProjectItems.Count; i++)
			{
				item = currentProject.ProjectItems.Item(i);
				if (ExistsProperty(item, className, propertyName))
				{
					return true;
				}
				if (item.ProjectItems.Count > 0)
				{
					for (int j = 1; j <= item.ProjectItems.Count; j++)
					{
						if (ExistsProperty(item.ProjectItems.Item(j), className, propertyName))
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		#endregion

		#region method ExistsVariable
		public static bool ExistsVariable(EnvDTE.ProjectItem targetItem, string className, string propertyName)
		{
			if (targetItem == null)
			{
				return false;
			}
			if (targetItem.FileCodeModel == null)
			{
				return false;
			}
			EnvDTE.CodeClass classElement = GetApplicationClass(targetItem.FileCodeModel.CodeElements, className) as EnvDTE.CodeClass;
			if (classElement == null) return false;
			EnvDTE.CodeElement element = null;
			EnvDTE.CodeVariable varElement = null;
			string s = string.Empty;
			for (int i = 1; i <= classElement.Members.Count; i++)
			{
				element = classElement.Members.Item(i);
				if (element.Kind == EnvDTE.vsCMElement.vsCMElementVariable)
				{
					varElement = element as EnvDTE.CodeVariable;
					if (Globals.CompareOBDELIXStrings(varElement.Name, propertyName))
					{
						return true;
					}
				}
			}
			return false;
		}
		public static bool ExistsVariable(OBDELIXProjectLang lang, EnvDTE.Project currentProject, string host, string componentName, string canonicalName, string propertyName)
		{
			string itemName = string.Empty;
			string className = string.Empty;
			string formsItemName = string.Empty;
			InitVstoNames(lang, host, canonicalName, out itemName, out className, out formsItemName);

			EnvDTE.ProjectItem item;
			for (int i = 1; i <= currentProject.ProjectItems.Count; i++)
			{
				item = currentProject.ProjectItems.Item(i);
				if (ExistsVariable(item, className, propertyName))
				{
					return true;
				}
				if (item.ProjectItems.Count > 0)
				{
					for (int j = 1; j <= item.ProjectItems.Count; j++)
					{
						if (ExistsVariable(item.ProjectItems.Item(j), className, propertyName))
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		#endregion

		#region method AddConnectionCode
		public static void AddConnectionCode(OBDELIXProjectLang lang, EnvDTE.Project currentProject, string host, string componentName, string canonicalName)
		{
			string itemName = string.Empty;
			string className = string.Empty;
			string formsItemName = string.Empty;
			InitVstoNames(lang, host, canonicalName, out itemName, out className, out formsItemName);

			EnvDTE.ProjectItem targetItem = null;
			EnvDTE.ProjectItem item;
			for (int i = 1; i <= currentProject.ProjectItems.Count; i++)
			{
				item = currentProject.ProjectItems.Item(i);
				if (Globals.CompareOBDELIXStrings(item.Name, itemName))
				{
					targetItem = item;
					break;
				}
				if (item.ProjectItems.Count > 0)
				{
					for (int j = 1; j <= item.ProjectItems.Count; j++)
					{
						if (Globals.CompareOBDELIXStrings(item.ProjectItems.Item(j).Name, itemName))
						{
							targetItem = item.ProjectItems.Item(j);
							i = currentProject.ProjectItems.Count + 1;
							break;
						}
					}
				}
			}
			if (targetItem == null) throw new Exception("The '" + itemName + "' item doesn't exist in the project.");
			EnvDTE.CodeClass classElement = GetApplicationClass(targetItem.FileCodeModel.CodeElements, className) as EnvDTE.CodeClass;
			if (classElement == null) throw new Exception("The '" + className + "' class doesn't exist in the '" + itemName + "' item.");
			EnvDTE.TextPoint start = null;
			EnvDTE.EditPoint point = null;
			EnvDTE.CodeElement element = null;
			EnvDTE.CodeFunction funcElement = null;
			string s = string.Empty;
			string initCode = string.Empty;
			for (int i = 1; i <= classElement.Members.Count; i++)
			{
				element = classElement.Members.Item(i);
				if (element.Kind == EnvDTE.vsCMElement.vsCMElementFunction)
				{
					if (Globals.CompareOBDELIXStrings(element.Name, className + "_Startup"))
					{
						funcElement = element as EnvDTE.CodeFunction;
						start = funcElement.GetStartPoint(EnvDTE.vsCMPart.vsCMPartBody);
						point = start.CreateEditPoint();
						switch (lang)
						{
							case OBDELIXProjectLang.CSharp:
								s = "this." + componentName + " = ObroVik.OL.SelveRenFormsManager.CurrentInstance;\r\n";
								s += "this." + componentName + ".OnInitialize +=\r\n\tnew ObroVik.OL.SelveRenFormsManager.OnComponentInitialize_EventHandler(this.FormsManager_OnInitialize);\r\n";
								initCode = "this." + componentName + ".Initialize(this);\r\n";
								s += initCode;
								if (!ExistsObdelixCode(funcElement, initCode))
								{
									point.Insert("\r\n");
									point.Insert(string.Format("#region {0}\r\n", "ObroVik Regions generated code - do not modify"));
									point.Insert("\r\n");
									point.Insert(s);
									point.Insert("\r\n");
									point.Insert("#endregion\r\n");
								}
								break;
							case OBDELIXProjectLang.VB:
								s = "Me." + componentName + " = ObroVik.OL.SelveRenFormsManager.CurrentInstance\r\n";
								initCode = "Me." + componentName + ".Initialize(Me)\r\n";
								s += initCode;
								if (!ExistsObdelixCode(funcElement, initCode))
								{
									point.Insert("\r\n");
									point.Insert(string.Format("' {0}\r\n", "<auto-generated>"));
									point.Insert(string.Format("' {0}\r\n", "ObroVik Regions generated code - do not modify"));
									point.Insert(s);
									point.Insert(string.Format("' {0}\r\n", "</auto-generated>"));
								}
								break;
						}
						point.SmartFormat(start);
					}
					else if (Globals.CompareOBDELIXStrings(element.Name, className + "_Shutdown"))
					{
						funcElement = element as EnvDTE.CodeFunction;
						start = funcElement.GetStartPoint(EnvDTE.vsCMPart.vsCMPartBody);
						point = start.CreateEditPoint();
						switch (lang)
						{
							case OBDELIXProjectLang.CSharp:
								s = "this." + componentName + ".Finalize(this);\r\n";
								if (!ExistsObdelixCode(funcElement, s))
								{
									point.Insert("\r\n");
									point.Insert(string.Format("#region {0}\r\n", "ObroVik Regions generated code - do not modify"));
									point.Insert("\r\n");
									point.Insert(s);
									point.Insert("\r\n");
									point.Insert("#endregion\r\n");
								}
								break;
							case OBDELIXProjectLang.VB:
								s = "Me." + componentName + ".Finalize(Me)\r\n";
								if (!ExistsObdelixCode(funcElement, s))
								{
									point.Insert("\r\n");
									point.Insert(string.Format("' {0}\r\n", "<auto-generated>"));
									point.Insert(string.Format("' {0}\r\n", "ObroVik Regions generated code - do not modify"));
									point.Insert(s);
									point.Insert(string.Format("' {0}\r\n", "</auto-generated>"));
								}
								break;
						}
						point.SmartFormat(start);
					}
				}
			}
		}
		#endregion

		#region method AddNewItemCode
		public static void AddNewItemCode(OBDELIXProjectLang lang, EnvDTE.Project currentProject, string host, string canonicalName, string FormName, RegionWizard regionWizard)
		{
			try
			{
				string itemName = string.Empty;
				string className = string.Empty;
				string formsItemName = string.Empty;
				InitVstoNames(lang, host, canonicalName, out itemName, out className, out formsItemName);

				EnvDTE.ProjectItem targetItem = null;
				EnvDTE.ProjectItem item;
				for (int i = 1; i <= currentProject.ProjectItems.Count; i++)
				{
					item = currentProject.ProjectItems.Item(i);
					if (Globals.CompareOBDELIXStrings(item.Name, formsItemName))
					{
						targetItem = item;
						break;
					}
					if (item.ProjectItems.Count > 0)
					{
						for (int j = 1; j <= item.ProjectItems.Count; j++)
						{
							if (Globals.CompareOBDELIXStrings(item.ProjectItems.Item(j).Name, formsItemName))
							{
								targetItem = item.ProjectItems.Item(j);
								i = currentProject.ProjectItems.Count + 1;
								break;
							}
						}
					}
				}
				if (targetItem == null) throw new Exception("The '" + itemName + "' item doesn't exist in the project.");
				EnvDTE.CodeClass classElement = GetApplicationClass(targetItem.FileCodeModel.CodeElements, className) as EnvDTE.CodeClass;
				if (classElement == null) throw new Exception("The '" + className + "' class doesn't exist in the '" + itemName + "' item.");
				EnvDTE.TextPoint start = null;
				EnvDTE.EditPoint point = null;
				EnvDTE.CodeElement element = null;
				EnvDTE.CodeFunction funcElement = null;
				string addedCode = string.Empty;
				EnvDTE.CodeVariable element_FormsManager = null;
				EnvDTE.CodeVariable element_FormsCollectionCodeItem = null;
				for (int i = 1; i <= classElement.Members.Count; i++)
				{
					element = classElement.Members.Item(i);
					if (element.Kind == EnvDTE.vsCMElement.vsCMElementVariable)
					{
						EnvDTE.CodeVariable var = element as EnvDTE.CodeVariable;
						if (Globals.CompareOBDELIXStrings(var.Name, "FormsManager"))
						{
							element_FormsManager = var;
						}
						if (Globals.IndexOfOBDELIXString(var.Type.AsString, "SelveRenFormsCollectionItem") != -1)
						{
							element_FormsCollectionCodeItem = var;
						}
					}
					if (element.Kind == EnvDTE.vsCMElement.vsCMElementFunction)
					{
						if (Globals.CompareOBDELIXStrings(element.Name, "FormsManager_OnInitialize"))
						{
							funcElement = element as EnvDTE.CodeFunction;
							start = funcElement.GetEndPoint(EnvDTE.vsCMPart.vsCMPartBody);
							point = start.CreateEditPoint();
							switch (lang)
							{
								case OBDELIXProjectLang.CSharp:
									if (regionWizard != null)
									{
										for (int count = 0; count < regionWizard.CodeLines.Length; count++)
										{
											point.Insert(regionWizard.CodeLines[count]);
										}
									}
									else
									{
										addedCode = "//New item code " + FormName + "\r\n";
										point.Insert(string.Format("#region {0} generated code;\r\n", FormName));
										point.Insert(addedCode);
										point.Insert("#endregion\r\n");
									}
									break;
								case OBDELIXProjectLang.VB:
									if (regionWizard != null)
									{
										for (int count = 0; count < regionWizard.CodeLines.Length; count++)
										{
											point.Insert(regionWizard.CodeLines[count]);
										}
									}
									else
									{
										addedCode = "'New Item code" + FormName + "\r\n";
										point.Insert(string.Format("'{0} generated code\r\n", FormName));
										point.Insert(addedCode);
									}
									break;
							}
							point.SmartFormat(start);
						}
					}
				}
				if (element_FormsCollectionCodeItem == null)
				{
					element_FormsCollectionCodeItem = element_FormsManager;
				}
				switch (lang)
				{
					case OBDELIXProjectLang.CSharp:
						classElement.AddVariable(regionWizard != null ? regionWizard.ItemName : FormName + "Item", "SelveRenFormsCollectionItem", element_FormsCollectionCodeItem, EnvDTE.vsCMAccess.vsCMAccessPublic, string.Empty);
						break;
					case OBDELIXProjectLang.VB:
						classElement.AddVariable(regionWizard != null ? regionWizard.ItemName : FormName + "Item", "SelveRenFormsCollectionItem", element_FormsCollectionCodeItem, EnvDTE.vsCMAccess.vsCMAccessPublic, string.Empty);
						break;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
		}
		#endregion

		public static EnvDTE.CodeElement GetApplicationClass(CodeElements collection, string className)
		{
			int i = 0;
			EnvDTE.CodeElement ce = null;
			EnvDTE.CodeElement tempCodeElem = null;
			while ((i < collection.Count) && (tempCodeElem == null))
			{
				i++;
				ce = collection.Item(i);
				if ((ce.Kind == EnvDTE.vsCMElement.vsCMElementClass) && Globals.CompareOBDELIXStrings(ce.Name, className))
				{
					tempCodeElem = ce;
				}
				else if (ce.Kind == EnvDTE.vsCMElement.vsCMElementNamespace)
				{
					tempCodeElem = GetApplicationClass((ce as EnvDTE.CodeNamespace).Members, className);
				}
			}
			return tempCodeElem;
		}
	}
}
