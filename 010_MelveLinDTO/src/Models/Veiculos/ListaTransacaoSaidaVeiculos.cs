/*
 * Flat record of one transaction type with TipoTransacao and SubtipoTransacao, CodfiscalOperacao
 * and its description, ICMS, ISS and PIS/COFINS settings, tax codes and many Utiliza* strings. All
 * members are independent auto-properties with no validation, so any combination of values can be
 * stored.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class ListaTransacaoSaidaVeiculos
    {
        public string SubtipoTransacao { get; set; }
        /// <summary>
        /// SomaIcmsRetido is a nullable char while ImpIcmsretEspacoFisco is a plain char, so only
        /// the first can be absent; an unset plain char holds '\0'.
        /// </summary>
        public char? SomaIcmsRetido { get; set; }
        public int IcmsRetido { get; set; }
        public char ImpIcmsretEspacoFisco { get; set; }
        public string TipoTransacao { get; set; }
        public string Valorizacao { get; set; }
        /// <summary>
        /// PctMargemLucroCfop and AliquotaIcms are ints, so a fractional rate such as 17.5 cannot
        /// be held exactly and has to be rounded before it is stored.
        /// </summary>
        public int PctMargemLucroCfop { get; set; }
        public int CodfiscalOperacao { get; set; }
        public int AliquotaIcms { get; set; }
        public string Referencia { get; set; }
        public string Tipo { get; set; }
        public string Armazenagem { get; set; }
        public string ArredondaIcms { get; set; }
        public string AtualizaDemanda { get; set; }
        public string CalculaPisCofins { get; set; }
        public string Categoria { get; set; }
        /// <summary>
        /// CodTributacaoOri and CodigoTributacaoOri are two separate int properties; setting one
        /// leaves the other unchanged.
        /// </summary>
        public int CodTributacaoOri { get; set; }
        public int CodigoEcf { get; set; }
        public int CodigoTributacao { get; set; }
        public int CodigoTributacaoOri { get; set; }
        public string ConhecimentoFrete { get; set; }
        public string DesCategoriaCliente { get; set; }
        public string DesCodfiscalOperacao { get; set; }
        public string DesSituacao { get; set; }
        public string DesTipoTransacao { get; set; }
        public string EnviaGarantia { get; set; }
        public string IcmsRetidoSubst { get; set; }
        public string IndicaContrato { get; set; }
        public string IndicaSeguradora { get; set; }
        /// <summary>
        /// IssRetido is the only bool here; the other retention fields are an int (IcmsRetido) and
        /// a string (IcmsRetidoSubst).
        /// </summary>
        public bool IssRetido { get; set; }
        public string LinhaRmp { get; set; }
        public string LinhaRmpVw { get; set; }
        public string Nome { get; set; }
        public string ObjetivoVendas { get; set; }
        public string OperacaoFiscal { get; set; }
        public string PagaComissao { get; set; }
        /// <summary>
        /// PerDesconto is a string, so unlike the int rate fields it must be parsed before any
        /// arithmetic.
        /// </summary>
        public string PerDesconto { get; set; }
        public string Situacao { get; set; }
        public string Uf { get; set; }
        public string UtilizaDeslivre { get; set; }
        public string UtilizaDespesas { get; set; }
        public string UtilizaOficina { get; set; }
        public string UtilizaPecas { get; set; }
        public string UtilizaVeiculos { get; set; }
        public string UtilizaVeiculosNovos { get; set; }
        public string UtilizaVeiculosUsados { get; set; }
        public string VendasRealizadas { get; set; }
    }
}
