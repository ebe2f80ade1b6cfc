using System.Xml;
using System.Xml.Serialization;

namespace telsaTia.Rave.Contract.Configuration
{
    /// <summary>
    /// Holds arbitrary XML; the schema for its content is left to whoever reads it.
    /// </summary>
    public class AdditionalInformation
    {
        [XmlAnyElement]
        public XmlNode Data { get; set; }
    }
}
