using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace telsaTia.Rave.Core.StorageAdapter
{
    /// <summary>
	/// Extensions for <see cref="XmlNode"/>.
	/// </summary>
	public static class XmlNodeExtensions
	{
		/// <summary>
		/// Get back the object from the node, if it was written using standard .NET XML serialization.
		/// </summary>
		/// <typeparam name="T">the object that the node holds</typeparam>
		/// <param name="data">the valid node</param>
		/// <returns>the concrete object, or the default value if it cannot be deserialized</returns>
		public static T ToObject<T>(this XmlNode data)
		{
			var s = new XmlSerializer(typeof (T));
			using (var ms = new MemoryStream())
			{
				var doc = new XmlDocument();
				doc.AppendChild(doc.ImportNode(data, true));
				doc.Save(ms);
				ms.Position = 0;
				var reader = XmlReader.Create(ms);
                try
                {
				var res = (T) s.Deserialize(reader);
				return res;
                 }catch
                 {
                     return default(T);
                 }
			}
		}
	}
}
