/*
 * Identifies a used vehicle's entry by proposal, final negotiation, appraisal, chassis and
 * vehicle, with every field optional.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class SituacaoEmitidaNotaFiscalEntradaUsadoModel
    {
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public int? Proposta { get; set; }
        public int? NegociacaoFinal { get; set; }
        public int? Avaliacao { get; set; }
        public string Chassi { get; set; }
        public string Veiculo { get; set; }
    }
}
