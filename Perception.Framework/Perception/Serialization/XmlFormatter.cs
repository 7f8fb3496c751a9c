using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Xml;

namespace Perception.Serialization
{
    /// <summary>
    /// Serializes an object graph (serializable classes, generic collections, shared references) as XML. With a
    /// document element name the XML is wrapped as
    /// &lt;DocumentElementName Version="..."&gt;&lt;ObjectRootName&gt;...&lt;/ObjectRootName&gt;&lt;/DocumentElementName&gt;; a stream so
    /// wrapped, or a bare one, is read back by any formatter.
    /// </summary>
    public class XmlFormatter : IFormatter
    {
        private const string SerializationNamespace = "http://schemas.microsoft.com/2003/10/Serialization/";

        private readonly NetDataContractSerializer _serializer;

        public XmlFormatter()
            : this(null, new StreamingContext(StreamingContextStates.All))
        {
        }

        public XmlFormatter(ISurrogateSelector selector, StreamingContext context)
        {
            _serializer = new NetDataContractSerializer(context, int.MaxValue, false, FormatterAssemblyStyle.Full, selector);
        }

        public SerializationBinder Binder { get => _serializer.Binder; set => _serializer.Binder = value; }

        public StreamingContext Context { get => _serializer.Context; set => _serializer.Context = value; }

        public ISurrogateSelector SurrogateSelector { get => _serializer.SurrogateSelector; set => _serializer.SurrogateSelector = value; }

        /// <summary>The name of the XML's root element, none for a bare stream.</summary>
        public string DocumentElementName { get; set; }

        /// <summary>The name of the element below the root holding the object graph.</summary>
        public string ObjectRootName { get; set; } = "object";

        /// <summary>The version written on the root element.</summary>
        public string Version { get; set; }

        public object Deserialize(Stream serializationStream)
        {
            using (XmlReader reader = XmlDictionaryReader.CreateTextReader(serializationStream, XmlDictionaryReaderQuotas.Max))
            {
                reader.MoveToContent();
                // A graph's root names its type; a wrapper's root doesn't, and holds the graph two levels down.
                if (reader.GetAttribute("Type", SerializationNamespace) == null)
                {
                    reader.ReadStartElement();
                    reader.MoveToContent();
                    reader.ReadStartElement();
                    reader.MoveToContent();
                }
                return _serializer.ReadObject(reader);
            }
        }

        public void Serialize(Stream serializationStream, object graph)
        {
            using (XmlWriter writer = XmlWriter.Create(serializationStream, new XmlWriterSettings { CloseOutput = false }))
            {
                bool wrapped = !string.IsNullOrEmpty(DocumentElementName);
                if (wrapped)
                {
                    writer.WriteStartElement(DocumentElementName);
                    if (!string.IsNullOrEmpty(Version))
                        writer.WriteAttributeString("Version", Version);
                    writer.WriteStartElement(ObjectRootName);
                }
                _serializer.WriteObject(writer, graph);
                if (wrapped)
                {
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
        }
    }
}
