/*
 * Request to swap the Chassi on a proposal identified by Empresa, Revenda and Proposta, with a
 * Motivo and two strings tied to a prompt and a change flow.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class IncomingOrderTrocaChassiRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public string Chassi { get; set; }
        public string PerguntaMotivoNaoPreenchido { get; set; }
        /// <summary>
        /// Shares its name with a property of SelecionaVeiculoPropostaResult, so a value from that
        /// result can be passed back here.
        /// </summary>
        public string ChassiFluxoAlteraPropostaComChassi { get; set; }
        public string Motivo { get; set; }

    }
}
