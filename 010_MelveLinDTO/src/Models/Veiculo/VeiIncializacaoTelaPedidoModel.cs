/*
 * Bundles one bool for each named screen element, such as the reservation tab and its cancel
 * button, plus the text for the faturado field label.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    #region VeiIncializacaoTelaPedidoModel
    public class VeiIncializacaoTelaPedidoModel
    {        
        public bool RevendaOrigemConsulta { get; set; }
        public bool RevendaOrigemManutencao { get; set; }
        public bool AbaReserva { get; set; }
        public bool BotaoCancelarReserva { get; set; }
        public bool DataFimReserva { get; set; }
        public bool NFLorneren { get; set; }
        public bool CheckboxPlanejado { get; set; }
        public bool CampoNotaFiscal { get; set; }
        public string LabelCampoFaturado { get; set; }
    }
    #endregion VeiIncializacaoTelaPedidoModel
}
