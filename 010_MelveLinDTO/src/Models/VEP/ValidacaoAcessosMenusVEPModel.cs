/*
 * Ten boolean flags for menus, a header and tabs. Each defaults to false, so any flag left unset
 * reads as false.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class ValidacaoAcessosMenusVEPModel
    {
        public bool MenuContatos { get; set; }
        public bool CabecalhoContatos { get; set; }
        public bool MenuAtendimento { get; set; }
        public bool MenuExpedicao { get; set; }
        public bool MenuGestao { get; set; }
        public bool MenuGraficos { get; set; }
        public bool AbaGrauAtendimento { get; set; }
        public bool AbaGerencial { get; set; }
        public bool AbaAnalisePecas { get; set; }
        public bool MenuConfiguracoes { get; set; }
    }
}
