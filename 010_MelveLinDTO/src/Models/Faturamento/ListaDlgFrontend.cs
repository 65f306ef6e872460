/*
 * Describes one confirmation dialog sent to the front end: its text, function, icon id and
 * approving user.
 */
using System.Text.Json.Serialization;
using System.Text.Json;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Faturamento
{
	public class ListaDlgFrontend
    {
        /// <summary>
        /// JsonProperty is a Newtonsoft.Json attribute, so these camelCase names apply only when
        /// Newtonsoft serializes the object.
        /// </summary>
        [JsonProperty(PropertyName = "textoDeConfirmacao")]
        public string TextoDeConfirmacao { get; set; }

        [JsonProperty(PropertyName = "funcao")]
        public string Funcao { get; set; }

        [JsonProperty(PropertyName = "identificadorIcone")]
        public string IdentificadorIcone { get; set; }

        [JsonProperty(PropertyName = "usuarioAprovador")]
        public string UsuarioAprovador { get; set; }
    }
}
