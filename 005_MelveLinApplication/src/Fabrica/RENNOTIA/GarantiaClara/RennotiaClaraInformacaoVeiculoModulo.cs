/*
 * Fetches warranty and vehicle data for one chassis number through the base class's
 * ConsomeAPIVeiculos, one typed call per vehicleInformation endpoint. Each single-endpoint method
 * builds a relative path with the chassis as finOrVin plus a fixed uid. ObterInfoVeiculos checks
 * the chassis, then runs all six calls in turn and gathers their results into one general model.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;
using MelveLin.DTO.Responses.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo.GarantiaClara;

namespace MelveLin.Application.Fabrica.RENNOTIA.GarantiaClara
{
    public class RennotiaClaraInformacaoVeiculoModulo : RennotiaSGClaraBaseModulo
    {
        public RennotiaClaraInformacaoVeiculoModulo(int empresa, int revenda) : base (empresa, revenda)
        {
        }

        /// <summary>
        /// Unlike ObterInfoVeiculos, the single-endpoint methods do not check chassi; a null value
        /// interpolates as an empty finOrVin.
        /// </summary>
        public RennotiaPreAutorizacaoAtivaResponse ActivePreAuthorizationExtension(string chassi)
        {
            return ConsomeAPIVeiculos<RennotiaPreAutorizacaoAtivaResponse>($"vei_oa2/v1.0/vehicleInformation/activePreauthorizations?finOrVin={chassi}&uid=UID_PLACEHOLDER");
        }

        public RennotiaClaraCoberturaGarantiaResponse ExtensaoCoberturaGarantia(string chassi)
        {
            return ConsomeAPIVeiculos<RennotiaClaraCoberturaGarantiaResponse>($"vei_oa2/v1.0/vehicleInformation/warrantyCoverages?finOrVin={chassi}&uid=UID_PLACEHOLDER");
        }

        public RennotiaClaraContratoServicoResponse ExtensaoContratoServico(string chassi)
        {
            return ConsomeAPIVeiculos<RennotiaClaraContratoServicoResponse>($"vei_oa2/v1.0/vehicleInformation/serviceContracts?finOrVin={chassi}&uid=UID_PLACEHOLDER");
        }

        public RennotiaClaraHistoricoReclamacaoResponse ExtensaoHistoricoReclamacao(string chassi)
        {
            return ConsomeAPIVeiculos<RennotiaClaraHistoricoReclamacaoResponse>($"vei_oa2/v1.0/vehicleInformation/claimsHistory?finOrVin={chassi}&uid=UID_PLACEHOLDER");
        }

        public RennotiaClaraMedidaCampoResponse ExtensaoMedidaCampo(string chassi)
        {
            return ConsomeAPIVeiculos<RennotiaClaraMedidaCampoResponse>($"vei_oa2/v1.0/vehicleInformation/fieldMeasures?finOrVin={chassi}&uid=UID_PLACEHOLDER");
        }

        public RennotiaClaraInfoVeiculoGeralModel ObterInfoVeiculos(string chassi)
        {
            // Only null and "" are rejected here; a whitespace-only chassis passes on to every
            // request.
            if (string.IsNullOrEmpty(chassi))
            {
                throw new BeltaroException("Chassi não pode ser nulo ou vazio", null, 412, "", null);
            }

            // Object initializer members run in written order, so the six requests go out one
            // after another, header first; if any call throws, no model is returned.
            RennotiaClaraInfoVeiculoGeralModel infoGeralVeiculo = new()
            {
                Chassi = chassi,
                DesModelo = "",
                Placa = "",
                Proprietario = "",
                VehicleHeader = VehicleHeaderExtension(chassi),
                CoberturaGarantia = ExtensaoCoberturaGarantia(chassi),
                HistoricoReclamacao = ExtensaoHistoricoReclamacao(chassi),
                PreAutorizacaoAtiva = ActivePreAuthorizationExtension(chassi),
                MedidaCampo = ExtensaoMedidaCampo(chassi),
                ServicoContrato = ExtensaoContratoServico(chassi)
            };

            return infoGeralVeiculo;
        }

        public RennotiaClaraVehicleHeaderResponse VehicleHeaderExtension(string chassi)
        {
            return ConsomeAPIVeiculos<RennotiaClaraVehicleHeaderResponse>($"vei_oa2/v1.0/vehicleInformation/vehicleHeader?finOrVin={chassi}&uid=UID_PLACEHOLDER");
        }
    }
}
