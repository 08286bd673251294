using System.IO;
using System.Xml.Serialization;

namespace DraveTo.Core.Utility
{
    /// <summary>
    /// Builds the XML_DATA strings sent inside the JSON requests (survey, COVID answers)
    /// </summary>
    public static class XMLSerializer
    {
        /// <summary>
        /// Serializes using XmlSerializer for the declared type T, not the runtime type. A null
        /// value gives an empty string.
        /// </summary>
        public static string XMLSerialize<T>(T value)
        {
            if (value == null)
                return string.Empty;
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
                return writer.ToString();
            }
        }
    }
}
