/*
 * Holds a drive's identifying strings and its current and desired letters; XmlIgnore keeps the
 * live DriveInfo out of XML serialization.
 */
using System.IO;
using System.Xml.Serialization;

namespace Util_USB_LowLevel.Classi
{
    public class Drive
    {
        [XmlIgnore]
        public DriveInfo Handled_Drive { get; set; }
        public string Signature { get; set; }
        public string Serial { get; set; }
        public string Label { get; set; }
        public string CurrentLetter { get; set; }
        public string DesiredLetter { get; set; }

    }
}
