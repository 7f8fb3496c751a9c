using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using System.Xml;

namespace Perception.Serialization
{
    /// <summary>
    /// Serializes an object graph as XML (SOAP). With a document element name the XML is wrapped as
    /// &lt;DocumentElementName Version="..."&gt;&lt;ObjectRootName&gt;...&lt;/ObjectRootName&gt;&lt;/DocumentElementName&gt;; a stream so
    /// wrapped, or a bare one, is read back (a wrapped one only by a formatter told the names).
    /// </summary>
    public class XmlFormatter : IFormatter
    {
        private readonly SoapFormatter _formatter;

        public XmlFormatter()
        {
            _formatter = new SoapFormatter();
        }

        public XmlFormatter(ISurrogateSelector selector, StreamingContext context)
        {
            _formatter = new SoapFormatter(selector, context);
        }

        public SerializationBinder Binder { get => _formatter.Binder; set => _formatter.Binder = value; }

        public StreamingContext Context { get => _formatter.Context; set => _formatter.Context = value; }

        public ISurrogateSelector SurrogateSelector { get => _formatter.SurrogateSelector; set => _formatter.SurrogateSelector = value; }

        /// <summary>The name of the XML's root element, none for a bare stream.</summary>
        public string DocumentElementName { get; set; }

        /// <summary>The name of the element below the root holding the object graph.</summary>
        public string ObjectRootName { get; set; } = "object";

        /// <summary>The version written on the root element.</summary>
        public string Version { get; set; }

        public object Deserialize(Stream serializationStream)
        {
            if (string.IsNullOrEmpty(DocumentElementName))
                return _formatter.Deserialize(serializationStream);
            var document = new XmlDocument();
            document.Load(serializationStream);
            XmlElement graph = document.DocumentElement;
            if (graph != null && graph.Name == DocumentElementName)
                graph = graph[ObjectRootName]?.FirstChild as XmlElement;
            using (var soap = new MemoryStream())
            {
                var soapDocument = new XmlDocument();
                soapDocument.AppendChild(soapDocument.ImportNode(graph, true));
                soapDocument.Save(soap);
                soap.Position = 0;
                return _formatter.Deserialize(soap);
            }
        }

        public void Serialize(Stream serializationStream, object graph)
        {
            if (string.IsNullOrEmpty(DocumentElementName))
            {
                _formatter.Serialize(serializationStream, graph);
                return;
            }
            var soapDocument = new XmlDocument();
            using (var soap = new MemoryStream())
            {
                _formatter.Serialize(soap, graph);
                soap.Position = 0;
                soapDocument.Load(soap);
            }
            var document = new XmlDocument();
            XmlElement root = document.CreateElement(DocumentElementName);
            if (!string.IsNullOrEmpty(Version))
                root.SetAttribute("Version", Version);
            XmlElement objectRoot = document.CreateElement(ObjectRootName);
            objectRoot.AppendChild(document.ImportNode(soapDocument.DocumentElement, true));
            root.AppendChild(objectRoot);
            document.AppendChild(root);
            document.Save(serializationStream);
        }
    }
}
