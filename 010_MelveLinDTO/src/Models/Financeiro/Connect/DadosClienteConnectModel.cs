/*
 * Customer record exchanged with the Connect API, mapped to Portuguese names by Newtonsoft
 * attributes.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{
    using Newtonsoft.Json;
    using System.ComponentModel.DataAnnotations;
    public class DadosClienteConnectModel
    {
        [JsonProperty(PropertyName = "id")]
        public string? Id { get; set; }
        [JsonProperty(PropertyName = "name")]
        [MaxLength(64, ErrorMessage = "Deve conter no máximo 64 dígitos.")]
        public string? Nome { get; set; }
        [JsonProperty(PropertyName = "email")]
        [MaxLength(64, ErrorMessage = "Deve conter no máximo 64 dígitos.")]
        public string? Email { get; set; }
        [JsonProperty(PropertyName = "delinquent")]
        public bool Inadimplente { get;set; }
        [JsonProperty(PropertyName = "created_at")]
        public DateTime CriadoEm { get; set; }
        [JsonProperty(PropertyName = "updated_at")]
        public DateTime AtualizadoEm { get; set; }
        /// <summary>
        /// Telefone maps the phones object onto PhonesModel.
        /// </summary>
        [JsonProperty(PropertyName = "phones")]
        public PhonesModel? Telefone { get; set; }
    }
}
