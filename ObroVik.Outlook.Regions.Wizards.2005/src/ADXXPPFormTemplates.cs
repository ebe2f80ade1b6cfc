/*
 * Each static method returns a newly built empty string array. The class has no fields and no
 * shared state, so callers may use any method in any order, and code that walks the returned lines
 * does no work.
 */
namespace ObroVik
{
    class ADXXPPFormTemplates
    {
        public static string[] t2003_CSharp()
        {
            return new string[] { };
        }

        public static string[] t2003_VB()
        {
            return new string[] { };
        }

        public static string[] t2003_JSharp()
        {
            return new string[] { };
        }

        public static string[] t2003_Cpp()
        {
            return new string[] { };
        }

        public static string[] t2003_CppH()
        {
            return new string[] { };
        }

        public static string[] t2003_Chrome()
        {
            return new string[] { };
        }

        /// <summary>
        /// The 2005 methods mirror the 2003 ones name for name, and each result has Length 0, so
        /// reading element 0 of any of them throws IndexOutOfRangeException.
        /// </summary>
        public static string[] t2005_CSharp()
        {
            return new string[] { };
        }

        public static string[] t2005_VB()
        {
            return new string[] { };
        }

        public static string[] t2005_JSharp()
        {
            return new string[] { };
        }

        public static string[] t2005_Cpp()
        {
            return new string[] { };
        }

        public static string[] t2005_CppH()
        {
            return new string[] { };
        }

        public static string[] t2005_Chrome()
        {
            return new string[] { };
        }

        /// <summary>
        /// t2003_D9 and t2005_D10 also return a fresh empty array rather than null, so a Length
        /// check is enough.
        /// </summary>
        public static string[] t2003_D9()
        {
            return new string[] { };
        }
        public static string[] t2005_D10()
        {
            return new string[] { };
        }       
    }
}
