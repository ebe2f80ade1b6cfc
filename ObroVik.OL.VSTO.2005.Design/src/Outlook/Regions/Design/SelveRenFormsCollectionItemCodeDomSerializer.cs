/*
 * Serializes a forms collection item to designer code by delegating to the CodeDomSerializer
 * registered for the base type of SelveRenFormsManager. It then moves the first assignment to an
 * ItemID property on a field reference to the end of the statements, so generated code sets ItemID
 * after the item's other statements. Only a statement collection result is reordered; any other
 * result is returned as the base serializer produced it. Deserialization hands the code object
 * unchanged to that same base serializer.
 */
using System;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using ObroVik.OL;

namespace ObroVik.OL.Design
{
	public class SelveRenFormsCollectionItemCodeDomSerializer : CodeDomSerializer
	{

		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			Type codeDomSerType = typeof(SelveRenFormsManager);
			CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(codeDomSerType.BaseType, typeof(CodeDomSerializer));
			return baseSerializer.Deserialize(manager, codeObject);
		}

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			Type codeDomSerType = typeof(SelveRenFormsManager);
			CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(codeDomSerType.BaseType, typeof(CodeDomSerializer));
			object codeObject = baseSerializer.Serialize(manager, value);
			if (codeObject is CodeStatementCollection)
			{
				CodeStatementCollection statements = (CodeStatementCollection)codeObject;
				CodeExpression expression1 = SerializeToExpression(manager, value);
				CodeStatement st = null;
				// Looks for an assignment whose left side is a property of a field, such as
				// this.item.ItemID = ...; the break keeps only the first match.
				for (int index = 0; index < statements.Count; index++)
				{
					if (statements[index] is CodeAssignStatement)
					{
						CodeExpression left = (statements[index] as CodeAssignStatement).Left;
						if (left is CodePropertyReferenceExpression)
						{
							CodePropertyReferenceExpression codePropertyReferenceExpression = left as CodePropertyReferenceExpression;
							if (codePropertyReferenceExpression.TargetObject is CodeFieldReferenceExpression)
							{
								CodeFieldReferenceExpression codeFieldReferenceExpression = codePropertyReferenceExpression.TargetObject as CodeFieldReferenceExpression;
								// ToUpper makes the name test case-blind, so ItemId or itemid also
								// qualify.
								if (codePropertyReferenceExpression.PropertyName.ToUpper() == "ITEMID")
								{
									st = statements[index];
									break;
								}
							}
						}
					}
				}
				if (st != null)
				{
					statements.Remove(st);
					// Inserting at Count appends, so after the Remove the ItemID assignment is the
					// last statement; when none was found the collection is left as it was.
					statements.Insert(statements.Count, st);
				}
			}
			return codeObject;
		}
	}
}
