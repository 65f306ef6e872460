/*
 * Display settings with no logic: tab and menu visibility switches, a few caption strings, and
 * flags read by other code to shape a screen.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class MostrarParametrosVWModel
    {
        /// <summary>
        /// These two captions are nullable-annotated while IndicadoresCaption and
        /// DealerQualificationCaption are not; the annotation only affects compiler null checks,
        /// not runtime values.
        /// </summary>
        public string? ObrigaTestDriveAtendimentoCaption { get; set; }
        public string? ConfigRSECaption { get; set; }
        public bool OrigensTrafegoVisible { get; set; }
        public bool DealerQualificationTabVisible { get; set; }
        public bool FluxoLojaTabVisible { get; set; }
        public bool CalculadoObjetivosTabVisible { get; set; }
        public bool QuadroDesempenhoTabVisible { get; set; }
        public bool GestaoTabVisible { get; set; }
        public bool CampanhasTabVisible { get; set; }
        public bool ResumoGeralTabVisible { get; set; }
        public bool SimulacaoAtendimentoTabVisible { get; set; }
        public bool ComiteGestaoTabVisible { get; set; }
        public bool VerificaProcessosTabVisible { get; set; }
        public bool PainelAtendimentoTabVisible { get; set; }
        public bool MenuPainelAtendimentoVisible { get; set; }
        public bool CheckProcessosTabVisible { get; set; }
        public bool CadastroSimulacaoTabVisible { get; set; }
        /// <summary>
        /// CentralTelefonicaAtiva and ExibeAgendamentoFuturoChecked are plain booleans like the
        /// visibility flags, so they are false when unset.
        /// </summary>
        public bool CentralTelefonicaAtiva { get; set; }
        public string IndicadoresCaption { get; set; }
        public string DealerQualificationCaption { get; set; }
        public bool QuestionarioVisible { get; set; }
        public bool ExibeAgendamentoFuturoChecked { get; set; }
		public bool MostrarAbaLeadsRennotia { get; set; }
	}
}
