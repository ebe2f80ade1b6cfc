/*
 * Finds the automation object of the running development environment that belongs to this process,
 * then lists into a ListBox every class in the first active project that is, or derives from, the
 * type FormType returns. ScanADXXForms drives it: GetDTE searches the running object table and
 * leaves the result in dteObj. The first active project's items then pass through ProcessItems,
 * ProcessNamespace and ProcessClass, and each class is tested by ProcessBases. Initialize stores
 * the designed component and the change service. Each scan overwrites dteObj and ProjectKind, and
 * ScanADXXForms adds to the ListBox without clearing it.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using EnvDTE;
using System.IO;

namespace ObroVik.Extensions.Design
{
	public abstract class ADXXFormsItemDesigner : ComponentDesigner
	{
		internal enum vsCMElement
		{
			vsCMElementAssignmentStmt = 16,
			vsCMElementAttribute = 7,
			vsCMElementClass = 1,
			vsCMElementDeclareDecl = 24,
			vsCMElementDefineStmt = 25,
			vsCMElementDelegate = 9,
			vsCMElementEnum = 10,
			vsCMElementEvent = 38,
			vsCMElementEventsDeclaration = 22,
			vsCMElementFunction = 2,
			vsCMElementFunctionInvokeStmt = 14,
			vsCMElementIDLCoClass = 33,
			vsCMElementIDLImport = 31,
			vsCMElementIDLImportLib = 32,
			vsCMElementIDLLibrary = 34,
			vsCMElementImplementsStmt = 18,
			vsCMElementImportStmt = 35,
			vsCMElementIncludeStmt = 27,
			vsCMElementInheritsStmt = 17,
			vsCMElementInterface = 8,
			vsCMElementLocalDeclStmt = 13,
			vsCMElementMacro = 29,
			vsCMElementMap = 30,
			vsCMElementMapEntry = 36,
			vsCMElementModule = 39,
			vsCMElementNamespace = 5,
			vsCMElementOptionStmt = 19,
			vsCMElementOther = 0,
			vsCMElementParameter = 6,
			vsCMElementProperty = 4,
			vsCMElementPropertySetStmt = 15,
			vsCMElementStruct = 11,
			vsCMElementTypeDef = 26,
			vsCMElementUDTDecl = 23,
			vsCMElementUnion = 12,
			vsCMElementUsingStmt = 28,
			vsCMElementVariable = 3,
			vsCMElementVBAttributeGroup = 21,
			vsCMElementVBAttributeStmt = 20,
			vsCMElementVCBase = 37
		}
		internal enum vsCMAccess
		{
			vsCMAccessAssemblyOrFamily = 64,
			vsCMAccessDefault = 32,
			vsCMAccessPrivate = 2,
			vsCMAccessProject = 4,
			vsCMAccessProjectOrProtected = 12,
			vsCMAccessProtected = 8,
			vsCMAccessPublic = 1,
			vsCMAccessWithEvents = 128
		}
	
		private Guid						regMenuGroup;
		/// <summary>
		/// Subclasses supply the base type to search for; ScanADXXForms passes it as baseType, so
		/// only classes whose resolved base equals or derives from it are listed.
		/// </summary>
		internal		abstract			System.Type			FormType();

		/// <summary>
		/// PreserveSig=false makes interop turn a failing HRESULT into a thrown exception, so there
		/// is no return code to check.
		/// </summary>
		[DllImport("oleaut32.dll", CharSet=CharSet.Unicode, PreserveSig=false)]
		public static extern void RegisterTypeLib(
			[MarshalAs(UnmanagedType.Interface)]System.Runtime.InteropServices.ComTypes.ITypeLib ptlib,
			[MarshalAs(UnmanagedType.LPWStr)]string szFullPath,
			[MarshalAs(UnmanagedType.LPWStr)]string szHelpDir);

        [DllImport("oleaut32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        public static extern void UnRegisterTypeLib(
            ref Guid g,
            int wVerMajor,
            int wVerMinor,
            int LCID,
            System.Runtime.InteropServices.ComTypes.SYSKIND syskind);

		/// <summary>
		/// PreserveSig is left at its default, so the HRESULT comes back as the int result and
		/// nothing is thrown on failure.
		/// </summary>
		[DllImport("ole32.dll")]
		public static extern int GetRunningObjectTable(
			int reserved,
			out System.Runtime.InteropServices.ComTypes.IRunningObjectTable prot);

		[DllImport("ole32.dll")]
		public static extern int CreateBindCtx(
			int reserved,
			out System.Runtime.InteropServices.ComTypes.IBindCtx ppbc);

		/// <summary>
		/// Trims both strings and compares them case-insensitively with the invariant culture, so "
		/// .SLN " and ".sln" give true; a null argument throws NullReferenceException from Trim.
		/// </summary>
		public static		bool				CompareOBDELIXStrings(string str1, string str2)
		{
			if(String.Compare(str1.Trim(), str2.Trim(), true, CultureInfo.InvariantCulture) == 0)
				return true;
			else return false;
		}

		/// <summary>
		/// Fetched in Initialize from the designer's site; it is null if the host offers no such
		/// service.
		/// </summary>
		private		IComponentChangeService			iComponentChangeService = null;
		/// <summary>
		/// Holds the environment object found by the last GetDTE call in ScanADXXForms, or null
		/// when none matched.
		/// </summary>
		public		object						dteObj = null;
		/// <summary>
		/// Set from the Kind of the first active project during a scan; if that project is null it
		/// keeps its earlier value.
		/// </summary>
		public		string						ProjectKind = string.Empty;
		internal	object						instance = null;

		public	ADXXFormsItemDesigner()
		{
		}	

		internal		object				DTEObj
		{get { return dteObj;} }

		/// <summary>
		/// Walks every running-object-table entry and accepts the first one that passes either of
		/// two rules, returning at once; if none passes, dteObj ends as null.
		/// </summary>
		internal static void GetDTE(out object dteObj)
		{
			dteObj = null;
			IntPtr fetched = IntPtr.Zero;  
			System.Runtime.InteropServices.ComTypes.IRunningObjectTable prot;
			System.Runtime.InteropServices.ComTypes.IEnumMoniker enumMoniker;
			System.Runtime.InteropServices.ComTypes.IBindCtx bind; 
			string name, pos;
			int hwnd = 0;
			// Off Windows there is no ole32: the process that plays Visual Studio puts its running object table in the AppDomain.
			if (Environment.OSVersion.Platform == PlatformID.Win32NT) GetRunningObjectTable(0, out prot); else prot = (System.Runtime.InteropServices.ComTypes.IRunningObjectTable)AppDomain.CurrentDomain.GetData("IRunningObjectTable");
			prot.EnumRunning(out enumMoniker);      
			enumMoniker.Reset(); 
			System.Runtime.InteropServices.ComTypes.IMoniker[] monikers = new System.Runtime.InteropServices.ComTypes.IMoniker[1];
			bool nohwnd = false;
			// A process id such as 1234 becomes "1234", and the first rule accepts a display name
			// like "!VisualStudio.DTE...:1234" because it ends with ":1234".
			pos = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
			try
			{
				int ProcessId;
				ProcessId = System.Diagnostics.Process.GetCurrentProcess().Id;
				// This handle is compared with each candidate's main window; if the lookup throws,
				// nohwnd makes the second rule take the first solution entry it reaches without
				// that check.
				hwnd = (int)((IntPtr)MainWindowFinder.Find(ProcessId));
               
			}
			catch
			{
				nohwnd = true;
			}
			object Parent, MainWindow;
			int testhwnd;
			// Next returns 0 (S_OK) while it still fetched a moniker; passing a zero pointer for
			// the count means the number fetched is not reported.
			while(enumMoniker.Next(1, monikers, fetched) == 0)
			{
				// A bind context is created only on Win32NT; on other platforms GetDisplayName
				// receives null.
				bind = null; if (Environment.OSVersion.Platform == PlatformID.Win32NT) CreateBindCtx (0, out bind);
				monikers[0].GetDisplayName (bind, null, out name); 
				if((name.StartsWith("!VisualStudio.DTE")) && (name.EndsWith(":" + pos)))
				{
					//Visual Studio .NET DTE
					prot.GetObject(monikers[0], out dteObj);
					return;
				}
				// Second rule: the entry is named like a solution file. Its object is a solution
				// whose Parent is the environment object, and it is kept only if that object's
				// main window HWnd equals this process's main window, so solutions open in other
				// instances are skipped.
				if(System.IO.Path.HasExtension(name))
				{
					//VS2005
					if(Globals.CompareOBDELIXStrings(System.IO.Path.GetExtension(name), ".sln"))
					{
						prot.GetObject(monikers[0], out dteObj);
						Parent = dteObj.GetType().InvokeMember("Parent", BindingFlags.GetProperty, null, dteObj, null);
						MainWindow = Parent.GetType().InvokeMember("MainWindow", BindingFlags.GetProperty, null, Parent, null);
						testhwnd = System.Convert.ToInt32(MainWindow.GetType().InvokeMember("HWnd", BindingFlags.GetProperty, null, MainWindow, null));
						if((hwnd == testhwnd) || nohwnd)
						{
							dteObj = Parent;
							return;
						}
						else
						{
							// Clearing the candidate means a rejected solution is never left in
							// dteObj if the loop then ends with no match.
							dteObj = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the same two matching rules as GetDTE but calls the WindowsAPI imports, always
		/// creates a bind context and writes straight into the dteObj field.
		/// </summary>
		void GetDTE_old()
		{
			IntPtr fetched = IntPtr.Zero;  
			System.Runtime.InteropServices.ComTypes.IRunningObjectTable prot;
			System.Runtime.InteropServices.ComTypes.IEnumMoniker enumMoniker;
			System.Runtime.InteropServices.ComTypes.IBindCtx bind; 
			string name, pos;
			int hwnd = 0;
			WindowsAPI.GetRunningObjectTable(0, out prot);
			prot.EnumRunning(out enumMoniker);      
			enumMoniker.Reset(); 
			System.Runtime.InteropServices.ComTypes.IMoniker[] monikers = new System.Runtime.InteropServices.ComTypes.IMoniker[1];
			bool nohwnd = false;
			int ProcessId;
			ProcessId = System.Diagnostics.Process.GetCurrentProcess().Id;
			pos = ProcessId.ToString();
			try
			{
				hwnd = System.Convert.ToInt32((IntPtr)MainWindowFinder.Find(ProcessId));
               
			}
			catch
			{
				nohwnd = true;
			}
			while(enumMoniker.Next(1, monikers, fetched) == 0)
			{
				WindowsAPI.CreateBindCtx (0, out bind);
				monikers[0].GetDisplayName (bind, null, out name); 

				if((name.StartsWith("!VisualStudio.DTE")) && (name.EndsWith(":" + pos)))
				{
					//Visual Studio .NET DTE
					prot.GetObject(monikers[0], out dteObj);
					return;
				}
				if(System.IO.Path.HasExtension(name))
				{
					//VS2005
					if(ADXXFormsItemDesigner.CompareOBDELIXStrings(System.IO.Path.GetExtension(name), ".sln"))
					{
						prot.GetObject(monikers[0], out dteObj);
						object Parent = dteObj.GetType().InvokeMember("Parent", BindingFlags.GetProperty, null, dteObj, null);
						object MainWindow = Parent.GetType().InvokeMember("MainWindow", BindingFlags.GetProperty, null, Parent, null);
						int testhwnd = System.Convert.ToInt32(MainWindow.GetType().InvokeMember("HWnd", BindingFlags.GetProperty, null, MainWindow, null));

						if((hwnd == testhwnd) || nohwnd)
						{
							dteObj = Parent;
							return;
						}
						else
						{
							dteObj = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks the class's direct bases from the code model. Each class-kind base name is
		/// resolved by reflection, first with Type.GetType and then in baseType's assembly. It
		/// returns true as soon as one resolved type equals baseType or derives from it. Any
		/// exception is swallowed and yields false.
		/// </summary>
		private bool ProcessBases(CodeClass classObj, System.Type baseType) 
		{
			System.Type t;
			string fname;
			CodeElement So = null; 
			CodeElements So1 = null;

			try
			{
				So1 = classObj.Bases; 

				// Code-model collections are indexed from 1, so the loop runs from 1 to Count
				// inclusive.
				for (int cnt = 1; cnt <= So1.Count; cnt++) 
				{ 

					So = So1.Item(cnt); 
						
					if ( So.Kind == EnvDTE.vsCMElement.vsCMElementClass ) 
					{ 
						fname=So.FullName; 
						// Turns a "::"-separated name into reflection form, for example "A::B::C"
						// becomes "A.B.C".
						fname = fname.Replace("::", "."); 
						  
						// The true argument makes the lookup ignore case, and false returns null
						// instead of throwing when the type is unknown.
						t=Type.GetType(fname, false, true) ?? baseType.Assembly.GetType(fname, false, true); 

						if(t!=null) 
						{ 
							if (t.IsSubclassOf(baseType) ||  t.Equals(baseType)) 
								return true; 
						} 
					} 
				} 
			}
			catch
			{
			}
			return false; 
		}

		private void ProcessClass(CodeClass _class, ListBox listBox, System.Type baseType)
		{
			if(ProcessBases(_class, baseType))
			{
				string fname = _class.FullName;
				// The listed name uses the same "::" to "." form that ProcessBases resolves.
				listBox.Items.Add(fname.Replace("::", "."));
			}
		}

		/// <summary>
		/// Recurses into nested namespaces and tests each class; members inside classes are not
		/// walked, so nested classes are never listed.
		/// </summary>
		private void ProcessNamespace(CodeNamespace _namespace, ListBox listBox, System.Type baseType)
		{
			CodeElements codeElementsObj;
			CodeElement codeElementObj;
			codeElementsObj = _namespace.Members;

			for(int iCount = 1; iCount <= codeElementsObj.Count; iCount++)
			{
				codeElementObj = codeElementsObj.Item(iCount);

				switch(codeElementObj.Kind)
				{
					case EnvDTE.vsCMElement.vsCMElementNamespace:
						ProcessNamespace(codeElementObj as CodeNamespace, listBox, baseType);
						break;
					case EnvDTE.vsCMElement.vsCMElementClass:
						ProcessClass(codeElementObj as CodeClass, listBox, baseType);
						break;
				}
			}
		}

		/// <summary>
		/// Project items that have a FileCodeModel are parsed at their top-level code elements;
		/// items without one, such as folders, are recursed through their own ProjectItems.
		/// Children of an item that has a code model are not visited.
		/// </summary>
		private void ProcessItems(ProjectItems rootObj, ListBox listBox, System.Type baseType)
		{
			FileCodeModel fileCodeModelObj = null;
			ProjectItem projectItemObj = null;
			CodeElement	codeElementObj = null;
			CodeElements codeElementsObj = null;
			ProjectItems itemsObj = null;
			itemsObj = rootObj;
	
			for(int iCount = 1; iCount <= itemsObj.Count; iCount++)
			{
				projectItemObj = itemsObj.Item(iCount);
				fileCodeModelObj = projectItemObj.FileCodeModel;

				if(fileCodeModelObj != null)
				{
					codeElementsObj = fileCodeModelObj.CodeElements;
					for(int i = 1; i <= codeElementsObj.Count; i++)
					{
						codeElementObj = codeElementsObj.Item(i);
						switch(codeElementObj.Kind)
						{
							case EnvDTE.vsCMElement.vsCMElementNamespace:
								ProcessNamespace(codeElementObj as CodeNamespace, listBox, baseType);
								break;
							case EnvDTE.vsCMElement.vsCMElementClass:
								ProcessClass(codeElementObj as CodeClass, listBox, baseType);
								break;
						}
					}
					
				}
				else
				{
					ProcessItems(projectItemObj.ProjectItems, listBox, baseType);
				}
			}
		}

		/// <summary>
		/// Throws ApplicationException when no environment object is found and returns quietly when
		/// no project is active. Only the first active project is scanned, and found class names
		/// are added to whatever the ListBox already holds.
		/// </summary>
		public void ScanADXXForms(ListBox listBox)
		{
			object proj = null;
			GetDTE(out dteObj);
			if(DTEObj == null) throw new ApplicationException("Error: The active process of Visual Studio is not found.");
			System.Array activex = dteObj.GetType().InvokeMember("ActiveSolutionProjects", BindingFlags.GetProperty, null, dteObj, null) as System.Array;
			// The empty case returns before BeginUpdate, so there is no EndUpdate to pair.
			if(activex.Length == 0) 
			{ 
				return;
			}
			try
			{
				proj = activex.GetValue(0);
				// BeginUpdate is matched by EndUpdate in the finally block, so the ListBox resumes
				// drawing even if the scan throws.
				listBox.BeginUpdate();
				if(proj != null) 
				{
					ProjectKind = Convert.ToString(proj.GetType().InvokeMember("Kind",BindingFlags.GetProperty,null, proj, new object[0]));
				}
                
				EnvDTE.ProjectItems items = proj.GetType().InvokeMember("ProjectItems",BindingFlags.GetProperty,null, proj, null) as EnvDTE.ProjectItems;
				ProcessItems(items, listBox, FormType());
			}
			finally
			{
				listBox.EndUpdate();
				if(proj != null) 
				{
					// The project is released only when it is a runtime-callable wrapper; it must
					// not be used after this point.
					if(System.Runtime.InteropServices.Marshal.IsComObject(proj))
					{
						System.Runtime.InteropServices.Marshal.ReleaseComObject(proj);
					}
				}
			}
		}

		/// <summary>
		/// base.Initialize runs first because it sets the component's site, which GetService relies
		/// on; a new menu-group Guid is made for each designer instance.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			regMenuGroup = Guid.NewGuid();
			iComponentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			instance = component;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
			}
			base.Dispose(disposing);
		}
	}
}
