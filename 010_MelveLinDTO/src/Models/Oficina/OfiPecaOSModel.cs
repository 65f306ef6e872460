/*
 * Models for the parts posted on a service order. OfiPecaOSKeyModel holds the four-part key, and
 * OfiPecaOSModel extends it with the stock item, quantity, price, discounts, many tax values and
 * references to related invoices. Other models in this namespace reuse the key to update one entry
 * or the full model to list entries. The smaller classes at the end carry an updated line, a
 * quantity per stock item, and a part linked to an incoming invoice item. None of the classes
 * carries validation attributes, so their values are not range-checked.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Company, dealer, order number and entry number together identify one part entry on a service
    /// order.
    /// </summary>
    public class OfiPecaOSKeyModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOS { get; set; }
        public int NroLancamento { get; set; }
    }
    public class OfiPecaOSModel : OfiPecaOSKeyModel
    {
        /// <summary>
        /// Contato is a non-nullable long, so an unset value reads as 0.
        /// </summary>
        public long Contato { get; set; }        
        public int NroSolicitacao { get; set; }
        public int? NroLancamentoSOL { get; set; }
        public int? Kit { get; set; }
        public int ItemEstoque { get; set; }
        public string DescricaoItem { get; set; }
        public string ItemEstoquePub { get; set; }
        public int? CodigoTributacao { get; set; }
        public int? Motivo { get; set; }
        public int Vendedor { get; set; }
        public int? Mecanico { get; set; }
        public string TipoServico { get; set; }
        public DateTime? DtaRequisicao { get; set; }
        public int? NroRequisicao { get; set; }
        /// <summary>
        /// Quantidade is a decimal, so fractional quantities are kept exactly.
        /// </summary>
        public decimal Quantidade { get; set; }
        /// <summary>
        /// IndTot starts at 1 for every new instance unless a caller or deserializer sets it.
        /// </summary>
        public int IndTot { get; set; } = 1;
        /// <summary>
        /// Both discount forms are nullable, so an entry can carry a percentage, an amount, both or
        /// neither.
        /// </summary>
        public decimal? ValDesconto { get; set; }
        public decimal? PerDesconto { get; set; }
        public decimal ValUnitario { get; set; }
        /// <summary>
        /// ValUnitarioIMP is an optional second unit value kept beside the required ValUnitario.
        /// </summary>
        public decimal? ValUnitarioIMP { get; set; }
        public string TipoDesconto { get; set; }
        public int TipoLancamento { get; set; }
        public string TipoAtendimento { get; set; }
        public int? LocalDevolucao { get; set; }
        public decimal? QtdDevolvida { get; set; }
        public string Situacao { get; set; }
        public string SitGarantiaGM { get; set; }
        public decimal? ValDescontoFranquia { get; set; }
        public decimal? ValIPI { get; set; }
        public decimal? PerIPI { get; set; }
        /// <summary>
        /// Both invoice contacts are nullable, so an entry without a shipment or return invoice
        /// keeps null.
        /// </summary>
        public long? ContatoNFRemessa { get; set; }
        public long? ContatoNFRetorno { get; set; }
        public int? SecaoOficina { get; set; }
        public decimal? ValBaseGarantia { get; set; }
        public decimal? ValICMSComoDesconto { get; set; }
        public decimal? BaseICMSRetido { get; set; }
        public decimal? ValorICMSRetido { get; set; }
        public string SomaICMSRetido { get; set; }
        public decimal? ValFrete { get; set; }
        public decimal? ValSeguro { get; set; }
        public decimal? ValEmbalagem { get; set; }
        public decimal? ValEncargosFinanceiros { get; set; }
        public string CalcICMSRetidoSemSomar { get; set; }
        public decimal? ValBasePCC { get; set; }
        public decimal? ValPISST { get; set; }
        public decimal? ValCofinsST { get; set; }
        public decimal? ValCSLL { get; set; }
        public decimal? ValDescontoIRRF { get; set; }
        public string ItemEstoquePUBPAF { get; set; }
        public int? ClaimNOILS { get; set; }
        public string DamageCausingILS { get; set; }
        public string PecaExternaILS { get; set; }
        public decimal? ValBasePisST { get; set; }
        public decimal? ValBaseCofinsST { get; set; }
        public decimal? ValRetencaoPis { get; set; }
        public decimal? ValRetencaoCofins { get; set; }
        public decimal? ValBcFcp { get; set; }
        public decimal? AliqIcmsCombPobre { get; set; }
        public decimal? ValIcmsCombPobreza { get; set; }
        public decimal? ValBcfcpST { get; set; }
        public decimal? AliqFcpST { get; set; }
        public decimal? ValFcpSt { get; set; }
        public string FracionaAutopartAtual { get; set; }
        public string Descricao { get; set; }
        public long? Aprovacao { get; set; }
        public char? ItemRecon { get; set; }
        /// <summary>
        /// These referential fields are non-nullable, so an entry without a referenced invoice
        /// holds 0 and empty strings stay null.
        /// </summary>
        public long EmpresaReferencialArmaz { get; set; }
        public long RevendaReferencialArmaz { get; set; }
        public long NotaFiscalReferencialArmaz { get; set; }
        public string SerieReferencialArmaz { get; set; }
        public string TransacaoReferencialArmaz { get; set; }
        public long ContadorReferencialArmaz { get; set; }
        public long ContatoNfDevolucaoTerceiro { get; set; }
        public long OrdemNfseDesteItem { get; set; }
        public string PacotePps { get; set; }
        public char? PacoteOriginalPps { get; set; }
        /// <summary>
        /// BaseDescontoIrrf and PctIrrf are non-nullable here, but nullable in
        /// AtualizarValoresPorLancamentoModel, so copying from there needs a null check or a
        /// default.
        /// </summary>
        public decimal BaseDescontoIrrf { get; set; }
        public decimal PctIrrf { get; set; }
        public string DescCategoriaIrrf { get; set; }
    }

    /// <summary>
    /// ItemEstoquePub is an int here, while the other models keep it as a string.
    /// </summary>
    public class OfiPecaAtualizaOSModel
    {
        public int ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public char TipoServicoOS { get; set; }
        public decimal ValTotal { get; set; }
    }
    /// <summary>
    /// Holds one quantity per stock item, with no order key.
    /// </summary>
    public class OfiPecaOSQtdePorItemModel
    {
        public int ItemEstoque { get; set; }
        public decimal Quantidade { get; set; }
    }

    /// <summary>
    /// Company, dealer, number, series, transaction type, counter and item order locate one
    /// incoming invoice item; the stock item and quantity are carried alongside.
    /// </summary>
    public class OfiPecaOSMaisTributacaoModel
    {
        public int EmpresaNotaFiscalE { get; set; }
        public int RevendaNotaFiscalE { get; set; }
        public long NumeroNotaFiscalE { get; set; }
        public string SerieNotaFiscalE { get; set; }
        public string TipoTransacaoE { get; set; }
        public int ContadorE { get; set; }
        public int  OrdemItemNfE { get; set; }
        public int ItemEstoque { get; set; }
        public decimal Quantidade { get; set; }
    }
}
