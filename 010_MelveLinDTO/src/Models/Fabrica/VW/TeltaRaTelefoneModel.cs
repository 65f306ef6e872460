/*
 * Binds one phone entry to JSON through Newtonsoft.Json names: the key "numero" fills Telefone,
 * and the snake_case keys fill the matching properties.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class TeltaRaTelefoneModel
    {
        [JsonProperty("numero")]
        public string Telefone { get; set; }
        [JsonProperty("descricao")]
        public string Descricao { get; set; }
        [JsonProperty("autoriza_pesquisa")]
        public bool AutorizaPesquisa { get; set; }
        [JsonProperty("autoriza_contato")]
        public bool AutorizaContato { get; set; }
    }
}
