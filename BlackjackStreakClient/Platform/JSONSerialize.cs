/*
 * Converts between JSON text and objects with DataContractJsonSerializer. FromJSon UTF-8 encodes
 * the string into a memory stream and reads a T from it. ToJSon writes the value to a memory
 * stream and reads it back as a string.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;

namespace BlackjackStreakClient.Platform
{
    public class JSONSerialize
    {
        public static T FromJSon<T>(string json)
        {
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                ms.Seek(0, SeekOrigin.Begin);
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
                T o = (T)ser.ReadObject(ms);
                ms.Close();
                return o;
            }
        }

        public static String ToJSon<T>(T value)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
                ser.WriteObject(ms, value);
                // Without this rewind the reader would start at the end of the stream and return
                // an empty string.
                ms.Seek(0, SeekOrigin.Begin);
                StreamReader sr = new StreamReader(ms);
                string s = sr.ReadToEnd();
                ms.Close();
                return s;
            }
        }
    }
}
