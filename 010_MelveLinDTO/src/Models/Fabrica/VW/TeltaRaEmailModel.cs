using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// One e-mail entry in the JSON format, named as its phone sibling (TeltaRaTelefoneModel).
    /// </summary>
    public class TeltaRaEmailModel
    {
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("descricao")]
        public string Descricao { get; set; }
        [JsonProperty("autoriza_pesquisa")]
        public bool AutorizaPesquisa { get; set; }
        [JsonProperty("autoriza_contato")]
        public bool AutorizaContato { get; set; }
    }
}
