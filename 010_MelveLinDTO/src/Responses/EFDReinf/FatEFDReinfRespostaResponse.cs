/*
 * Defaults to Erro 0 and a fixed success message, so a new instance reports success unless a
 * caller overwrites these fields.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.EFDReinf
{
    public class FatEFDReinfRespostaResponse
    {
        [JsonProperty("ERRO")]
        public int? Erro { get; set; } = 0;

        [JsonProperty("MENSAGEM")]
        public string? Mensagem { get; set; } = "[REINF0001] Dados gravados com sucesso!";
    }
}
