/*
 * Saves objects to and loads them from files or strings, as indented XML through XmlSerializer or
 * as BinaryFormatter data. Every public method catches all exceptions and reports failure as
 * false, an empty string or null instead of throwing, so callers must check the return value. The
 * XmlX and BinaryX methods only fix the format flag of the path-based overloads.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Assets.Game.Util
{
    public static class SerializerHelper
    {
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            MessageId = "ret", Justification = "Return null in catch block. Apparently the code analyzer doesn't notice this.")]
        public static bool Serialize(object o, string path, bool isBinaryFile)
        {
            var ret = false;
            try
            {
                // Creates missing parent folders so the writers can open the path; a null or empty
                // path throws inside GetFullPath and ends as false.
                if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(path))))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                }

                if (isBinaryFile)
                {
                    var binaryFormatter = new BinaryFormatter();
            using (
                        var fileStream = new FileStream(path, FileMode.Create))
                    {
                        binaryFormatter.Serialize(fileStream, o);
                        ret = true;
                    }
                }
                else
                {
                    var serializer = new XmlSerializer(o.GetType());
            using (
                        var xmlTextWriter = new XmlTextWriter(path, Encoding.UTF8) {Formatting = Formatting.Indented}
                        )
                    {
                        // Mapping the empty prefix to the empty namespace stops XmlSerializer from
                        // adding its default xsi and xsd declarations to the root element.
                        var emptyNamespace = new XmlSerializerNamespaces();
                        emptyNamespace.Add(string.Empty, string.Empty);
                        serializer.Serialize(xmlTextWriter, o, emptyNamespace);
                        ret = true;
                    }
                }
            }
            catch
            {
                // Any failure, including a null o whose GetType throws, becomes false; the file
                // may already have been truncated by FileMode.Create by then.
                ret = false;
            }

            return ret;
        }
 
        /// <summary>
        /// Gives the same indented, namespace-free XML as the file overload but as a string, or
        /// string.Empty if serialization fails.
        /// </summary>
        public static string Serialize(object o)
        {
            var ret = string.Empty;
            try
            {
                var serializer = new XmlSerializer(o.GetType());
            using (
                    var ms = new MemoryStream())
                {
            using (
                    var xmlTextWriter = new XmlTextWriter(ms, Encoding.UTF8)
                        {
                            Formatting = Formatting.Indented
                        })
                    {
                        var emptyNamespace = new XmlSerializerNamespaces();
                        emptyNamespace.Add(string.Empty, string.Empty);
                        serializer.Serialize(xmlTextWriter, o, emptyNamespace);
                        // Rewinds the stream so the reader starts at the first written byte
                        // instead of the end.
                        ms.Seek(0, SeekOrigin.Begin);
            using (
                        var sr = new StreamReader(ms))
                        {
                            ret = sr.ReadToEnd();
                        }
                    }
                }
            }
            catch 
            {
                ret = string.Empty;
            }

            return ret;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            MessageId = "obj", Justification = "Return null in catch block. Apparently the code analyzer doesn't notice this.")]
        public static object Deserialize(System.Type t, string path, bool isBinaryFile)
        {
            object obj = null;
            try
            {
                // A missing folder or file returns null at once, the same value a failed read
                // gives, so callers cannot tell the two cases apart.
                if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(path))) || !File.Exists(path))
                {
                    return obj;
                }

                if (!isBinaryFile)
                {
                    var serializer = new XmlSerializer(t);
            using (
                        var reader = new XmlTextReader(path) {XmlResolver = null})
                    {
                        obj = serializer.Deserialize(reader);
                    }
                }
                else
                {
                    var formatter = new BinaryFormatter();
            using (
                        var oldConfigFile = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        // This branch never uses t; the result is whatever type the stream holds,
                        // so callers cast it themselves.
                        obj = formatter.Deserialize(oldConfigFile);
                    }
                }
            }
            catch
            {
                obj = null;
            }
            return obj;
        }

        /// <summary>
        /// Reads XML text such as the string Serialize returns by encoding it as UTF-8 bytes in
        /// memory; malformed or empty input yields null.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            MessageId = "obj", Justification = "Return null in catch block. Apparently the code analyzer doesn't notice this.")]
        public static object Deserialize(System.Type t, string xml)
        {
            object obj = null;
            try
            {
                var serializer = new XmlSerializer(t);
            using (
                    var ms = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    obj = serializer.Deserialize(ms);
                }
            }
            catch
            {
                obj = null;
            }
            return obj;
        }


        /// <summary>
        /// Both formats pair up: a file written by one format's Serialize must be read with the
        /// same format's Deserialize.
        /// </summary>
        public static bool XmlSerialize(object o, string path)
        {
            return Serialize(o, path, false);
        }

        public static object XmlDeserialize(System.Type t, string path)
        {
            return Deserialize(t, path, false);
        }

        public static bool BinarySerialize(object o, string path)
        {
            return Serialize(o, path, true);
        }

        public static object BinaryDeserialize(System.Type t, string path)
        {
            return Deserialize(t, path, true);
        }
    }
}
