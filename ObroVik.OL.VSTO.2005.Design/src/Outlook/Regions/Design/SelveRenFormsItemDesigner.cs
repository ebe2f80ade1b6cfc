/*
 * Designer for forms collection items: after the base designer initializes a newly created item,
 * it turns on UseOfficeThemeForBackground, and it reports SelveRenForm as the form type.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;

using ObroVik.OL;

namespace ObroVik.OL.Design
{
	public class SelveRenFormsItemDesigner : Extensions.Design.ADXXFormsItemDesigner
	{
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent (defaultValues);
			(instance as SelveRenFormsCollectionItem).UseOfficeThemeForBackground = true;
		}

		internal override Type FormType()
		{
			return typeof(SelveRenForm);
		}
	}
}
