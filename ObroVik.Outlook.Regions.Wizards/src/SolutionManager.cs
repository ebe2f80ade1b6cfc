/*
 * Adds, finds and adjusts assembly references on a project object handed in by the host, reaching
 * every member through late-bound reflection calls (InvokeMember) so no compile-time project type
 * is needed. AddReferenceToProject and UnSetReferenceSpecificVersion both read the project's
 * References collection, ask FindReference for an entry matching the display name, and then clear
 * SpecificVersion on that entry; only the former adds the file when no match exists.
 * ExistsReference calls Find itself, while ReferenceName and GetReferences read single properties.
 * Every method is static and shares no state, and the methods here never cast to the nested COM
 * interfaces and enums.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;

namespace ObroVik
{
        /// <summary>
        /// Holds static helpers only; nothing is instantiated and no field carries state between
        /// calls, so each call starts from the object it is given.
        /// </summary>
        internal class SolutionManager
        {
            /// <summary>
            /// Declared with ComImport, so the runtime binds to the COM interface by this GUID and
            /// lays out its slots in member order; moving, adding or removing a member shifts every
            /// later slot and breaks calls made through this type.
            /// </summary>
            [ComImport, Guid("35D6FB50-35B6-4C81-B91C-3930B0D95386")] 
            internal interface Reference
            {
                [DispId(1)]
                object DTE { [DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }
                [DispId(2)]
                SolutionManager.References Collection { [DispId(2)] [return: MarshalAs(UnmanagedType.Interface)] get; }
                [DispId(3)]
                object ContainingProject { [DispId(3)] [return: MarshalAs(UnmanagedType.Interface)] get; }
                [DispId(4)]
                void Remove();
                [DispId(5)]
                string Name { [return: MarshalAs(UnmanagedType.BStr)] [DispId(5)] get; }
                [DispId(6)]
                SolutionManager.prjReferenceType Type { [DispId(6)] get; }
                [DispId(7)]
                string Identity { [return: MarshalAs(UnmanagedType.BStr)] [DispId(7)] get; }
                [DispId(8)]
                string Path { [return: MarshalAs(UnmanagedType.BStr)] [DispId(8)] get; }
                [DispId(9)]
                string Description { [return: MarshalAs(UnmanagedType.BStr)] [DispId(9)] get; }
                [DispId(10)]
                string Culture { [return: MarshalAs(UnmanagedType.BStr)] [DispId(10)] get; }
                [DispId(11)]
                int MajorVersion { [DispId(11)] get; }
                [DispId(12)]
                int MinorVersion { [DispId(12)] get; }
                [DispId(13)]
                int RevisionNumber { [DispId(13)] get; }
                [DispId(14)]
                int BuildNumber { [DispId(14)] get; }
                [DispId(15)]
                bool StrongName { [DispId(15)] get; }
                [DispId(16)]
                object SourceProject { [DispId(16)] [return: MarshalAs(UnmanagedType.Interface)] get; }
                [DispId(17)]
                bool CopyLocal { [DispId(17)] get; [param: In] [DispId(17)] set; }
                /// <summary>
                /// The extender comes back marshaled as IDispatch, so a caller gets a late-bound
                /// object and must reach its members through reflection or dynamic calls.
                /// </summary>
                [DispId(18)]
                object this[string ExtenderName] { [DispId(18)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
                [DispId(19)]
                object ExtenderNames { [DispId(19)] [return: MarshalAs(UnmanagedType.Struct)] get; }
                [DispId(20)]
                string ExtenderCATID { [return: MarshalAs(UnmanagedType.BStr)] [DispId(20)] get; }
                [DispId(21)]
                string PublicKeyToken { [return: MarshalAs(UnmanagedType.BStr)] [DispId(21)] get; }
                [DispId(22)]
                string Version { [return: MarshalAs(UnmanagedType.BStr)] [DispId(22)] get; }
            }

            /// <summary>
            /// The collection type returned by Reference.Collection and VSProject.References;
            /// DefaultMember("Item") makes Item the default member, matching the DispId(0) on Item
            /// below.
            /// </summary>
            [ComImport, Guid("B8758EE4-0553-4BC9-8432-440449D35C14"), DefaultMember("Item")] 
            internal interface References : IEnumerable
            {
                [DispId(1)]
                object DTE { [DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }
                [DispId(2)]
                object Parent { [DispId(2)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
                [DispId(3)]
                object ContainingProject { [DispId(3)] [return: MarshalAs(UnmanagedType.Interface)] get; }
                [DispId(4)]
                int Count { [DispId(4)] get; }
                /// <summary>
                /// DispId 0 is the COM default member, so a late-bound indexer call on the
                /// collection lands here; index is marshaled as a VARIANT, so any boxed value is
                /// accepted by the marshaler.
                /// </summary>
                [DispId(0)]
                [return: MarshalAs(UnmanagedType.Interface)] 
                SolutionManager.Reference Item([MarshalAs(UnmanagedType.Struct), In] object index);
                /// <summary>
                /// DispId -4 is the standard COM enumerator id, which lets foreach walk the
                /// collection; new hides IEnumerable.GetEnumerator so this COM-marshaled version is
                /// the one called through this interface.
                /// </summary>
                [DispId(-4)]
                [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "")]
                new IEnumerator GetEnumerator();
                /// <summary>
                /// Find is the member the static methods below reach by name through InvokeMember;
                /// FindReference passes a display name into its identity argument.
                /// </summary>
                [DispId(5)]
                [return: MarshalAs(UnmanagedType.Interface)] 
                SolutionManager.Reference Find([MarshalAs(UnmanagedType.BStr), In] string bstrIdentity);
                /// <summary>
                /// Takes a file path as a BSTR; AddReferenceToProject calls it by name with
                /// ReferenceFile only after Find returned nothing.
                /// </summary>
                [DispId(6)]
                [return: MarshalAs(UnmanagedType.Interface)] 
                SolutionManager.Reference Add([MarshalAs(UnmanagedType.BStr), In] string bstrPath);
                [DispId(7)]
                [return: MarshalAs(UnmanagedType.Interface)] 
                SolutionManager.Reference AddActiveX([MarshalAs(UnmanagedType.BStr), In] string bstrTypeLibGuid, [In] int lMajorVer = 0, [In] int lMinorVer = 0, [In] int lLocaleId = 0, [MarshalAs(UnmanagedType.BStr), In] string bstrWrapperTool = "");
                [DispId(8)]
                [return: MarshalAs(UnmanagedType.Interface)]
                SolutionManager.Reference AddProject([In, MarshalAs(UnmanagedType.Interface)] object pProject);
            }

            /// <summary>
            /// Declares the References property whose name the late-bound reads below use; like the
            /// other ComImport types, its member order must match the COM slot order.
            /// </summary>
            [ComImport, Guid("2CFB826F-F6BF-480D-A546-95A0381CC411")] 
            internal interface VSProject
            {
                [DispId(1)]
                SolutionManager.References References { [DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }
                [DispId(2)]
                object BuildManager { [DispId(2)] [return: MarshalAs(UnmanagedType.Interface)] get; }
                [DispId(3)]
                object DTE { [DispId(3)] [return: MarshalAs(UnmanagedType.Interface)] get; }
                [DispId(4)]
                object Project { [DispId(4)] [return: MarshalAs(UnmanagedType.Interface)] get; }
                [DispId(5)]
                [return: MarshalAs(UnmanagedType.Interface)]
                object CreateWebReferencesFolder();
                [DispId(6)]
                object WebReferencesFolder { [DispId(6)] [return: MarshalAs(UnmanagedType.Interface)] get; }
                [DispId(7)]
                [return: MarshalAs(UnmanagedType.Interface)] 
                object AddWebReference([MarshalAs(UnmanagedType.BStr), In] string bstrUrl);
                [DispId(8)]
                string TemplatePath { [return: MarshalAs(UnmanagedType.BStr)] [DispId(8)] get; }
                [DispId(9)]
                void Refresh();
                [DispId(10)]
                bool WorkOffline { [DispId(10)] set; }
                [DispId(11)]
                object Imports { [DispId(11)] [return: MarshalAs(UnmanagedType.Interface)] get; }
                [DispId(12)]
                object Events { [DispId(12)] [return: MarshalAs(UnmanagedType.Interface)] get; }
                [DispId(13)]
                void CopyProject([MarshalAs(UnmanagedType.BStr), In] string bstrDestFolder, [MarshalAs(UnmanagedType.BStr), In] string bstrDestUNCPath, [In] SolutionManager.prjCopyProjectOption copyProjectOption, [MarshalAs(UnmanagedType.BStr), In] string bstrUsername, [MarshalAs(UnmanagedType.BStr), In] string bstrPassword);
                /// <summary>
                /// pVarOut is an out VARIANT, so the caller receives the result as a boxed object.
                /// </summary>
                [DispId(14)]
                void Exec([In] SolutionManager.prjExecCommand command, int bSuppressUI, [MarshalAs(UnmanagedType.Struct), In] object varIn, [MarshalAs(UnmanagedType.Struct)] out object pVarOut);
                [DispId(15)]
                void GenerateKeyPairFiles([MarshalAs(UnmanagedType.BStr), In] string strPublicPrivateFile, [MarshalAs(UnmanagedType.BStr), In] string strPublicOnlyFile = "0");
                [DispId(16)]
                [return: MarshalAs(UnmanagedType.BStr)]
                string GetUniqueFilename([MarshalAs(UnmanagedType.IDispatch), In] object pDispatch, [MarshalAs(UnmanagedType.BStr), In] string bstrRoot, [MarshalAs(UnmanagedType.BStr), In] string bstrDesiredExt);
            }
            /// <summary>
            /// Values are implicitly 0, 1 and 2 in declaration order and cross into COM as those
            /// integers, so reordering members changes what CopyProject receives.
            /// </summary>
            internal enum prjCopyProjectOption
            {
                prjRunFiles,
                prjProjectFiles,
                prjAllFiles
            }
            /// <summary>
            /// Its only member has the value 0, which is the integer Exec sends as command.
            /// </summary>
            internal enum prjExecCommand
            {
                prjExecCommandHandleInvalidStartupObject
            }
            /// <summary>
            /// prjReferenceTypeAssembly is 0 and prjReferenceTypeActiveX is 1; Reference.Type is
            /// read back as one of these integers, so the declared order decides how it is read.
            /// </summary>
            internal enum prjReferenceType
            {
                prjReferenceTypeAssembly,
                prjReferenceTypeActiveX
            }
            /// <summary>
            /// Add an assembly reference to the given project.
            /// </summary>
            /// <returns>A reference object that represents the added or already existing reference.</returns>
            internal static object AddReferenceToProject(
                                            object TargetProjectObject,
                                            string ReferenceFile,
                                            string ReferenceDisplayName,
                                            bool IsChrome)
            {
                // The outer try turns any exception not caught inside, including one thrown by
                // FindReference on the IsChrome path, into a trace line and a null result.
                try
                {


                    // Stays null when TargetProjectObject is null or its References property
                    // cannot be read, which skips all later steps and ends in the final return
                    // null.
                    object refManager = null;
                    if (TargetProjectObject != null)
                    {
                        try
                        {
                            // Both branches read the same "References" property by name, so the
                            // collection is obtained the same way whichever value IsChrome has.
                            if (IsChrome)
                            {
                                refManager = TargetProjectObject.GetType().InvokeMember("References", BindingFlags.GetProperty, null, TargetProjectObject, null);
                            }
                            else
                            {
                                refManager = TargetProjectObject.GetType().InvokeMember("References", BindingFlags.GetProperty, null, TargetProjectObject, null);
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failed property read is swallowed here rather than reaching the
                            // outer catch, so no trace line is written for it.
                            refManager = null;
                        }
                    }

                    if (refManager != null)
                    {

                        object newReference = null;
                        // The lookup uses ReferenceDisplayName while the Add below uses
                        // ReferenceFile, so a match on the display name is reused as is and the
                        // file is not added again.
                        newReference = FindReference(refManager, ReferenceDisplayName, IsChrome);
                        if (newReference == null)
                        {
                            // Both branches call Add with the file path as its single argument; if
                            // Add throws, the catch leaves newReference null and the method
                            // returns null after tracing the message.
                            if (IsChrome)
                            {
                                try
                                {
                                    newReference = refManager.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, refManager, new object[1] { ReferenceFile });
                                }
                                catch (Exception exc)
                                {
                                    Trace.WriteLine(exc.Message);
                                }
                            }
                            else
                            {
                                try
                                {
                                    newReference = refManager.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, refManager, new object[1] { ReferenceFile });
                                }
                                catch (Exception exc)
                                {
                                    Trace.WriteLine(exc.Message);
                                }

                            }
                        }
                        // Runs for both a found and a newly added reference, so an existing
                        // reference also gets its SpecificVersion flag cleared.
                        if (newReference != null)
                        {
                            try
                            {
                                // The property is read by name and passed through
                                // Convert.ToBoolean, so a boxed bool works directly; if the member
                                // is missing or the read fails, the catch below skips the change
                                // and the reference is still returned.
                                bool sv = Convert.ToBoolean(newReference.GetType().InvokeMember("SpecificVersion", BindingFlags.GetProperty, null, newReference, new object[] { }));
                                if (sv)
                                {
                                    // When IsChrome is true the flag is left as it was; only the
                                    // other path writes false back. Example: a non-IsChrome
                                    // reference with SpecificVersion true ends with false, while
                                    // an IsChrome one stays true.
                                    if (IsChrome)
                                    {
                                    }
                                    else
                                    {
                                        newReference.GetType().InvokeMember("SpecificVersion", BindingFlags.SetProperty, null, newReference, new object[] { false });
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                            }
                        }
                        // Returns the found or added reference, or null when Add failed; the final
                        // return null is reached only when refManager was null or an exception hit
                        // the outer catch.
                        return newReference;
                    }
                }
                catch (Exception e)
                {
                    // Only the exception message is traced; the caller just sees null.
                    Trace.WriteLine(e.Message);
                }

                return null;
            }
            /// <summary>
            /// Same steps as AddReferenceToProject without the Add: it only clears SpecificVersion
            /// on a reference already found by ReferenceDisplayName and returns it, or null when
            /// none matches.
            /// </summary>
            internal static object UnSetReferenceSpecificVersion(
                                            object TargetProjectObject,
                                            string ReferenceFile,
                                            string ReferenceDisplayName,
                                            bool IsChrome)
            {
                try
                {
                    object refManager = null;
                    if (TargetProjectObject != null)
                    {
                        try
                        {
                            if (IsChrome)
                            {
                                refManager = TargetProjectObject.GetType().InvokeMember("References", BindingFlags.GetProperty, null, TargetProjectObject, null);
                            }
                            else
                            {
                                refManager = TargetProjectObject.GetType().InvokeMember("References", BindingFlags.GetProperty, null, TargetProjectObject, null);
                            }
                        }
                        catch (Exception exc)
                        {
                            refManager = null;
                        }
                    }

                    if (refManager != null)
                    {
                        object newReference = null;
                        // FindReference may throw on the IsChrome path; that lands in the outer
                        // catch below, which traces the message and returns null.
                        newReference = FindReference(refManager, ReferenceDisplayName, IsChrome);                       
                        if (newReference != null)
                        {
                            try
                            {
                                bool sv = Convert.ToBoolean(newReference.GetType().InvokeMember("SpecificVersion", BindingFlags.GetProperty, null, newReference, new object[] { }));
                                if (sv)
                                {
                                    if (IsChrome)
                                    {
                                    }
                                    else
                                    {
                                        newReference.GetType().InvokeMember("SpecificVersion", BindingFlags.SetProperty, null, newReference, new object[] { false });
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                            }
                        }
                        // Null here means no match was found; no reference is created by this
                        // method.
                        return newReference;
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.Message);
                }

                return null;
            }

            /// <summary>
            /// Returns true only when Find yields a non-null object; a null project, an unreadable
            /// References property, or any exception from Find all give false.
            /// </summary>
            internal static bool ExistsReference(
                                            object TargetProjectObject,
                                            string ReferenceDisplayName,
                                            bool IsChrome)
            {
                try
                {


                    object refManager = null;
                    if (TargetProjectObject != null)
                    {
                        try
                        {
                            if (IsChrome)
                            {
                                refManager = TargetProjectObject.GetType().InvokeMember("References", BindingFlags.GetProperty, null, TargetProjectObject, null);
                            }
                            else
                            {
                                refManager = TargetProjectObject.GetType().InvokeMember("References", BindingFlags.GetProperty, null, TargetProjectObject, null);
                            }
                        }
                        catch
                        {
                            refManager = null;
                        }
                    }

                    if (refManager != null)
                    {
                        object newReference = null;

                        // Calls Find directly instead of FindReference, so on both paths a
                        // throwing Find reaches the outer catch and is traced, and the result is
                        // false.
                        if (IsChrome)
                        {
                            newReference = refManager.GetType().InvokeMember("Find", BindingFlags.InvokeMethod, null, refManager, new object[1] { ReferenceDisplayName });
                        }
                        else
                        {
                            newReference = refManager.GetType().InvokeMember("Find", BindingFlags.InvokeMethod, null, refManager, new object[1] { ReferenceDisplayName });
                        }

                        // Any non-null result counts as present; what Find matches on is decided
                        // by the collection, not here.
                        return (newReference != null);
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.Message);
                }

                // Reached when refManager is null or after an exception was traced.
                return false;
            }

            /// <summary>
            /// Wraps the late-bound Find call; callers pass the collection read from the project's
            /// References property and a display name as bstrIdentity.
            /// </summary>
            internal static object FindReference(object refManager, string bstrIdentity, bool IsChrome)
            {
                // A null collection gives null without calling anything, so callers can pass the
                // result of a failed References read straight in.
                if (refManager == null)
                {
                    return null;
                }
                object item = null;

                // On this path an exception from Find is not caught and goes to the caller; on the
                // other path it is swallowed and null is returned. Example: a throwing Find gives
                // a trace and null from AddReferenceToProject when IsChrome is true, but with
                // IsChrome false that method goes on to call Add.
                if (IsChrome)
                {
                    item = refManager.GetType().InvokeMember("Find", BindingFlags.InvokeMethod, null, refManager, new object[1] { bstrIdentity });
                }
                else
                {
                    try
                    {
                        item = refManager.GetType().InvokeMember("Find", BindingFlags.InvokeMethod, null, refManager, new object[1] { bstrIdentity });
                    }
                    catch (Exception exc)
                    {
                    }
                }

                return item;
            }

            /// <summary>
            /// Reads Name late-bound from a reference object; a null reference gives string.Empty,
            /// and Convert.ToString also turns a null Name into string.Empty, so the result is
            /// never null. Exceptions from the call are not caught and reach the caller.
            /// </summary>
            internal static string ReferenceName(object adxxReference, bool IsChrome)
            {
                if (adxxReference == null)
                {
                    return string.Empty;
                }

                string name = string.Empty;

                if (IsChrome)
                {
                    name = Convert.ToString(adxxReference.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, adxxReference, new object[] { }));
                }
                else
                {
                    name = Convert.ToString(adxxReference.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, adxxReference, new object[] { }));
                }

                return name;
            }

            /// <summary>
            /// Returns the References property of the given object with no lookup or wrapping.
            /// vsProject must be non-null, since GetType is called on it directly, and errors from
            /// the property read are not caught here.
            /// </summary>
            internal static object GetReferences(object vsProject, bool IsChrome)
            {
                object references = null;
                if (IsChrome)
                {
                    // With a null argument array InvokeMember passes no arguments, the same as the
                    // empty arrays used for the SpecificVersion and Name reads above.
                    references = vsProject.GetType().InvokeMember("References", BindingFlags.GetProperty, null, vsProject, null);
                }
                else
                {
                    references = vsProject.GetType().InvokeMember("References", BindingFlags.GetProperty, null, vsProject, null);
                }
                return references;
            }
        }
}
