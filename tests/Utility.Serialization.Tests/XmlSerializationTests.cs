/*
 * Tests XML_Serialization_Utility on an ObservableCollection<Drive>. Serializza writes the
 * collection to a file, and Deserializza reads it back when given an empty collection of that
 * type. Properties that were never set must stay null after the round trip. A truncated file must
 * surface as a FileNotFoundException whose message contains "not found".
 */
using System.Collections.ObjectModel;
using System.IO;
using Util_USB_LowLevel.Classi;
using Utility.Serialization;
using Xunit;

namespace Utility.Serialization.Tests
{
    public class XmlSerializationTests
    {
        [Fact]
        public void Serializza_Deserializza_ConservaIDischi()
        {
            string file = Path.GetTempFileName();
            try
            {
                // The second drive has no Serial or CurrentLetter, so null values must survive the
                // round trip.
                var dischi = new ObservableCollection<Drive>
                {
                    new Drive { Signature = "12345678", Serial = "AB01", Label = "BACKUP", CurrentLetter = "E:", DesiredLetter = "Z:" },
                    new Drive { Signature = "87654321", Label = "DATI", DesiredLetter = "Y:" }
                };

                XML_Serialization_Utility.Serializza(file, dischi);
                var letti = XML_Serialization_Utility.Deserializza(file, new ObservableCollection<Drive>());

                Assert.Equal(2, letti.Count);
                Assert.Equal("12345678", letti[0].Signature);
                Assert.Equal("AB01", letti[0].Serial);
                Assert.Equal("BACKUP", letti[0].Label);
                Assert.Equal("E:", letti[0].CurrentLetter);
                Assert.Equal("Z:", letti[0].DesiredLetter);
                Assert.Null(letti[1].Serial);
                // Handled_Drive is never set, so it must read back as null.
                Assert.Null(letti[1].Handled_Drive);
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void Deserializza_FileMalformato_LanciaFileNotFound()
        {
            string file = Path.GetTempFileName();
            // The XML is cut off mid-tag, so parsing cannot finish.
            File.WriteAllText(file, "<ArrayOfDrive><Drive><Signature>1</Sig");
            try
            {
                // The parse failure is expected to surface as FileNotFoundException rather than as
                // an XML error.
                var ex = Assert.Throws<FileNotFoundException>(() => XML_Serialization_Utility.Deserializza(file, new ObservableCollection<Drive>()));
                Assert.Contains("not found", ex.Message);
            }
            finally { File.Delete(file); }
        }
    }
}
