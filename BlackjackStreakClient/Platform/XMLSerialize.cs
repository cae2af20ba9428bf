using System;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using System.IO;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.Xml;

namespace BlackjackStreakClient.Platform
{
    /// <summary>
    /// Holds reusable routines for converting the game's
    /// serializable objects to and from XML 
    /// </summary>
    public class XMLSerialize
    {
        /// <summary>
        /// Serializes a serializable object to XML
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ob"></param>
        /// <returns></returns>
        public static XElement Serialize<T>(T ob)
        {
            XmlSerializer xs = new XmlSerializer(typeof(T));
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // An empty prefix mapped to no namespace stops the serializer writing xsi and xsd
            // declarations on each entry.
            ns.Add("", "");

            MemoryStream ms = new MemoryStream();
            XmlWriter xr = XmlWriter.Create(ms);
            xs.Serialize(xr, ob, ns);
            
            // Rewinds so the reader starts at the beginning of the XML just written.
            ms.Position = 0;
            XmlReader reader = XmlReader.Create(ms);
            return XElement.Load(reader);
        }

        /// <summary>
        /// Serializes a list of objects to XML as an XML list of versioned objects
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="version"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static XElement ObservableListToXMLVersioned<T>(int version, ObservableCollection<T> list)
        {
            XElement root = new XElement("Scores");
            // XMLStreamToObservableListVersioned compares this attribute with the version it
            // expects. The root name itself is not checked on reading.
            root.SetAttributeValue("Version", version);
            for (int i = 0; i < list.Count; i++)
            {
                root.Add(Serialize<T>(list[i]));
            }

            return root;
        }

        /// <summary>
        /// Deserializes an XML element to an object of type T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xe"></param>
        /// <returns></returns>
        public static T Deserialize<T>(XElement xe) where T : class
        {
            XmlSerializer xs = new XmlSerializer(typeof(T));
            try
            {
                // Any deserialization failure gives null rather than an exception.
                return (T)xs.Deserialize(xe.CreateReader());
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Deserializes an XML element to a list of objects of type T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="version"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        public static ObservableCollection<T> XMLStreamToObservableListVersioned<T>(int version, Stream s) where T : class
        {
            ObservableCollection<T> result = new ObservableCollection<T>();
            XmlReaderSettings xrs = new XmlReaderSettings() { IgnoreWhitespace = true, CheckCharacters = false };

            // A zero-length file gives an empty list instead of an XML parse error.
            s.Seek(0, SeekOrigin.Begin);
            if (s.Length == 0)
                return result;
            XmlReader xr = XmlReader.Create(s, xrs);
            XElement root = XElement.Load(xr);
            XAttribute versionAttribute = root.Attribute("Version");
            // A version that differs from the expected one gives an empty list rather than an
            // attempt to read another layout.
            if (versionAttribute.Value == null || versionAttribute.Value == "" || Int32.Parse(versionAttribute.Value) != version)
                return result;
            foreach (XElement xe in root.Elements())
            {
                // Entries that fail to deserialize are added as null.
                result.Add(Deserialize<T>(xe));
            }

            return result;
        }
    }
}
