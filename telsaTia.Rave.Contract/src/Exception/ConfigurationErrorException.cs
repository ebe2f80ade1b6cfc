using System;

namespace telsaTia.Rave.Contract.Exception
{
    /// <summary>
    /// Message is a composite format string; a null args array is replaced with an empty one so
    /// string.Format does not throw on it.
    /// </summary>
    public class ConfigurationErrorException : ApplicationException
    {
        public ConfigurationErrorException(System.Exception innerException, string message, params object[] args)
            : base(string.Format(message, args ?? new object[0]), innerException)
        {
        }

        public ConfigurationErrorException(string message, params object[] args)
            : base(string.Format(message, args ?? new object[0]))
        {
        }
    }
}
