/*
 * Every static method here builds and returns a new zero-length string array and reads no state,
 * so calls can happen in any order and as often as needed, and a loop over any result runs zero
 * times.
 */
namespace ObroVik
{
    class ADXXWDFormTemplates
    {
        public static string[] t2003_CSharp()
	    {
		    return new string[]{};
	    }
	
	    public static string[] t2003_VB()
	    {
		    return new string[]{};
	    }
	
	    public static string[] t2003_JSharp()
	    {
		    return new string[]{};
	    }
	
	    public static string[] t2003_Cpp()
	    {
		    return new string[]{};
	    }
	
	    public static string[] t2003_CppH()
	    {
		    return new string[]{};
	    }

        public static string[] t2003_Chrome()
	    {
		    return new string[]{};
	    }
	
	    public static string[] t2005_CSharp()
	    {
		    return new string[]{};
	    }
	
	    public static string[] t2005_VB()
	    {
		    return new string[]{};
	    }
	
	    public static string[] t2005_JSharp()
	    {
		    return new string[]{};
	    }
	
	    public static string[] t2005_Cpp()
	    {
		    return new string[]{};
	    }
	
	    public static string[] t2005_CppH()
	    {
		    return new string[]{};
	    }

        public static string[] t2005_Chrome()
	    {
		    return new string[]{};
	    }
       
        /// <summary>
        /// t2003_D9 and t2005_D10 keep the same shape as the methods above: a new empty array,
        /// never null, so callers need no null check.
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
