namespace ObroVik.Extensions
{
	/// <summary>
	/// Design features a form and its container ask each other about with msgRedesignSupport;
	/// the receiver answers msgResultValue when it supports the feature.
	/// </summary>
	internal enum ObdelixRedesignCommand
	{
		obdelixHeaderIndent = 1
	}
}
