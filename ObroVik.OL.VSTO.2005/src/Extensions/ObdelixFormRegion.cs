/*
 * Keeps the size and show state of one OBDELIXForm's docked region and persists them. Initialize
 * works out the starting values: client layouts are fixed to normal, others ask the host window by
 * custom message and fall back to the registry. Setting State either sends the new state to the
 * host window or, for an injected form, changes the owner's docking and visibility directly. Store
 * writes size and state back, size and state going to two registry keys the owner supplies.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.Extensions {
    internal class ObdelixFormRegion	{
        private OBDELIXForm Owner;
        private int fSize;
        /// <summary>
        /// Backing field of State; assigning it directly, as Initialize does, skips the message and
        /// layout work the State setter performs.
        /// </summary>
        internal ObdelixInternalRegionState fState; 
        
        private ObdelixRegionParam _obdelixRegionParam = new ObdelixRegionParam();

        public ObdelixFormRegion(OBDELIXForm AOwner) {
            Owner = AOwner;
            fSize = 0;
            fState = ObdelixInternalRegionState.ssUnknown;
        }

        public int Size {
            get { return fSize; }
            set {
                if (value != fSize)
                    fSize = value;
            }
        }

        public ObdelixInternalRegionState State {
            get { return fState; }
            set {
                Log.AddMessage("Set State");
                Owner.ReleaseFloating();

                // The previous state is kept because minimizing only undocks and hides the form
                // when it was normal before.
                ObdelixInternalRegionState oldState = fState;
                fState = value;

                if (Owner.Visible) {                       
                    if (!Owner.Injected) {
                        // A form that is not injected lets the host window apply the state through
                        // a message, with the size field sent as -1 rather than the stored size.
                        ObdelixRegionParam param = new ObdelixRegionParam();
                        param.Size = -1;
                        param.State = fState;
                        SetRegionParam(Owner.AppWindow.Handle, param, Owner.ObdelixLayout);
                    }
                    else {
                        // An injected form applies the state itself: normal redocks and shows it
                        // on top, hidden takes it off top, and minimized hides it when coming from
                        // normal but shows it otherwise.
                        switch (value) {
                            case ObdelixInternalRegionState.ssNormal:
                                Owner.UpdateDockLayout(true);
                                Owner.ShowOnTop(true);
                                break;
                            case ObdelixInternalRegionState.ssHidden:
                                Owner.HideOfTop();
                                break;
                            case ObdelixInternalRegionState.ssMinimized:
                                if (oldState == ObdelixInternalRegionState.ssNormal) {
                                    Owner.UpdateDockLayout(false);
                                    Owner.HideOfTop();
                                }
                                else
                                    Owner.ShowOnTop(true);
                                break;
                            }
                            Owner.AppWindow.ObdelixRefresh();
                    } // Injected
                } // Owner.Visible 
            } //set
        }

        public void Initialize() {
            // Client layouts have no region to collapse: they stay normal with size 0, and Store
            // saves nothing for them.
            if ((Owner.ObdelixLayout == OBDELIXWindowLayout.Client) || Owner.IsClientLayout) {
                fState = ObdelixInternalRegionState.ssNormal;
                fSize = 0;
                return;
            }

            // Only an unknown state takes the owner's default; otherwise the working param keeps
            // the state from an earlier Initialize or Store, not the current fState.
            if (fState == ObdelixInternalRegionState.ssUnknown)
                _obdelixRegionParam.State = Owner.GetDefaultRegionState();
            Owner.GetUserSize(ref _obdelixRegionParam.Size);

            // AppWindow.Handle
            if (!GetRegionParam(Owner.fAppWindow.Handle, ref _obdelixRegionParam, Owner.fObdelixLayout)) {
                if (RegistryLoad(ref _obdelixRegionParam))
                    if (Owner != null)
                        if (!(Owner.IsRegionStateAllowed(_obdelixRegionParam.State)))
                            _obdelixRegionParam.State = Owner.DefaultRegionState;
            }

            fState = _obdelixRegionParam.State;
            // Only the low two bits of the loaded state are kept, so a raw value of 5 becomes 5 &
            // 3 = 1.
            int tmp = (int)fState & 3;
            fState = (ObdelixInternalRegionState)tmp;

            // A state requested by the owner overrides the loaded one and is then cleared, so it
            // applies to one Initialize only.
            if (Owner.NeededRegionState != ObdelixInternalRegionState.ssUnknown) {
                fState = Owner.NeededRegionState;
                Owner.NeededRegionState = ObdelixInternalRegionState.ssUnknown;
            }

            fSize = _obdelixRegionParam.Size;

            // Only the requested state can exceed 3 here, since the loaded one was masked; such a
            // value falls back to normal.
            if ((int)fState > 3)
                fState = ObdelixInternalRegionState.ssNormal;
        }

        public void UpdateParam() {
            Owner.GetUserSize(ref fSize);
        }

        public void Store(int ASize, ObdelixInternalRegionState AState) {
            if ((Owner.ObdelixLayout == OBDELIXWindowLayout.Client) || Owner.IsClientLayout) {
                return;
            }
            // The working param is updated before saving, so a later Initialize with a known state
            // reuses this state.
            _obdelixRegionParam.Size = ASize;
            _obdelixRegionParam.State = AState;

            RegistrySave(_obdelixRegionParam);
        }

        /// <summary>
        /// Reads size from the owner's registry key and state from its local key; returns true only
        /// when a state was read, and values that are not 32-bit integers are skipped.
        /// </summary>
        internal bool RegistryLoad (ref ObdelixRegionParam ARegion) {
            bool result = false;
            Microsoft.Win32.RegistryKey k1 = null, k2 = null;
            object val;
            try {
                String layoutKey = Owner.ObdelixLayoutKey();
                k1 = Owner.ObdelixRegistryKey();
                k2 = Owner.ObdelixLocalRegistryKey();

                if (k1 != null) {
                    val = k1.GetValue(layoutKey + OBDELIXForm.SizeKeyValue);
                    if (val != null && val is Int32)
                        ARegion.Size = (int)val;
                }
                if (k2 != null) {
                    val = k2.GetValue(layoutKey + OBDELIXForm.StateKeyValue);
                    if (val != null && val is Int32) {
                        ARegion.State = (ObdelixInternalRegionState)val;
                        // When the split button is not visible, a stored hidden state loads as
                        // minimized instead.
                        if (!Owner.FSplitButtonVisible) {
                            if (ARegion.State == ObdelixInternalRegionState.ssHidden)
                                ARegion.State = ObdelixInternalRegionState.ssMinimized;
                        }
                        result = true;
                    }
                }
            }
            finally {
                if (k1 != null) k1.Close();
                if (k2 != null) k2.Close();
            }
            return result;
        }

        /// <summary>
        /// Writes to the same two keys RegistryLoad reads and returns true when either was written;
        /// exceptions propagate after both keys are closed.
        /// </summary>
        private bool RegistrySave (ObdelixRegionParam ARegion) {
            Microsoft.Win32.RegistryKey k1 = null, k2 = null;
            bool result = false;
            try {
                String layoutKey = Owner.ObdelixLayoutKey();
                k1 = Owner.ObdelixRegistryKey();
                k2 = Owner.ObdelixLocalRegistryKey();

                if (k1 != null) {
                    k1.SetValue(layoutKey + OBDELIXForm.SizeKeyValue, ARegion.Size);
                    result = true;
                }
                if (k2 != null) {
                    k2.SetValue(layoutKey + OBDELIXForm.StateKeyValue, (int)ARegion.State);
                    result = true;
                }
            }
            finally {
                if (k1 != null) { k1.Close(); }
                if (k2 != null) { k2.Close(); }
            }
            return result;
        }

        /// <summary>
        /// Sends an unmanaged buffer the size of param, together with the layout, to the host
        /// window. Only a reply of 77 copies the buffer back into param; any other reply or a zero
        /// handle leaves param unchanged and returns false. The buffer is freed on every path.
        /// </summary>
        internal static bool GetRegionParam (IntPtr RegionHandle, ref ObdelixRegionParam param, OBDELIXWindowLayout layout) {
            bool result = false;
            if (RegionHandle != IntPtr.Zero) {
                IntPtr pParam = System.Runtime.InteropServices.Marshal.AllocHGlobal(Marshal.SizeOf(param));
                try {
                    if ((int)SubclassMessages.msgGetRegionParam.SendMessage(RegionHandle, pParam, (IntPtr)(int)layout) == 77) {
                        param = (ObdelixRegionParam)System.Runtime.InteropServices.Marshal.PtrToStructure(pParam, typeof(ObdelixRegionParam));
                        result = true;
                    }
                } finally {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pParam);
                }
            }
            return result;
        }

        /// <summary>
        /// Same exchange in the other direction: param is copied into the buffer before sending,
        /// and success again means a reply of 77.
        /// </summary>
        internal static bool SetRegionParam(IntPtr RegionHandle, ObdelixRegionParam param, OBDELIXWindowLayout layout) {
            bool result = false;
            if (RegionHandle != IntPtr.Zero) {
                IntPtr pParam = System.Runtime.InteropServices.Marshal.AllocHGlobal(Marshal.SizeOf(param));
                try {
                    // fDeleteOld is false because the buffer is freshly allocated and holds no
                    // earlier structure to free.
                    Marshal.StructureToPtr(param, pParam, false);
                    if ((int)SubclassMessages.msgSetRegionParam.SendMessage(RegionHandle, pParam, (IntPtr)(int)layout) == 77)
                        result = true;
                } finally {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pParam);
                }
            }
            return result;
        }
    }
}
