/*
 * Moves images across native handles by reflecting into private members of System.Drawing.Image.
 * GetPicturePointer reads the native handle held inside an Image. GetPictureFromObdelixForm asks
 * a window to put such a handle into a buffer, then builds a managed copy that does not own that
 * handle.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Drawing;


namespace ObroVik.Extensions 
{
    internal class PictureHelper
    {
            /// <summary>
            /// Yields the image's internal native handle, or zero for a null image. The Image still
            /// holds that handle, so it is usable only while the Image is alive and not disposed.
            /// </summary>
            public static void GetPicturePointer(Image picture, ref IntPtr nativeImage)
            {
                if (picture != null)
                    nativeImage = (IntPtr)picture.GetType().InvokeMember("nativeImage"
                                                                , BindingFlags.Instance 
                                                                | BindingFlags.NonPublic 
                                                                | BindingFlags.GetField
                                                                , null, picture, null);
                else
                    nativeImage = IntPtr.Zero;

            }

            public static void GetPictureFromObdelixForm(IntPtr Handle, ref Image picture)
            {
                picture = null;
                IntPtr pointerToPictureObject = IntPtr.Zero;
                // A pointer-sized unmanaged buffer that the receiving window fills with a handle.
                // It is zeroed first, so a reply that leaves it unfilled reads as zero.
                IntPtr pPictureObject = Marshal.AllocHGlobal(IntPtr.Size);
                try
                {
                    Marshal.WriteIntPtr(pPictureObject, IntPtr.Zero);
                    // The handle is read only when the window replies with exactly this value; any
                    // other reply leaves picture null.
                    if ((int)WindowsAPI.SendMessage(Handle, (int)SubclassMessages.msgGetPicture, IntPtr.Zero, pPictureObject) == 77)
                    {
                        pointerToPictureObject = Marshal.ReadIntPtr(pPictureObject);
                        if (pointerToPictureObject != IntPtr.Zero)
                        {
                            Image tmp = (Image)typeof(Image).InvokeMember("CreateImageObject", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.InvokeMethod, null, null, new object[] { pointerToPictureObject });
                            if (tmp != null)
                            {
                                // Clone makes an independent image. The temporary wrapper's native
                                // field is then set to zero before Dispose, so disposing the
                                // wrapper does not release the received handle.
                                picture = (Image)tmp.Clone();
                                tmp.GetType().InvokeMember("nativeImage", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetField, null, tmp, new object[] { IntPtr.Zero });
                                tmp.Dispose();
                            }
                        }
                    }
                }
                finally
                {
                    // The buffer is freed on every path, including when reflection or the message
                    // call throws.
                    Marshal.FreeHGlobal(pPictureObject);
                }
            }
    }
}
