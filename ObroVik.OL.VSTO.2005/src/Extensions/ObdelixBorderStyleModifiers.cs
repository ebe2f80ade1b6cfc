using System;

namespace ObroVik.Extensions
{
	/// <summary>The sides of a region form that get a border.</summary>
	[Flags]
	internal enum ObdelixBorderStyleModifiers : uint
	{
		absmNone = 0,
		absmLeft = 1,
		absmTop = 2,
		absmRight = 4,
		absmBottom = 8
	}
}
