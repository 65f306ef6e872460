/*
 * Holds a proposal-status record whose links are nested name/id objects, with string helpers that
 * read and write only the Guid inside them. Getters return null when the reference object is
 * missing, and an empty string when it exists without an Id. Setters create a missing reference,
 * parse the text with new Guid, and fall back to Guid.Empty for null or blank input.
 */
using System.Text.Json.Serialization;
using JsonIgnoreAttribute = Newtonsoft.Json.JsonIgnoreAttribute;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Proposal status record. The string helpers carry both the Newtonsoft and the
    /// System.Text.Json JsonIgnore attributes, so neither serializer writes them.
    /// </summary>
    public class StatusPropostaDto
    {
        /// <summary>
        /// JsonPropertyName is a System.Text.Json attribute, so Newtonsoft ignores it and uses the
        /// C# property names instead.
        /// </summary>
        [JsonPropertyName("cr093NovaColuna")]
        public string? Cr093NovaColuna { get; set; }

        [JsonPropertyName("cr093Proposta")]
        public QuoteEntityReference? Cr093Proposta { get; set; }

        [JsonPropertyName("cr093SituacaoProposta")]
        public QuoteEntityReference? Cr093SituacaoProposta { get; set; }

        [JsonPropertyName("cr093StatusPropostaId")]
        public Guid? Cr093StatusPropostaId { get; set; }

        [JsonPropertyName("cr093VeiculoProposta")]
        public QuoteEntityReference? Cr093VeiculoProposta { get; set; }

        [JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public string? PropostaIdString 
        {
            get
            {
                // The ?. yields null for a missing Cr093Proposta. A present one with a null Id
                // gives "" because Nullable<Guid>.ToString returns an empty string.
                return Cr093Proposta?.Id.ToString();
            }
            set
            {
                // Only Id is filled in on a reference created here; its Name stays null.
                if (this.Cr093Proposta is null)
                    this.Cr093Proposta = new QuoteEntityReference();

                // Malformed text such as "abc" makes new Guid throw FormatException after the
                // reference above has already been created.
                if (!string.IsNullOrWhiteSpace(value))
                    this.Cr093Proposta.Id = new Guid(value);
                else
                    this.Cr093Proposta.Id = Guid.Empty;
            }
        }

        [JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public string? SituacaoPropostaIdString 
        {
            get
            {
                return Cr093SituacaoProposta?.Id.ToString();
            }
            set
            {
                if (this.Cr093SituacaoProposta is null)
                    this.Cr093SituacaoProposta = new QuoteEntityReference();

                if (!string.IsNullOrWhiteSpace(value))
                    this.Cr093SituacaoProposta.Id = new Guid(value);
                else
                    this.Cr093SituacaoProposta.Id = Guid.Empty;
            }
        }

        [JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public string? StatusPropostaIdString 
        {
            get
            {
                // Cr093StatusPropostaId is a Guid? held directly, so this getter never returns
                // null; a missing value yields "".
                return Cr093StatusPropostaId.ToString();
            }
            set
            {
                // Blank input stores Guid.Empty, so reading back gives Guid.Empty's text rather
                // than the empty string.
                if (!string.IsNullOrWhiteSpace(value))
                    this.Cr093StatusPropostaId = new Guid(value);
                else
                    this.Cr093StatusPropostaId = Guid.Empty;
            }
        }

        [JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public string? VeiculoPropostaIdString 
        {
            get
            {
                return Cr093VeiculoProposta?.Id.ToString();
            }
            set
            {
                if (this.Cr093VeiculoProposta is null)
                    this.Cr093VeiculoProposta = new QuoteEntityReference();

                if (!string.IsNullOrWhiteSpace(value))
                    this.Cr093VeiculoProposta.Id = new Guid(value);
                else
                    this.Cr093VeiculoProposta.Id = Guid.Empty;
            }
        }
    }
}
