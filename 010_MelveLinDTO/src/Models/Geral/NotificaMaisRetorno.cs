/*
 * Models a response made of a Sucesso flag and a list of Dados entries, each entry being one
 * notification read through Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Geral
{
    public class NotificaMaisRetorno
    {
        /// <summary>
        /// Dados stays null when the payload has no such field, because nothing initializes it.
        /// </summary>
        public IList<Dados> Dados { get; set; }
        public bool Sucesso { get; set; }
    }

    public class Dados
    {
        public string Codigo { get; set; }
        public string  Resumo { get; set; }

        /// <summary>
        /// These four properties take underscore JSON names: "Data_inicio" fills DataInicio, and
        /// the same applies to Data_termino, Tipo_conteudo and Notifica_mais_front_end_url.
        /// </summary>
        [JsonProperty(PropertyName = "Data_inicio")]
        public DateTime DataInicio { get; set; }

        [JsonProperty(PropertyName = "Data_termino")]
        public DateTime DataTermino { get; set;}

        [JsonProperty(PropertyName = "Tipo_conteudo")]
        public string TipoConteudo { get; set;}

        [JsonProperty(PropertyName = "Notifica_mais_front_end_url")]
        public string NotificaMaisFrontEndUrl { get; set;}
        public string Conteudo { get; set;}
        /// <summary>
        /// Tentativas, Silenciosa and Obrigatoria are non-nullable, so fields missing from the
        /// payload leave them at 0 or false.
        /// </summary>
        public int Tentativas { get; set;}
        public bool Silenciosa { get; set; }
        public bool Obrigatoria { get; set; }
    }
}
