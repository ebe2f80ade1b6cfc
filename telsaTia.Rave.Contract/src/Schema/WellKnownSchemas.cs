namespace telsaTia.Rave.Contract.Schema
{
    public class WellKnownSchemas
    {
        /// <summary>
        /// XML namespace of configuration documents; changing it stops existing files from
        /// deserializing.
        /// </summary>
        public const string RaveConfiguration = "http://www.telsatia.com/schemas/rave/v1";
        public const string RaveJobConfiguration = "http://www.telsatia.com/schemas/rave/v1/Job";
    }
}
