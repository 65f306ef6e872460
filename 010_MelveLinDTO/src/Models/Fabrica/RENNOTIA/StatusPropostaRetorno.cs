using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Envelope of the status call: the status code and process status are kept as strings, and the
    /// record sits under "response".
    /// </summary>
    public class StatusPropostaRetorno
    {
        [JsonPropertyName("statusCode")]
        public string? StatusCode { get; set; }

        [JsonPropertyName("processStatus")]
        public string? Status { get; set; }

        [JsonPropertyName("response")]
        public StatusPropostaDto? StatusProposta { get; set; }
    }

    /// <summary>
    /// Shared name/id reference used for the proposal, its situation and its vehicle.
    /// </summary>
    public class QuoteEntityReference{
        /// <summary>
        /// Descrição de status da Proposta de Mercúrio
        /// <para>Aprovada = approved<br/>
        ///        Reprovada = cancel<br/>
        ///        Faturada = faturada<br/>
        ///        Nova = nova<br/>
        ///        Pendente obs. = pendant<br/>
        ///        Pendente = pending</para>
        /// </summary>
        [JsonPropertyName("name")]
        public string? Name { get; set; } 
        /// <summary>
        /// Identificador do status da Proposta de Mercúrio
        /// </summary>
        [JsonPropertyName("id")]
        public Guid? Id { get; set; } 
    }    
}
