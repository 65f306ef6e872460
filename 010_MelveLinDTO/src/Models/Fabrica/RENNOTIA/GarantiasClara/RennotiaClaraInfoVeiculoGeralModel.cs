using MelveLin.DTO.Responses.Fabrica.RENNOTIA;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara
{
    /// <summary>
    /// Summary of a vehicle in the Clara warranty system: the chassis and the answers of the six vehicle queries
    /// (header, warranty coverage, claim history, active pre-authorization, field measures, service contracts).
    /// </summary>
    public class RennotiaClaraInfoVeiculoGeralModel
    {
        public string Chassi { get; set; }
        public string DesModelo { get; set; }
        public string Placa { get; set; }
        public string Proprietario { get; set; }
        public RennotiaClaraVehicleHeaderResponse VehicleHeader { get; set; }
        public RennotiaClaraCoberturaGarantiaResponse CoberturaGarantia { get; set; }
        public RennotiaClaraHistoricoReclamacaoResponse HistoricoReclamacao { get; set; }
        public RennotiaPreAutorizacaoAtivaResponse PreAutorizacaoAtiva { get; set; }
        public RennotiaClaraMedidaCampoResponse MedidaCampo { get; set; }
        public RennotiaClaraContratoServicoResponse ServicoContrato { get; set; }
    }
}
