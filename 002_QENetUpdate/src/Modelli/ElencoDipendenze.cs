/*
 * Model for a standalone <dipendenze> document whose repeated <dipendenza> children deserialize
 * into Dipendenza items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QENetUpdate.Modelli
{
    [XmlRoot(ElementName = "dipendenze")]
    public class ElencoDipendenze
    {
        [XmlElement(ElementName = "dipendenza")]
        public List<Dipendenza> Dipendenze { get; set; }
    }
}
