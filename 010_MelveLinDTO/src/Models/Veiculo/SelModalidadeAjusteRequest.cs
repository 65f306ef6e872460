/*
 * Identifies a negotiation by empresa, revenda, proposta and negociacao, with an optional
 * modalidade code and two optional text fields.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class SelModalidadeAjusteRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
        public int? Modalidade { get; set; }
        public string? memObservacaoObrigatoria { get; set; }
        public string? PerguntaModalidadeSelecionada { get; set; }
    }
}
