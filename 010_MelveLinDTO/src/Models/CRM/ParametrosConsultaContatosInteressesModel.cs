using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Contacts and interests search filter; each property mirrors a screen control, and only
    /// company and branch are Required.
    /// </summary>
    public class ParametrosConsultaContatosInteressesModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        /// <summary>
        /// CONFIG_EMP_LZ.NrContatoCon
        /// </summary>
        public string NrContatoCon { get; set; }
        /// <summary>
        /// CONFIG_EMP_LZ.ChaveSincronizacaoCon
        /// </summary>
        public string ChaveSincronizacaoCon { get; set; }
        /// <summary>
        /// Serializado
        /// </summary>
        public string TiposAtendimentosFiltro { get; set; }
        /// <summary>
        /// Serializado
        /// </summary>
        public string StatusContatoFiltro { get; set; }
        /// <summary>
        /// Serializado
        /// </summary>
        public string TipoTrafegoFiltro { get; set; }
        /// <summary>
        /// Serializado
        /// </summary>
        public string CanalAcessoFiltro { get; set; }
        /// <summary>
        /// ComboFiltroTeleFone.psSelectedValue
        /// </summary>
        public int? PaisSMSFiltro { get; set; }
        /// <summary>
        /// ComboFiltroTeleFone.ssSelectedValue
        /// </summary>
        public int? DDDSMSFiltro { get; set; }
        /// <summary>
        /// ComboFiltroTeleFone.NroTelefone
        /// </summary>
        public long? CelularSMSFiltro { get; set; }
        /// <summary>
        /// DateTimePickerContatoEnvioSMSInicio.Value
        /// </summary>
        public DateTime? DataInicialSMS { get; set; }
        public DateTime? DataFinalSMS { get; set; }
        public string StatusFiltro { get; set; }
        public string TipoSMSFiltro { get; set; }
        /// <summary>
        /// CheckBoxConPrvReclamacao.Checked
        /// </summary>
        public bool ProvidenciaReclamacao { get; set; }
        /// <summary>
        /// src_lead_vW.Checked
        /// </summary>
        public bool SomenteContatosComLeadVW { get; set; }
        /// <summary>
        /// src_atualizacao_naoenv.Checked
        /// </summary>
        public bool SomenteContatosComAtualizacaoNaoEnviada { get; set; }
        /// <summary>
        /// src_leadVw
        /// </summary>
        public string IDLead { get; set; }
        /// <summary>
        /// src_ddt.Checked
        /// </summary>
        public bool SomenteContatosComDDT { get; set; }
        /// <summary>
        /// src_ddtVw
        /// </summary>
        public string IDDDT { get; set; }
        /// <summary>
        /// src_NrOSCon.Text
        /// </summary>
        public string NrOSCon { get; set; }
        /// <summary>
        /// src_ClienteCon.Text
        /// </summary>
        public string ClienteCon { get; set; }
        /// <summary>
        /// src_ClienteNF.Text
        /// </summary>
        public string ClienteNF { get; set; }
        /// <summary>
        /// ComboBoxOrigemTrafegoCon.SelectedValue
        /// </summary>
        public int? OrigemTrafegoCon { get; set; }
        /// <summary>
        /// Serializado
        /// </summary>
        public string SubTipoTrafegoFiltro { get; set; }
        /// <summary>
        /// src_AbertoPor.SelecteditemText
        /// </summary>
        public int? AbertoPor { get; set; }
        /// <summary>
        /// src_EncaminhadoPara.SelecteditemText
        /// </summary>
        public int? EncaminhadoPara { get; set; }
        /// <summary>
        /// src_Depto.SelecteditemText
        /// </summary>
        public int? NrDepto { get; set; }
        /// <summary>
        /// src_FormaContatoCon.SelecteditemValue
        /// </summary>
        public int? FormaContatoCon { get; set; }
        /// <summary>
        /// src_TipoContatoCon.SelecteditemValue
        /// </summary>
        public int? TipoContatoCon { get; set; }
        /// <summary>
        /// IniciativaContatoIndex IniciativaContatoIndexSelecionado
        /// </summary>
        public int? IniciativaConIndex { get; set; }
        /// <summary>
        /// MelhorPeriodoConIndex MelhorPeriodoConIndex
        /// </summary>
        public int? MelhorPeriodoConIndex { get; set; }
        /// <summary>
        /// SituacaoConIndex SituacaoConIndex
        /// </summary>
        public int? SituacaoConIndex { get; set; }
        /// <summary>
        /// src_DataContatoIni.Value
        /// </summary>
        public DateTime? DataContatoIni { get; set; }
        /// <summary>
        /// src_DataContatoFim.Value
        /// </summary>
        public DateTime? DataContatoFim { get; set; }
        /// <summary>
        /// src_DataFechamentoIni.Value
        /// </summary>
        public DateTime? DataFechamentoIni { get; set; }
        /// <summary>
        /// src_DataFechamentoFim.Value
        /// </summary>
        public DateTime? DataFechamentoFim { get; set; }
        /// <summary>
        /// src_DataNovoContatoIni.Value.Date
        /// </summary>
        public DateTime? DataNovoContatoIni { get; set; }
        /// <summary>
        /// src_DataNovoContatoFim.Value.Date
        /// </summary>
        public DateTime? DataNovoContatoFim { get; set; }
        /// <summary>
        /// CheckBoxContatoLeadGM.Checked
        /// </summary>
        public bool SomenteContatosComLeadGM { get; set; }
        /// <summary>
        /// src_LeadGM.Text
        /// </summary>
        public int? LeadIDGM { get; set; }
        /// <summary>
        /// DataInicial.Value
        /// </summary>
        public DateTime? DataProvidenciaIni { get; set; }
        /// <summary>
        /// DataFinal.Value
        /// </summary>
        public DateTime? DataProvidenciaFim { get; set; }
        /// <summary>
        /// ComboBoxFiltroTipo.SelectedIndex
        /// </summary>
        public int? TipoProvidenciaConIndex { get; set; }
        /// <summary>
        ///  ComboBoxFiltroSubTipo.SelectedIndex
        /// </summary>
        public int? SubTipoProvidenciaConIndex { get; set; }
        /// <summary>
        /// ProvidenciaIndex SelecteditemText
        /// </summary>
        public int? ProvidenciaEncaminhada { get; set; }
        /// <summary>
        /// src_NroInteresse.Text
        /// </summary>
        public int? NroInteresseCon { get; set; }
        /// <summary>
        /// src_ModeloInteresse.Text
        /// </summary>
        public string ModeloInteresseCon { get; set; }
        /// <summary>
        /// src_AnoInteresse.Text
        /// </summary>
        public int? AnoInteresseCon { get; set; }
        /// <summary>
        /// src_CorInteresse.Text
        /// </summary>
        public string CorInteresseCon { get; set; }
        /// <summary>
        /// InteresseContatoIndex InteresseContatoIndexSelecionado
        /// </summary>
        public int? InteresseEmConIndex { get; set; }
        /// <summary>
        /// ChecBoxTodosContatos.Checked
        /// </summary>
        public bool MostrarTodosContatos { get; set; }
        /// <summary>
        /// DistLeadsPecasGM
        /// </summary>
        public bool DistLeadsPecasGM { get; set; }
        /// <summary>
        /// StrRevendasGM
        /// </summary>
        public string SelRevendasGM { get; set; }
    }

}
