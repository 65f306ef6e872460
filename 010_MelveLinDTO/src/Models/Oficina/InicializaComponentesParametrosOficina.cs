/*
 * Carries the initial state of the workshop parameters screen. Each field is either a visibility
 * flag, an enable flag, a date, a caption or a nested model, and the code holds only data with no
 * logic. Every bool starts false except CampoQuestionarioFichaGerenciamentoVisivel, which starts
 * true. Callers must therefore set each flag they want on and clear that one if it should be
 * hidden. The rentability labels and enable flags come through two nested models, and the captions
 * start with default text that callers may replace.
 */
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Oficina
    {
    public class InicializaComponentesParametrosOficina
        {
        /// <summary>
        /// A component whose flag is never assigned stays hidden or disabled, because false is the
        /// default throughout.
        /// </summary>
        public bool GbxCentralAgendamentosVisivel { get; set; } = false;
        public bool TstCheckInVisivel { get; set; } = false;
        public bool TstCheckinMobVisivel { get; set; } = false;
        public bool TstChecklistMecanicoVisivel { get; set; } = false;
        public bool TstCheckListCQVisivel { get; set; } = false;
        public bool TabMaquinasVisivel { get; set; } = false;
        public bool TabAgregaDesagregaVisivel { get; set; } = false;
        public bool GbxRevisaoVisivel { get; set; } = false;
        public bool CkbImprimirInspecaoVisivel { get; set; } = false;
        public bool CkbNaoGeraNfPecasOsInternaVisivel { get; set; } = false;
        public bool GbxTransacoesNotaFiscalVisivel { get; set; } = false;
        public bool GbxObservacaoPadraoVisivel { get; set; } = false;
        public bool ComboBoxCategoriaOsDebitoIntVisivel { get; set; } = false;
        public bool TabDepartamentoOficinaVisivel { get; set; } = false;
        public bool ChkVerSitCredOrcAprHabilitado { get; set; } = false;
        public bool ChkVerificarCreditoOrcAprovadoHabilitado { get; set; } = false;
        public bool ChkbUtilizaGarRecallVisivel { get; set; } = false;
        public bool GrpGarantiaDevolucaoTerceirosVisivel { get; set; } = false;
        public bool GbDadosNFDescLivreGarantiaHabilitado { get; set; } = false;
        public bool GbxBloqueioAberturaOSHabilitado { get; set; } = false;
        /// <summary>
        /// This is a non-nullable DateTime with no initializer, so it holds DateTime.MinValue until
        /// a value is assigned.
        /// </summary>
        public DateTime CampoDataAgenda { get; set; }
        public bool CheckboxCheckinPdfVisivel { get; set; } = false;
        public bool GpxTempoMinimoVisivel { get; set; } = false;
        public bool BtnPopulaChecklistVisivel { get; set; } = false;
        public bool BtnPopulaMobChecklistVisivel { get; set; } = false;
        public bool Coluna4GridCheckInVisivel { get; set; } = false;
        public bool ChkUtilizaMotivoCancelamentoPadraoVisivel { get; set; } = false;
        public bool GrbMotivosVisivel { get; set; } = false;
        public bool GrpControleQualidadeVwVisivel { get; set; } = false;
        public bool GrpAlertasAutomaticosHabilitado { get; set; } = false;
        public bool CheckboxBloqEncOSSemContQualHabilitado { get; set; } = false;
        public bool CheckboxBloqOsGarantiaItensSgVisivel { get; set; } = false;
        public bool ComboBoxRennotiaCdtVisivel { get; set; } = false;
        public bool CheckboxImpOsSaidaBraritiaVisivel { get; set; } = false;
        public bool TsComplementarVisivel { get; set; } = false;
        public bool CheckboxLimiteCreditoFinalOsVisivel { get; set; } = false;
        public bool CheckboxImprimeDescrSolicitacaoVisivel { get; set; } = false;
        public bool PnlAtendimentoVisivel { get; set; } = false;
        public bool CheckboxServicoSerieMaoDeObraScaniaVisivel { get; set; } = false;
        public bool CheckboxEncerrarOsPorSolicitacaoVisivel { get; set; } = false;
        public bool gbxOsServicoExpressoVisivel { get; set; } = false;

        /// <summary>
        /// This is the only flag that defaults to true, so the questionnaire field shows unless it
        /// is cleared explicitly.
        /// </summary>
        public bool CampoQuestionarioFichaGerenciamentoVisivel { get; set; } = true;
        
       
        /// <summary>
        /// Neither nested model is created here, so both are null until assigned and readers must
        /// check for null before using them.
        /// </summary>
        public AtualizaLabelsRentabilidadeClassificacaoAbcModel LabelsCamposRentabilidade { get; set; }
        public HabilitaCamposRentabilidadeClassificacaoAbcModel HabilitaCamposRentabilidade { get; set; }
        /// <summary>
        /// Each caption has default text, so a caller that leaves it unset still gets a label.
        /// </summary>
        public string ChkbUtilizaGarRecallCaption { get; set; } = "Emissão da NF de Devolução de Itens de Terceiro";
        public string CheckboxCheckinPdfCaption { get; set; } = "Utiliza PDF Gerado pelo BRAVOS Mobile";
        public string CheckboxBloquearOsZeradaCaption { get; set; } = "Bloquear encerramento da O.S quando a mesma possuir o total de peças/serviços com valor zerado.";

        }
    }
