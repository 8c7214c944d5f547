using System.IO;
using System.Xml.Serialization;

namespace SQLDataDictionary.Builders
{
    /// <summary>
    /// Turns a model object into its XML text with XmlSerializer.
    /// </summary>
    public static class SerializedStringBuilder
    {
        public static string AsSerializedString(object objectToSerialize)
        {
            var serializer = new XmlSerializer(objectToSerialize.GetType());
            using (var sw = new StringWriter())
            {
                serializer.Serialize(sw, objectToSerialize);
                return sw.ToString();
            }
        }
    }
}
