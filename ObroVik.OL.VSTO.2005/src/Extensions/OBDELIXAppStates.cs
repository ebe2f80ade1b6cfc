namespace ObroVik.Extensions
{
	/// <summary>Results of the task pane calls passed on to the host (AddCTP, UpdateCTP, DeleteCTP).</summary>
	internal enum OBDELIXAppStates
	{
		astateOK = 0,
		astateFAIL = 1
	}
}
