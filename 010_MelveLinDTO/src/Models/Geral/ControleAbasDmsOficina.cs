/*
 * Enabled and visible flags for workshop tabs and menus, one bool each; all start false, so a new
 * instance leaves every tab and menu disabled or hidden until set.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ControleAbasDmsOficina
    {
        public bool TabReceptivoEnabled { get; set; }
        public bool TabAgendaEnabled { get; set; }
        public bool TabConsultaAvancadaEnabled { get; set; }
        public bool TabContatosAndamentoEnabled { get; set; }
        public bool TabProspeccaoEnabled { get; set; }
        public bool TabPresencialEnabled { get; set; }
        public bool TabAcompanhamentoEnabled { get; set; }
        public bool TabAtendimentoRecepcaoEnabled { get; set; }
        public bool TabAgendaRecepcaoEnabled { get; set; }
        public bool TabOrdemServicoEnabled { get; set; }
        public bool TabCDTEnabled { get; set; }
        public bool TabTorreControleEnabled { get; set; }
        public bool TabQuadroAgendamentosEnabled { get; set; }
        public bool MenuPreparacaoEnabled { get; set; }
        public bool MenuRecepcaoEnabled { get; set; }
        public bool TabRequisicaoEnabled { get; set; }
        public bool MenuExecucaoEnabled { get; set; }
        public bool MenuControleQualidadeEnabled { get; set; }
        public bool TabParametrosVWVisible { get; set; }
        public bool MenuGestaoEnabled { get; set; }
        public bool MenuAgendamentoEnabled { get; set; }
        /// <summary>
        /// MenuEntrega and MenuGestao each have both a Visible and an Enabled flag, while
        /// TabParametrosVW has only Visible and the rest have only Enabled.
        /// </summary>
        public bool MenuEntregaVisible { get; set; }
        public bool MenuEntregaEnabled { get; set; }
        public bool MenuGestaoVisible { get; set; }
    }
}
