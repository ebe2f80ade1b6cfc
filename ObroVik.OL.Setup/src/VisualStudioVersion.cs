/*
 * Visual Studio editions the setup acts on, as flags: EntryPoint combines them with |= and the
 * installer tests each one with (value & flag) == flag, so every member has its own bit.
 */
namespace ObroVik.OL
{
    [System.Flags]
    public enum VisualStudioVersion
    {
        vUnknown = 0,
        v2005 = 1,
        vVBExpress2005 = 2,
        vVCSExpress2005 = 4,
        v2008 = 8,
        vVBExpress2008 = 16,
        vVCSExpress2008 = 32,
        v2010 = 64,
        vVBExpress2010 = 128,
        vVCSExpress2010 = 256,
        v11 = 512,
        v12 = 1024,
        v14 = 2048
    }
}
