/*
 * Declares two plain value structs: a rectangle given by its four edge coordinates, and a splitter
 * depth pair holding a normal and a collapsed value.
 */
using System;
using System.Windows.Forms;

namespace ObroVik.Extensions
{
	internal struct OBDELIXRect
	{
		internal Int32 Left;
		internal Int32 Top;
		internal Int32 Right;
		internal Int32 Bottom;

		internal OBDELIXRect(Int32 left, Int32 top, Int32 right, Int32 bottom)
		{
			this.Left = left; this.Top = top; this.Right = right; this.Bottom = bottom;
		}
	}

	internal struct ObdelixSplitterDepth
	{
		internal int Normal;
		internal int Collapsed;

		internal ObdelixSplitterDepth (int normal, int collapsed)
		{
			this.Normal = normal; this.Collapsed = collapsed;
		}
	}
}
