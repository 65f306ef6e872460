/*
 * Identifies a proposal and contact within a company and dealer, with the brand, the new status
 * and, for a rejection, the action and an optional Motivo code.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado.AprovacaoGerencialProposta
{
    public class AtualizarContatoAprovacaoPropostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public long Contato { get; set; }
        public string Marca { get; set; }
        public string Situacao { get; set; }
        public string AcaoRejeicao { get; set; }
        public int? Motivo { get; set; }
        public string Concessionaria { get; set; }
    }
}
