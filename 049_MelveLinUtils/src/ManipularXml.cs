using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace MelveLin.Utils
{
    public static class ManipularXml
    {
        // Método genérico para deserializar um objeto de um XML
        public static T DeserializarXml<T>(string xmlContent) where T : class
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xmlContent))
            {
                try
                {
                    return (T)serializer.Deserialize(reader);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Erro ao deserializar o XML.", ex);
                }
            }
        }

        // Método genérico para serializar um objeto para XML
        public static string SerializarXml<T>(T objeto)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (StringWriter writer = new StringWriter())
            {
                try
                {
                    serializer.Serialize(writer, objeto);
                    return writer.ToString();
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Erro ao serializar o objeto para XML.", ex);
                }
            }
        }

        /// <summary>
        /// The first parameter is a file path, not a directory; an existing target is overwritten
        /// and errors are only written to the console.
        /// </summary>
        public static void MoverXmlParaDiretorio(string diretorioOrigem, string diretorioDestino)
        {
            try
            {
                // Obtém o nome do arquivo a partir do caminho de origem
                var nomeArquivo = Path.GetFileName(diretorioOrigem);
                // Combina o diretório de destino com o nome do arquivo para obter o caminho completo do destino
                string caminhoDestino = Path.Combine(diretorioDestino, nomeArquivo);
                // Verifica se o diretório de destino existe, caso contrário, cria-o
                if (!Directory.Exists(diretorioDestino))
                {
                    Directory.CreateDirectory(diretorioDestino);
                }
                // Move o arquivo XML para o diretório de destino
                File.Move(diretorioOrigem, caminhoDestino, true);
                Console.WriteLine("Arquivo movido para diretório: " + caminhoDestino);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao mover arquivo para o diretório: " + ex.Message);
            }
        }

        /// <summary>
        /// Salva um objeto em um arquivo no formato XML.
        /// </summary>
        /// <typeparam name="T">Tipo do objeto a ser salvo em XML.</typeparam>
        /// <param name="caminhoArquivo">Caminho completo do arquivo onde o objeto será salvo.</param>
        public static void SalvarEmArquivoXml<T>(T obj, string caminhoArquivo) where T : class
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // FileMode.Create truncates an existing file before writing.
                using (FileStream writer = new FileStream(caminhoArquivo, FileMode.Create))
                {
                    serializer.Serialize(writer, obj);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException($"Não foi possível salvar o objeto do tipo {typeof(T)} em XML. Detalhes: {ex.Message}", ex);
            }
        }

        public static string DecodificarBase64ParaString(string base64EncodedData)
        {
            try
            {
                var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
                // The bytes are read as UTF-8; invalid sequences become replacement characters
                // rather than errors.
                return Encoding.UTF8.GetString(base64EncodedBytes);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Erro ao decodificar Base64.", ex);
            }
        }
    }
}
