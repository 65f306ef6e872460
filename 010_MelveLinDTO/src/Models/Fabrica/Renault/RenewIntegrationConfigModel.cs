/*
 * Adds IntegracaoRenewAtiva as text, plus NumeroDn, to every connection field inherited from
 * RdcsIntegrationConfigModel.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class RenewIntegrationConfigModel : RdcsIntegrationConfigModel
    {
        public string IntegracaoRenewAtiva { get; set; }
        public string NumeroDn { get; set; }
    }
}
