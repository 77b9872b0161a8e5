using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.ObjectModel;

namespace Utility.Serialization
{
    /// <summary>
    /// Static class containing serialization utilities
    /// that can be reused and called plainly via static methods.
    /// </summary>
    public static class XML_Serialization_Utility
    {
        /// <summary>
        /// Serializes the ObservableCollection object you pass in and
        /// writes the XML result in a text file with extension .XML
        /// </summary>
        /// <param name="file">The name and path of the serialized XML file</param>
        /// <param name="coll">The ObservableCollection to be serialized</param>
        public static void Serializza<T>(string file, ObservableCollection<T> coll)
        {
            XmlSerializer mySerializer = new XmlSerializer(coll.GetType());
            // StreamWriter creates the file or overwrites any existing one; the using block
            // flushes and closes it even when Serialize throws, which can leave a partly written
            // file.
            using (StreamWriter myWriter = new StreamWriter(file))
            {
                mySerializer.Serialize(myWriter, coll);
            }
        }

        /// <summary>
        /// Deserializes the ObservableCollection object you pass in
        /// if the source XML file is found.
        /// </summary>
        /// <param name="file">The name and path of the deserialized XML file</param>
        /// <param name="coll">The ObservableCollection that is the result of the deserialization</param>
        public static ObservableCollection<T> Deserializza<T>(string file, ObservableCollection<T> coll)
        {
            // The serializer is built from the runtime type of coll, so coll must be non-null even
            // though its contents are never read; a null coll throws here before the file is
            // touched.
            Type t = coll.GetType();
            StreamReader myReader = null;
            ObservableCollection<T> result = new ObservableCollection<T>();

            XmlSerializer mySerializer = new XmlSerializer(t);
            XmlReaderSettings settings = new XmlReaderSettings();
            // Rejecting DTDs and clearing the resolver stops the document from pulling in external
            // entities or expanding entity definitions while it is read.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (myReader = new StreamReader(file))
            {
                try
                {
                    using (XmlReader xmlReader = XmlReader.Create(myReader, settings))
                    {
                        // If the root deserializes to a type other than ObservableCollection<T>,
                        // the as-cast leaves result null and null is returned, not the empty
                        // collection created above.
                        result = mySerializer.Deserialize(xmlReader) as ObservableCollection<T>;
                    }
                }
                catch (Exception ex)
                {
                    myReader.Dispose();
                    // Any read or parse failure, including malformed XML, surfaces as
                    // FileNotFoundException, so callers cannot tell a bad file from a missing one.
                    // A genuinely missing file throws earlier, from the StreamReader constructor,
                    // outside this catch.
                    throw new FileNotFoundException(file + " not found");
                }
            }

            return result;
        }

        /// <summary>
        /// Writes plain XML with no transformation, identical to Serializza.
        /// </summary>
        public static void ENCR_Serializza<T>(string file, ObservableCollection<T> coll)
        {
            XmlSerializer mySerializer = new XmlSerializer(coll.GetType());
            using (StreamWriter myWriter = new StreamWriter(file))
            {
                mySerializer.Serialize(myWriter, coll);
            }
        }

        public static ObservableCollection<T> ENCR_Deserializza<T>(string file, ObservableCollection<T> coll)
        {
            Type t = coll.GetType();
            StreamReader myReader = null;
            ObservableCollection<T> result = new ObservableCollection<T>();

            XmlSerializer mySerializer = new XmlSerializer(t);
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (myReader = new StreamReader(file))
            {
                try
                {
                    using (XmlReader xmlReader = XmlReader.Create(myReader, settings))
                    {
                        result = mySerializer.Deserialize(xmlReader) as ObservableCollection<T>;
                    }
                }
                catch (Exception ex)
                {
                    myReader.Dispose();
                    throw new FileNotFoundException(file + " not found");
                }
            }

            return result;
        }

        /// <summary>
        /// Serializza un qualsiasi oggetto con serializzatore XML del framework.
        /// </summary>
        /// <param name="file">Path della collezione da serializzare</param>
        /// <param name="coll">Oggetto generico da serializzare</param>
        public static void Serializza<T>(string file, object coll)
        {
            // The XML root follows the runtime type of coll; T plays no part in the output.
            XmlSerializer serializer = new XmlSerializer(coll.GetType());
            using (StreamWriter writer = new StreamWriter(file))
            {
                serializer.Serialize(writer, coll);
            }
        }
    }
}
