using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;

namespace Perception.Serialization
{
    /// <summary>
    /// Serializes object graphs (ISerializable and [Serializable] objects) as XML.
    /// </summary>
    public class XmlFormatter : IFormatter
    {
        private readonly SoapFormatter _formatter = new SoapFormatter();

        public SerializationBinder Binder { get => _formatter.Binder; set => _formatter.Binder = value; }

        public StreamingContext Context { get => _formatter.Context; set => _formatter.Context = value; }

        public ISurrogateSelector SurrogateSelector { get => _formatter.SurrogateSelector; set => _formatter.SurrogateSelector = value; }

        public object Deserialize(Stream serializationStream) => _formatter.Deserialize(serializationStream);

        public void Serialize(Stream serializationStream, object graph) => _formatter.Serialize(serializationStream, graph);
    }
}
