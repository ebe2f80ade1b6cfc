namespace telsaTia.Outlook.FlexFileAddIn.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("telsaTia.Outlook.FlexFileAddIn.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        internal static System.Drawing.Bitmap Delete_32 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Delete_32", resourceCulture))); }
        }
        
        internal static System.Drawing.Bitmap FileFolder_32 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("FileFolder_32", resourceCulture))); }
        }
        
        internal static System.Drawing.Bitmap FolderOpen_32 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("FolderOpen_32", resourceCulture))); }
        }
        
        internal static string MatchByConversationDescription {
            get { return ResourceManager.GetString("MatchByConversationDescription", resourceCulture); }
        }
        
        internal static string MatchByDomainDescription {
            get { return ResourceManager.GetString("MatchByDomainDescription", resourceCulture); }
        }
        
        internal static string MatchByNameDescription {
            get { return ResourceManager.GetString("MatchByNameDescription", resourceCulture); }
        }
    }
}
