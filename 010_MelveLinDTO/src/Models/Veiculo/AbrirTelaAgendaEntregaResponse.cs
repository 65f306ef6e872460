/*
 * Plain data holder: two bool flags, one title string, and Veiculo plus a long Proposta.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class AbrirTelaAgendaEntregaResponse
    {
        public bool ExibirFormConsulta { get; set; }
        public string TituloTabPrevisao { get; set; }
        public bool TodaEmpresa { get; set; }
        public string Veiculo { get; set; }
        public long Proposta { get; set; }
    }
}
