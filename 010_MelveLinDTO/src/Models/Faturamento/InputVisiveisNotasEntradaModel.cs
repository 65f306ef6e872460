/*
 * Holds the enabled, visible and checked states, plus a few values, for the controls of the
 * entry-invoice screen, so one object can describe the whole screen state. The suffix gives the
 * kind: Enabled and Visible are bools for interactivity and display, Checked marks a check box,
 * and Value and Text carry content.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class InputVisiveisNotasEntradaModel
    {
        public bool CkbLancarFretePorForaEnabled { get; set; }
        public bool DadosNotaDespesaEnabled { get; set; }
        
        public bool BtnCaixaEnabled { get; set; }
        
        /// <summary>
        /// This is an int, so 0 is both the default and a real value; nothing here marks the field
        /// as unset.
        /// </summary>
        public int CampoCaixaValue { get; set; }
        
        /// <summary>
        /// Some flags have no suffix, such as this one, NavManutencao and AbaNfComplementar, so
        /// this type does not fix whether they mean enabled or checked.
        /// </summary>
        public bool CkbConsiderarImpostoIcmsSt { get; set; }
        
        public bool CampoDataEntradaSaidaEnabled { get; set; }
        
        public bool BtnConfirmaOperacaoNfeEnabled { get; set; }
        
        public bool GrupoBoxVeiculoOrigemItemEnabled { get; set; }
        
        public bool CkbSelecionarIndustrializacoesVisible { get; set; }
        
        public bool CkbSelecionarDesagregaVisible { get; set; }
        
        public bool CkbSomarIcmsRetidoTotalNotaEnabled { get; set; }
        
        public bool CkbSomaICMSRetidoCustoMedioEnabled { get; set; }
        
        public bool BtnConsultaFechamentoEnabled { get; set; }
        
        public bool TabOutroCodPegaTranfVisible { get; set; }
        
        public bool CkbUsaRateioFreteEnabled { get; set; }
        
        public bool BotaoLerOsVisible { get; set; }
        
        public bool CkbFechaMovInternaVisible { get; set; }
        
        public bool CampoDataPrevistaRecebimentoEnabled { get; set; }
        public bool CkbVerMovimentoEnabled { get; set; }
        
        /// <summary>
        /// The text and its visibility are set independently, so the text can be present while the
        /// field is hidden.
        /// </summary>
        public string CampoAvisoText { get; set; }
        
        public bool CampoAvisoVisible { get; set; }
        
        public bool BtnRomaneioEnabled { get; set; }
        
        public bool BtnAlterarEnabled { get; set; }
        
        public bool BtnIncluirPecaEnabled { get; set; }
        
        public bool BtnLerPedidoEnabled { get; set; }
        
        public bool BtnExcluirPecaEnabled { get; set; }
        
        public bool CkbUsarEstesVlrsICMSNormalVisible { get; set; }
        
        public bool ChkUsaRateioFreteChecked { get; set; }
        
        public bool NavManutencao { get; set; }
        
        public bool BtnInfoAdicionalEnabled { get; set; }
        
        public bool BtnConsolidaEnabled { get; set; }
        public bool BtnCondPagtoEnabled { get; set; }
        
        public bool BtnTotalizaEnabled { get; set; }
        
        /// <summary>
        /// This is double?, matching ConsolidaRequest and TotalizaRequest, so null stays distinct
        /// from a zero margin.
        /// </summary>
        public double? MargemLucro { get; set; }
        
        public bool ConsideraIcmsStXmlEnabled { get; set; }
        
        public bool ConsiderarPiscofinsXmlEnabled { get; set; }
        
        public bool BaseCalculoReduzidaEnabled { get; set; }
        
        public bool DtaDocumentoEnabled { get; set; }
        /// <summary>
        /// A nullable char instead of a bool, like the Ckb fields of the request types.
        /// </summary>
        public char? CkbNfRefNotaCancel { get; set; }
        public bool AbaNfComplementar { get; set; }
    }
}
