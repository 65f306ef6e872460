/*
 * Defines the data that sets up the contacts and interests screen.
 * InicializaTelaContatosInteresses pairs the screen's local settings with the initial state of its
 * components, and ParametrosIncializaTelaContatosInteresses names the company, branch, user and
 * manager flag for such a setup. None of the types has behaviour. Most component flags start
 * false, but ComboBoxAtivoPassivoHabilitada and DataGridViewProvidenciasColuna5Visivel start true,
 * and LabelTestDriveTexto starts as "Test-Drive".
 */
namespace MelveLin.DTO.Models.CRM
{
    public class InicializaTelaContatosInteresses
    {
        /// <summary>
        /// Both members are classes with no initializer, so they are null until a caller assigns
        /// them.
        /// </summary>
        public VariaveisLocaisInicializadas InicializaVariaveisLocais { get; set; }
        public ComponentesInicializados InicializaComponenetes { get; set; }

    }
    public class VariaveisLocaisInicializadas
    {
        /// <summary>
        /// DMSGeral.UtilizaIntegracaoLeadVW
        /// </summary>
        public bool UtilizaIntegracaoLeadVW { get; set; }
        /// <summary>
        /// ParamOUT_PvUtilizaCRMLanreria ParamOUT_PvUtilizaCRMLanreria
        /// </summary>
        public bool PvUtilizaCRMLanreria { get; set; }
        /// <summary>
        /// Every bool setting in this class defaults to false.
        /// </summary>
        public bool PvAbrirRegistroVisita { get; set; }
        public bool PvHabilitarAgendaTipoFrota { get; set; }
        public bool PvCenterBus { get; set; }
        /// <summary>
        /// PvQtdInteresse, MesNaoValidar and DiasRecepcao are nullable, so an absent setting stays
        /// null rather than 0. The plain ints below read 0 when unset.
        /// </summary>
        public int? PvQtdInteresse { get; set; }
        public int TipoContato { get; set; }
        public int SubTipoContato { get; set; }
        public int FormaContato { get; set; }
        public int OrigemTrafego { get; set; }
        public int? MesNaoValidar { get; set; }
        public int? DiasRecepcao { get; set; }
        /// <summary>
        /// The string settings have no initializer and start as null.
        /// </summary>
        public string TipoAtendimento { get; set; }
        public bool UtilizaWCD { get; set; }
        public string OrigemContato { get; set; }
        public bool PvUtilizaCRMGM { get; set; }
    }

    /// <summary>
    /// Unlike the other flags, which default to false, three members have initial values, so a new
    /// instance is not all off.
    /// </summary>
    public class ComponentesInicializados
    {
        public bool TabPageSolicitacoesVisivel { get; set; }

        public bool TabPagePecasVisivel { get; set; }

        public bool TabPageServicosVisivel { get; set; }

        public bool TimerAgendaHabilitado { get; set; }

        public bool TabControlTabPanelsVisivel { get; set; }

        public bool ButtonChamarClienteVisivel { get; set; }

        public bool ButtonConferenciaVisivel { get; set; }

        public bool ButtonDesconectaVisivel { get; set; }

        public bool TimerLigacoesHabilitado { get; set; }

        public bool TabPageLigacoesVisivel { get; set; }

        public bool ComboBoxOrigemContatoHabilitada { get; set; }

        public bool TabPageSistematicaVisivel { get; set; }

        public bool LabelStatusLeadsVisivel { get; set; }

        public bool TextBoxStatusLeadsVisivel { get; set; }

        public bool LabelHorarioAtendimentoVisivel { get; set; }

        public bool ComboBoxHorarioAtendimentoVisivel { get; set; }

        /// <summary>
        /// Starts as "Test-Drive" until a caller replaces the text.
        /// </summary>
        public string LabelTestDriveTexto { get; set; } = "Test-Drive";

        public bool RadioButtonSituacaoContemplacaoVisivel { get; set; }

        public bool CheckBoxEhClienteRenaultVisivel { get; set; }

        public bool ButtonCoresVisivel { get; set; }

        public bool LabelMotivoContatoVisivel { get; set; }

        public bool ComboBoxMotivoContatoVisivel { get; set; }

        public bool TabPageStarClassVisivel { get; set; }

        public bool TabPageSMSFiltroVisivel { get; set; }

        public bool TabPageSMSManutencaoVisivel { get; set; }

        public bool TabPageHotLeadDrabetixVisivel { get; set; }

        /// <summary>
        /// Starts true, so this combo box is enabled unless a caller turns it off.
        /// </summary>
        public bool ComboBoxAtivoPassivoHabilitada { get; set; } = true;

        public bool ButtonInteresseVisivel { get; set; }

        /// <summary>
        /// Also starts true, unlike the other visibility flags.
        /// </summary>
        public bool DataGridViewProvidenciasColuna5Visivel { get; set; } = true;

        /// <summary>
        /// These last four flags lack the Visivel suffix but are bools like the rest and start
        /// false.
        /// </summary>
        public bool TabPageFiltrosLeadsVW { get; set; }

        public bool TabPageFiltrosDrabetix { get; set; }

        public bool TabPageHyundaiBDC { get; set; }

        public bool TabPageAprimo { get; set; }

        public bool TabPageAprimoConsulta { get; set; }
    }

    /// <summary>
    /// Identifies whose screen is being set up. The summaries below name where each value comes
    /// from.
    /// </summary>
    public class ParametrosIncializaTelaContatosInteresses
    {
        /// <summary>
        /// There are no validation attributes here, unlike the query models, so a missing Empresa
        /// or Revenda arrives as 0.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Login.LoginUsuario
        /// </summary>
        public int Usuario { get; set; }
        /// <summary>
        /// UsuariosLut.RTGerencial
        /// </summary>
        public bool Gerencial { get; set; }
    }
}
