using System.IO;
using System.Xml.Serialization;

namespace XmlUtil
{
    /// <summary>
    /// Turns an object into an XML string and back with System.Xml.Serialization.
    /// </summary>
    public static class XmlUtility {

        //object to xml string
        public static string Obj2XmlStr(object obj) {
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            using (StringWriter writer = new StringWriter()) {
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }

        //xml string to object
        public static T XmlStr2Obj<T>(string xml) {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml)) {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
