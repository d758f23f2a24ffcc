namespace BulkManager.Core.Helpers
{
    using System;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    /// <summary>
    /// The serialize helper class.
    /// </summary>
    public class SerializeHelper
    {
        public SerializeHelper()
        {
        }

        /// <summary>
        /// The serialize base 64.
        /// </summary>
        /// <param name="o">
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string SerializeBase64(object o)
        {
            var memoryStream = new MemoryStream();
            var binaryFormatter = new BinaryFormatter();
            binaryFormatter.Serialize(memoryStream, o);
            var length = memoryStream.Length;
            var buffer = memoryStream.GetBuffer();
            // The output is "count:base64", where the number is the byte count that was encoded.
            return buffer.Length + ":" + Convert.ToBase64String(buffer, 0, buffer.Length, Base64FormattingOptions.None);
        }

        /// <summary>
        /// The deserialize base 64.
        /// </summary>
        /// <param name="s">
        /// The s.
        /// </param>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        public static T DeserializeBase64<T>(string s)
            where T : class
        {
            // Without a colon, IndexOf returns -1 and Substring throws.
            var separatorIndex = s.IndexOf(':');
            var length = Convert.ToInt32(s.Substring(0, separatorIndex));
            // The prefix count limits how many decoded bytes the stream exposes.
            var memoryStream = new MemoryStream(Convert.FromBase64String(s.Substring(separatorIndex + 1)), 0, length);
            var binaryFormatter = new BinaryFormatter();
            // A payload of another type yields null instead of throwing.
            return binaryFormatter.Deserialize(memoryStream) as T;
        }
    }
}
