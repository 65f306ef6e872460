/*
 * One boolean per management tab, from Quadro to ControleQualidade, telling the caller which tabs
 * to enable. Each defaults to false, so a tab not set explicitly stays off.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class HabilitaTabsGestaoResponse
    {
        public bool Quadro { get; set; }
        public bool DistribuicaoContatos { get; set; }
        public bool Script { get; set; }
        public bool Vendedores { get; set; }
        public bool AgendaConsultorOap { get; set; }
        public bool RelatorioEficiencia { get; set; }
        public bool PlanoAcao { get; set; }
        public bool Iapo { get; set; }
        public bool ControleTeste { get; set; }
        public bool ControleQualidade { get; set; }
    }
}
