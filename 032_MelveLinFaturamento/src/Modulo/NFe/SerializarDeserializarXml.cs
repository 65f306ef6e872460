/*
 * Conversion helpers built on XmlSerializer. Deserialize and Serialize are extension methods that
 * move a typed object to and from an XElement through an in-memory UTF-8 buffer. The Serialize*
 * methods that take a string deserialize the file at that path into the type argument, and
 * ConverterXml loads the path into an XmlDocument. Names such as cteProc or infNFe are only
 * generic type parameters, so any serializable type can be supplied.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace MelveLin.Faturamento.Modulo.NFe
{ 
    public static class SerializarDeserializarXml
    {
        public static T Deserialize<T>(this XElement elemento)
        {
            // The element's text is encoded as UTF-8 bytes. XmlSerializer throws
            // InvalidOperationException when the root element does not match T.
            using var textReader = new MemoryStream(Encoding.UTF8.GetBytes(elemento.ToString()));
            var xmlSerializer = new XmlSerializer(typeof(T));
            return (T)xmlSerializer.Deserialize(textReader);
        }

        /// <summary>
        /// T, not the runtime type of obj, selects the serializer, so obj must be assignable to T.
        /// </summary>
        public static XElement Serialize<T>(this object obj)
        {
            using var memoryStream = new MemoryStream();
            using var textWriter = new StreamWriter(memoryStream);
            var xmlSerializer = new XmlSerializer(typeof(T));
            xmlSerializer.Serialize(textWriter, obj);
            // StreamWriter writes UTF-8 by default, so decoding with UTF8 matches. The resulting
            // string is parsed back into an element.
            return XElement.Parse(Encoding.UTF8.GetString(memoryStream.ToArray()));
        }

        public static TNfeProc SerializeProc<TNfeProc>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TNfeProc));
            // FileMode.Open requires the file to exist. The stream is closed once deserialization
            // returns.
            FileStream fs = new FileStream(xml, FileMode.Open);
           
            TNfeProc Xml =(TNfeProc)serializer.Deserialize(fs);
            fs.Close();
            return Xml;
        }
        public static cteProc SerializeCTe<cteProc>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(cteProc));
            FileStream fs = new FileStream(xml, FileMode.Open);
           
            cteProc Xml = (cteProc)serializer.Deserialize(fs);
            fs.Close();
            return Xml;
        }

        public static TProcInutNFe SerializeInut<TProcInutNFe>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TProcInutNFe));
            FileStream fs = new FileStream(xml, FileMode.Open);
           
            TProcInutNFe Xml = (TProcInutNFe)serializer.Deserialize(fs);
            fs.Close();
            return Xml;
        }

        public static InfSped SerializeSped<InfSped>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(InfSped));
            FileStream fs = new FileStream(xml, FileMode.Open);
           
            InfSped Xml = (InfSped)serializer.Deserialize(fs);
            fs.Close();
            return Xml;
        }

        public static infNFe SerializeCanTerceiro<infNFe>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(infNFe));
            FileStream fs = new FileStream(xml, FileMode.Open);
           
            infNFe Xml = (infNFe)serializer.Deserialize(fs);
            fs.Close();
            return Xml;
        }

        public static System.Xml.XmlDocument ConverterXml(string xml)
        {
            System.Xml.XmlDocument XMD = new System.Xml.XmlDocument();
            // Load takes a file path or URI, not XML text.
            XMD.Load(xml);
            return XMD;
        }
    }
}
