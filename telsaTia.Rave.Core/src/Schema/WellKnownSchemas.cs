namespace telsaTia.Rave.Core.Schema
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Xml.Schema;

    /// <summary>
    /// Known XML Schemas.
    /// </summary>
    public class WellKnownSchemas : Contract.Schema.WellKnownSchemas
    {
        /// <summary>
        /// The configuration schema
        /// </summary>
        public const string RaveNtfsConfiguration = "http://www.telsatia.com/schemas/rave/v1/ntfs";

        /// <summary>
        /// Gets the schema resource.
        /// </summary>
        /// <typeparam name="T">Reference type</typeparam>
        /// <param name="resourceKey">The resource key.</param>
        /// <returns>
        /// the schema
        /// </returns>
        /// <exception cref="System.NotSupportedException">Cannot locate resource '{0}'.ResourceName</exception>
        public static XmlSchema GetSchemaResource<T>(string resourceKey)
        {
            using (Stream schemaStream = typeof(T).Assembly.GetManifestResourceStream(typeof(T).Namespace + "." + resourceKey))
            {
                if (schemaStream == null)
                {
                    throw new NotSupportedException(string.Format("Cannot locate resource '{0}'", resourceKey));
                }

                var xmlSchema = XmlSchema.Read(schemaStream, null);
                return xmlSchema;
            }
        }
    }
}
