/*
 * Data for rejecting a proposal for a contact. Motivo is a non-nullable int defaulting to 0,
 * unlike the int? in AtualizarContatoAprovacaoPropostaModel, and Subtipo is one character.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado.AprovacaoGerencialProposta
{
    public class ExecutarRejeicaoModel
    {
        public int Proposta { get; set; }
        public long Contato { get; set; }
        public string AcaoRejeicao { get; set; }
        public char Subtipo { get; set; }
        public string Orientacao { get; set; }
        public int Motivo { get; set; }
        public string OutroMotivo { get; set; }
        public bool CancelarIncomingOrder { get; set; }
    }
}
