/*
 * Deserializes JSON into a T with DataContractJsonSerializer, either from a stream or from a
 * string first copied into a memory stream.
 */
using System.IO;
using System.Runtime.Serialization.Json;

namespace PribeTo
{
    public class Serializer
    {
        public static T ResultSerializer<T>(Stream response)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
            return (T)serializer.ReadObject(response);
        }

        public static T ResultSerializer<T>(string response)
        {
            return ResultSerializer<T>(GenerateStreamFromString(response));
        }

        public static Stream GenerateStreamFromString(string s)
        {
            MemoryStream stream = new MemoryStream();
            // The writer is only flushed, not disposed, because disposing it would also close the
            // returned stream.
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            // Rewinding is needed, otherwise the reader would start at the end of the written text
            // and find nothing.
            stream.Position = 0;
            return stream;
        }
    }
}
