using System.Xml;
using System.Xml.Serialization;

namespace telsaTia.Rave.Contract.Configuration
{
    /// <summary>
    /// Adapter-specific creation instructions kept as raw XML.
    /// </summary>
    public class CreationConfiguration
    {
        [XmlAnyElement]
        public XmlNode Data { get; set; }
    }
}
