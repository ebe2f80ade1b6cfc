using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.Extensions;

namespace ObroVik.Extensions
{/// <summary>
	/// internal class ObdelixMarshal
	/// </summary>
	internal class ObdelixMarshal
	{
		public const int PointerSize = 0;

		// returns the corresponding ObdelixFormParam object for the given structure pointer
		public static ObdelixFormParam PtrToObdelixFormParam(IntPtr ptr)
		{
			ObdelixFormParam formParam = new ObdelixFormParam();

			formParam = (ObdelixFormParam)Marshal.PtrToStructure(ptr, typeof(ObdelixFormParam));
			return formParam;
		}

		// creates and returns an ObdelixFormParam array for the given structures pointer
		public static ObdelixFormParam[] PtrToObdelixFormParamArray(IntPtr ptrArray, int count)
		{
			try
			{
				ObdelixFormParam[] FormParams = new ObdelixFormParam[count];
				int ParamSize = Marshal.SizeOf(typeof(ObdelixFormParam));
				IntPtr PHandle = ptrArray;

				for (int i = 0; i < count; i++)
				{
					IntPtr ptrParam = new IntPtr((long)PHandle + i * ParamSize);
					FormParams[i] = new ObdelixFormParam();
					FormParams[i] = PtrToObdelixFormParam(ptrParam);
				}

				return FormParams;
			}
			catch (Exception E)
			{
				Log.AddWarning("PtrToObdelixFormParamArray: " + E.Message);
				throw E;
			}
		}

		public static void PtrToObdelixFormParamArray(IntPtr ptrArray, int count, ref ArrayList formParams)
		{
			try
			{
				formParams.Clear();

				int ParamSize = Marshal.SizeOf(typeof(ObdelixFormParam));
				IntPtr PHandle = ptrArray;

				for (int i = 0; i < count; i++)
				{
					IntPtr ptrParam = new IntPtr((long)PHandle + i * ParamSize);
					ObdelixFormParam param = new ObdelixFormParam();
					param = PtrToObdelixFormParam(ptrParam);
					formParams.Add(param);
				}
			}
			catch (Exception E)
			{
				Log.AddException(E.Message, "IntPtrMarshal.PtrToObdelixFormParamArray");
				throw E;
			}
		}

		// copy the contents of the given ObdelixFormParam's array to the given pointer
		public static void SaveToExistsPtr(ObdelixFormParam[] array, IntPtr ptrArray)
		{
			ObdelixFormParam param;
			IntPtr ptrParam;

			int ParamSize = Marshal.SizeOf(typeof(ObdelixFormParam));
			IntPtr ptrPrevParams = ptrArray;

			for (int i = 0; i < array.Length; i ++)
			{
				ptrParam = new IntPtr ((long) ptrPrevParams + i * ParamSize);
				param = (ObdelixFormParam) array.GetValue(i);
				Marshal.StructureToPtr (param, ptrParam, false);
			}
		}

		public static void SaveObdelixDragItemsArrayToExistsPtr(ArrayList array, IntPtr ptrArray)
		{
			IntPtr ptrParam;

			int ParamSize = Marshal.SizeOf(typeof(ObdelixDragItemParams));
			IntPtr ptrPrevParams = ptrArray;

			for (int i = 0; i < array.Count; i++)
			{
				ptrParam = new IntPtr((long)ptrPrevParams + i * ParamSize);
				Marshal.StructureToPtr(((ObdelixDragItemParams)array[i]), ptrParam, false);
			}
		}

		public static IntPtr NewPtrForObdelixDragItems(ArrayList array)
		{
			IntPtr rslt = Marshal.AllocHGlobal(array.Count * Marshal.SizeOf(typeof(ObdelixDragItemParams)));
			SaveObdelixDragItemsArrayToExistsPtr(array, rslt);
			return rslt;
		}

		public static void SaveObdelixFormParamArrayToExistsPtr(ArrayList array, IntPtr ptrArray)
		{
			ObdelixContainerForm form;
			IntPtr ptrParam;

			int ParamSize = Marshal.SizeOf(typeof(ObdelixFormParam));
			IntPtr ptrPrevParams = ptrArray;

			for (int i = 0; i < array.Count; i++)
			{
				ptrParam = new IntPtr((long)ptrPrevParams + i * ParamSize);
				form = (ObdelixContainerForm)array[i];
				Marshal.StructureToPtr(form.Param, ptrParam, false);
			}
		}

		public static IntPtr NewPtrForObdelixFormParamArray(ArrayList array)
		{
			IntPtr rslt = Marshal.AllocHGlobal(array.Count * Marshal.SizeOf(typeof(ObdelixFormParam)));
			SaveObdelixFormParamArrayToExistsPtr(array, rslt);
			return rslt;
		}

		// creates and returns a pointer to a new unmanaged structure instance for the given ObdelixFormParam's array
		public static IntPtr NewPtr(ObdelixFormParam[] array)
		{
			IntPtr rslt = Marshal.AllocHGlobal (array.Length * Marshal.SizeOf (typeof (ObdelixFormParam)));
			SaveToExistsPtr (array, rslt);
			return rslt;
		}

		// creates and returns a pointer to a new unmanaged structure instance for the given ObdelixFormParam object
		public static IntPtr NewPtr (ObdelixFormParam theStruct)
		{
			IntPtr rslt = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ObdelixFormParam)));
			SaveToExistsPtr (theStruct, rslt);
			return rslt;
		}

		// copy the contents of the given ObdelixFormParam object to the given pointer (it should already be allocated)
		public static void SaveToExistsPtr (ObdelixFormParam theStruct, IntPtr ptr)
		{
			if (ptr != IntPtr.Zero)
			{
				Marshal.StructureToPtr (theStruct, ptr, false);
			}
		}

		public static WindowsAPI.WINDOWPOS PtrToWINDOWPOS(IntPtr ptr)
		{
			WindowsAPI.WINDOWPOS appPos = new WindowsAPI.WINDOWPOS();

			appPos = (WindowsAPI.WINDOWPOS)Marshal.PtrToStructure(ptr, typeof(WindowsAPI.WINDOWPOS));
			return appPos;
		}

		// copy the contents of the given WINDOWPOS structure to the given pointer
		public static void SaveToExistsPtr (WindowsAPI.WINDOWPOS theStruct, IntPtr ptr)
		{
			if (ptr != IntPtr.Zero)
			{
				Marshal.StructureToPtr (theStruct, ptr, false);
			}
		}

		// creates and returns a pointer to a new unmanaged structure instance
		public static IntPtr NewPtr (WindowsAPI.WINDOWPOS theStruct)
		{
			IntPtr rslt = Marshal.AllocHGlobal (Marshal.SizeOf (typeof (WindowsAPI.WINDOWPOS)));
			Marshal.StructureToPtr (theStruct, rslt, false);
			return rslt;
		}
	}
}
