/*
 * Result of a vehicle selection: the Veiculo, an alert text, the vehicle details and boolean flags
 * that mark which follow-up flow applies.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class SelecionaVeiculoPropostaResult
    {
        public string Veiculo { get; set; }
        public string MensagemAlerta { get; set; }
        public InfoVeiculoSelecionadoResult InfoVeiculoSelecionado { get; set; }
        public bool FluxoCancelarPropostaDrabetix { get; set; }
        public bool FluxoAlteraPropostaComChassi { get; set; }
        /// <summary>
        /// Its namesake in IncomingOrderTrocaChassiRequest lets this value be carried into a
        /// chassis swap request.
        /// </summary>
        public string ChassiFluxoAlteraPropostaComChassi { get; set; }
        public bool FluxoBuscarTransacaoPrecificacaoVeiculo { get; set; }
        public bool BtnOkClick { get; set; }
    }
}
