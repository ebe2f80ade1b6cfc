using System;
using System.Windows.Forms;


namespace ObroVik.Extensions
{
	#region OlkCustomHostHook

	internal class OBDELIXCustomHostHook 
	{
		#region Property

		/// <summary>
		/// Specifies the host version of the Microsoft Outlook.
		/// </summary>
		internal OBDELIXHostVersion HostVersion
		{
			get { return hostVersion; }
		}

		/// <summary>
		/// Specifies the Microsoft Outlook host type.
		/// </summary>
		internal OBDELIXHostType HostType
		{
      get { return hostType; }
		}

    #region ActiveFormHandle

    /// <summary>
    /// Gets a handle of the active form.
    /// </summary>
    /// <remarks><para>
    /// While reading this property returns a handle of the active managed form or IntPtr.Zero if there is no active form. 
    /// </para></remarks>
    internal IntPtr ActiveFormHandle
    {
      get { return fActiveFormHandle; }
      set
      {
        if (fActiveFormHandle != value)
        {
          if (fActiveFormHandle != IntPtr.Zero)
          {
            DoFocused(fActiveFormHandle, false);
            if (value != IntPtr.Zero)
              DoFocused(value, true);
          }
          else
          {
            if (value != IntPtr.Zero)
              DoFocused(value, true);
          }
          fActiveFormHandle = value;        
        }
      }
    }

    #endregion

    #region IsIMEComposition

    /// <summary>
    /// IsIMEComposition
    /// </summary>
    internal bool IsIMEComposition
    {
      get { return fIsIMEComposition; }
      set 
      {
        if (fIsIMEComposition != value)
          fIsIMEComposition = value;
      }
    }

    #endregion

		#endregion

    internal OBDELIXKeyboardHook keyboardHook = null;
		internal OBDELIXMessageHook messageHook = null;
		internal OBDELIXMessageRetHook messageRetHook = null;
    internal OBDELIXGetMessageHook getMessageHook = null;

    internal OBDELIXIntResource intResource = null;
		internal bool MenuActive = false;

		protected OBDELIXHostVersion hostVersion = OBDELIXHostVersion.vUnknown;
		protected OBDELIXHostType hostType = OBDELIXHostType.Unknown;

		private AppDomain obdelixExtensionDomain = null;
		private System.Runtime.Remoting.Lifetime.ILease lease = null;

    #region private fields

    private IntPtr fActiveFormHandle = IntPtr.Zero;
    private bool fIsIMEComposition = false;

    #endregion

    public OBDELIXCustomHostHook() : base() {}

		#region Methods

		public virtual void Dispose()
		{
			if (keyboardHook != null)
			{
        keyboardHook.Dispose();
        keyboardHook = null;
      }

			if (messageHook != null)
			{
        messageHook.Dispose();
        messageHook = null;
      }

			if (messageRetHook != null)
			{
        messageRetHook.Dispose();
        messageRetHook = null;
      }

      if (getMessageHook != null)
      {
        getMessageHook.Dispose();
        getMessageHook = null;
      }

      if (intResource != null)
			{
        if (RegistrySettings.StartIntResourceNET)
				  intResource.Unregister();
        else
        {
          intResource.Dispose();
          intResource = null;
        }
			}
		}

    internal void DoFocused(System.IntPtr handleFocused, bool flagFocused) 
    {
			WindowsAPI.SendMessage(handleFocused, (int)SubclassMessages.msgObdelixCommand, (IntPtr)111, (IntPtr)Convert.ToInt32(flagFocused));
		}

		internal void InitializeIntResource()
		{
      Log.AddMessage("InitializeInResource");
      if (RegistrySettings.StartIntResourceNET)
      {
        // Register IntResource
        WindowsAPI.AddAtom(Utils.StartIntResourceNETAtomName);
        intResource = OBDELIXIntResource.GetInstance();
        if (intResource == null)
          intResource = OBDELIXIntResource.LoadAssembly(out obdelixExtensionDomain);
        lease = (System.Runtime.Remoting.Lifetime.ILease)intResource.GetLifetimeService();
        if (lease != null)
          lease.Register((System.Runtime.Remoting.Lifetime.ISponsor)intResource);
        Exception eX = intResource.Register();
        if (eX != null)
          throw eX;
      }
      else
        intResource = new OBDELIXIntResource();
		}

		#region AddCTP

		/// <summary>
		/// Includes a user control in a managed host;
		/// </summary>
		/// <param name="CTPFactory">Factory for a user control</param>
		/// <param name="CTPParentWindow">The parent window for a user control</param>
		/// <param name="pCTPParam">COM pointer for a host object</param>
		/// <returns>an integer which value defines the status of the method</returns>
		public int AddCTP(object CTPFactory, object CTPParentWindow, IntPtr pCTPParam)
		{
			int lResult = (int)OBDELIXAppStates.astateFAIL;
      using (new LogIndent("SelveRenHook.AddCTP"))
      {
        if (hostVersion >= OBDELIXHostVersion.v2007)
        {
          if (intResource == null)
            InitializeIntResource();
          if (intResource != null)
            lResult = intResource.DoAddCTP(CTPFactory, CTPParentWindow, pCTPParam);
        }
        return lResult;
      }
		}

    #endregion

    #region UpdateCTP

		/// <summary>
		/// Updates a user control in a managed host;
		/// </summary>
		/// <param name="CTPParentWindow">Window that owns the taskpane</param>
		/// <param name="pCTPParam">COM pointer for a host object</param>
		/// <returns>an integer which value defines the status of the method</returns>
		public int UpdateCTP(object CTPParentWindow, IntPtr pCTPParam)
		{
			int lResult = (int)OBDELIXAppStates.astateFAIL;
      using (new LogIndent("SelveRenHook.UpdateCTP"))
      {
        if (hostVersion >= OBDELIXHostVersion.v2007)
        {
          if (intResource != null)
            lResult = intResource.DoUpdateCTP(CTPParentWindow, pCTPParam);
        }
        return lResult;
      }
		}

    #endregion

		#region DeleteCTP
		/// <summary>
		/// Removes a user control from a managed host
		/// </summary>
		/// <param name="position">Position of taskpane in user control collection</param>
		/// <param name="CTPParentWindow">Window object of parent form</param>
		/// <returns>an integer which value defines the status of the method</returns>
		public int DeleteCTP(int position, object CTPParentWindow)
		{
			if (hostVersion >= OBDELIXHostVersion.v2007)
			{
				if (intResource == null)
					InitializeIntResource();
				if (intResource != null)
					return intResource.DoDeleteCTP(position, CTPParentWindow);
        else
          return (int)OBDELIXAppStates.astateFAIL;
			}
			else
				return (int)OBDELIXAppStates.astateFAIL;
		}

	    #endregion

		#region "Advanced Commands"

		/// <summary>
		/// Provides Outlook with an alternate user interface for Outlook's dialog boxes, 
		/// such as Print Preview, Choose Field, Go To Date, etcetera.
		/// </summary>
		/// <param name="cfunc">Integer value indicating which Advanced Command is being invoked by the UI.</param>
		/// <param name="pcParam">Input given by the Advanced Commands UI and any output to be given by the user.</param>
		/// <returns><para>
    /// The return value determines the further handling of the Outlook's command.
		/// </para></returns>
    public int AdvancedCommand(OBDELIXAdvCommand cfunc, IntPtr pcParam)
    {
      if (intResource == null)
        InitializeIntResource();
			if (intResource != null)
				return intResource.DoAdvancedCommand(cfunc, pcParam);
			else
				return 1; // acciUseCodeHelp;
		}
    
    #endregion

    internal virtual void EnableHooks(OBDELIXEnabledHooks hookID, bool enable)
		{
			if (!enable)
			{
        switch (hookID)
        {
          case OBDELIXEnabledHooks.keyboard:
            {
              if (keyboardHook != null)
              {
                keyboardHook.Dispose();
                keyboardHook = null;
              }
              break;
            }
          case OBDELIXEnabledHooks.callWndProc:
            {
              if (messageHook != null)
              {
                messageHook.Dispose();
                messageHook = null;
              }
              break;
            }
          case OBDELIXEnabledHooks.retWndProc:
            {
              if (messageRetHook != null)
              {
                messageRetHook.Dispose();
                messageRetHook = null;
              }
              break;
            }
          
          case OBDELIXEnabledHooks.getMessage:
            {
              if (getMessageHook != null)
              {
                getMessageHook.Dispose();
                getMessageHook = null;
              }
              break;
            }
          default: break;
        }
			}
		}

		#endregion
	}
	#endregion
}
