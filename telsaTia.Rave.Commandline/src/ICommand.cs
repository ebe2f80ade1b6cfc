/*
 * Single entry point that Program calls after parsing a command's arguments.
 */
namespace telsaTia.Rave.Commandline
{
	public interface ICommand
    {
        void Execute();
    }
}
