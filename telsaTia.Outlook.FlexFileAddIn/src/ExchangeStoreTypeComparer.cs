using Microsoft.Office.Interop.Outlook;
using System.Collections.Generic;

namespace telsaTia.Outlook.FlexFileAddIn
{
	/// <summary>
	/// Used for sorting <see cref="OlExchangeStoreType"/> objects.
	/// </summary>
	public class ExchangeStoreTypeComparer : IComparer<OlExchangeStoreType>
	{
		/// <summary>
		/// Compares two <see cref="OlExchangeStoreType"/> objects.
		/// </summary>
		/// <param name="x">First<see cref="OlExchangeStoreType"/> object to compare.</param>
		/// <param name="y">Second <see cref="OlExchangeStoreType"/> object to compare.</param>
		/// <returns>Less than zero if <paramref name="x"/> is less than <paramref name="y"/>. Zero if they are equal. Greater than zero otherwise.</returns>
		public int Compare(OlExchangeStoreType x, OlExchangeStoreType y)
		{
			var xValue = GetValue(x);
			var yValue = GetValue(y);
			return xValue.CompareTo(yValue);
		}

		/// <summary>
		/// Gets the value of a <see cref="OlExchangeStoreType"/>.
		/// </summary>
		/// <param name="olExchangeStoreType">The <see cref="OlExchangeStoreType"/> objects to evaluate.</param>
		/// <returns>The value of the <see cref="OlExchangeStoreType"/> object.</returns>
		protected virtual int GetValue(OlExchangeStoreType olExchangeStoreType)
		{
			switch (olExchangeStoreType)
			{
				case OlExchangeStoreType.olPrimaryExchangeMailbox: return 10;
				case OlExchangeStoreType.olExchangeMailbox: return 30;
				case OlExchangeStoreType.olExchangePublicFolder: return 100;
				case OlExchangeStoreType.olNotExchange: return 150;
				case OlExchangeStoreType.olAdditionalExchangeMailbox: return 20;
				default: return 200;
			}
		}
	}
}
