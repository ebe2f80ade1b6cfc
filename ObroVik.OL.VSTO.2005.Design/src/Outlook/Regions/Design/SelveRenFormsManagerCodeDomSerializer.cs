/*
 * Serializes the forms manager by delegating to the CodeDomSerializer registered for
 * SelveRenFormsManager's base type. When that produces a statement collection and the manager can
 * be expressed as a code reference, it appends a SetOwner call that passes the designed class
 * (this). Deserialization passes straight through to the same base serializer.
 */
using System;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using ObroVik.OL;

namespace ObroVik.OL.Design
{
	public class SelveRenFormsManagerCodeDomSerializer : CodeDomSerializer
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
				CodeExpression codeExpression = SerializeToExpression(manager, value);
				// When SerializeToExpression returns null, no SetOwner call is emitted.
				if (codeExpression != null)
				{
					// Added after everything the base serializer produced, so the generated
					// SetOwner call runs last.
					statements.Add(
						new CodeMethodInvokeExpression(codeExpression, "SetOwner", 
						new CodeThisReferenceExpression()));
				}
			}
			return codeObject;
		}
	}
}
