/*
 * Holds one fiscal operation code setup for an Empresa and Revenda: the code and description, ICMS
 * rate and retained amounts, many ICMS and ICMS-ST calculation, printing and summing switches,
 * service and ISSQN codes, ECF and fiscal book codes, and a standard note text.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatCodfiscalOperacaoModel
    {
        /// <summary>
        /// AliquotaIcms is an int while AliqDiferimentoIcms and IcmsRetido are decimals, so a
        /// fractional rate such as 12.5 cannot be held in this field.
        /// </summary>
        public int AliquotaIcms { get; set; }
        public decimal IcmsRetido { get; set; }
        /// <summary>
        /// IcmsRetidoSubst, Antecipacao and IcmsRetidoRecolher are single chars, while the other
        /// switches are strings, so reading code compares them with char literals.
        /// </summary>
        public char IcmsRetidoSubst { get; set; }
        public char Antecipacao { get; set; }
        public char IcmsRetidoRecolher { get; set; }
        public decimal AliqDiferimentoIcms { get; set; }
        public string ArredondaIcms { get; set; }
        public string CalcIcmsDiferNt201305 { get; set; }
        public string CalcIcmsRetidoSemSomarnf { get; set; }
        public string CalculaIcmsDiferido { get; set; }
        public string CalculaicmsNaogravaNanf { get; set; }
        public string CalcularIcmsStBruto { get; set; }
        public string CfopExigeTransportadora { get; set; }
        public int CodServicoIssqn { get; set; }
        public string CodfiscalOperacao { get; set; }
        public string CodfiscalServico { get; set; }
        public int CodigoEcf { get; set; }
        public int CodigoLivrofiscal { get; set; }
        public string DesCodfiscalOperacao { get; set; }
        public int Empresa { get; set; }
        public string EnviaGarantia { get; set; }
        public string FormaCalcIcmsretDentrouf { get; set; }
        public string GravarIcmsOperProp { get; set; }
        public string GravarIcmsstSaidas { get; set; }
        public string IdentDestiono { get; set; }
        public string ImpIcmsnormalDadosAdic { get; set; }
        public string ImpIcmsretCamposNota { get; set; }
        public string ImpIcmsretEspacoFisco { get; set; }
        public string ImprimeIcmsstUltimaCompra { get; set; }
        public string ModalBaseCalcIcmsSt { get; set; }
        public string ObsPadrao { get; set; }
        public string PagaComissao { get; set; }
        /// <summary>
        /// PctFecop is a string, not a numeric type.
        /// </summary>
        public string PctFecop { get; set; }
        public string RetornoDevolucao { get; set; }
        public int Revenda { get; set; }
        public string SimplesRemessaLanreria { get; set; }
        public string SomaIcmsRetido { get; set; }
        public string SomaIcmsRetidoNota { get; set; }
        public string SomaIcmsRetidoNotaDe { get; set; }
        public string SomaIcmsRetidoNotaPf { get; set; }
        public string UsoCombLubrif { get; set; }
    }
}
