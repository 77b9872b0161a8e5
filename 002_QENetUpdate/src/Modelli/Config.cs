/*
 * XML serialization model for a configuration document. It names an executable, its name and path,
 * and code-propagation settings, and lists dependencies. Each dependency has attributes for its
 * name, id, download location and install parameters, and lists the files to check for it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QENetUpdate.Modelli
{
    [XmlRoot(ElementName = "filetocheck")]
    public class FileDaControllare
    {
        [XmlAttribute(AttributeName = "path")]
        public string Percorso { get; set; }
    }

    [XmlRoot(ElementName = "dipendenza")]
    public class Dipendenza
    {
        /// <summary>
        /// A plain XmlElement on a list maps repeated &lt;filetocheck&gt; elements directly inside
        /// &lt;dipendenza&gt;, with no wrapper element.
        /// </summary>
        [XmlElement(ElementName = "filetocheck")] public List<FileDaControllare> FileDaControllare { get; set; }

        [XmlAttribute(AttributeName = "nome")] public string Nome { get; set; }

        [XmlAttribute(AttributeName = "donwload")] public string URLDownload { get; set; }

        /// <summary>
        /// XmlSerializer fails deserialization if this attribute is not a valid integer.
        /// </summary>
        [XmlAttribute(AttributeName = "id")] public int Id { get; set; }

        [XmlAttribute(AttributeName = "installParam")]
        public string InstallParam { get; set; }
    }

    [XmlRoot(ElementName = "config")]
    public class Config
    {
        /// <summary>
        /// XmlArray plus XmlArrayItem expect a &lt;dipendenze&gt; wrapper whose &lt;dipendenza&gt;
        /// children become the list items.
        /// </summary>
        [XmlArray(ElementName = "dipendenze")]
        [XmlArrayItem(ElementName = "dipendenza")]
        public List<Dipendenza> Dipendenze { get; set; }

        /// <summary>
        /// XmlSerializer maps these public fields to elements the same way it maps the properties.
        /// </summary>
        [XmlElement(ElementName = "eseguibile")]
        public string eseguibile;

        [XmlElement(ElementName = "nome")] public string nome;

        [XmlElement(ElementName = "percorso")] public string percorso;

        [XmlElement(ElementName = "propagaCodice")]
        public bool propagaCodice;

        [XmlElement(ElementName = "tipoCodice")]
        public int tipoCodice;
    }
}
