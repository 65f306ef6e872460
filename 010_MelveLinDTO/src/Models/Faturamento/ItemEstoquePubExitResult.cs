
/*
 * Returns the item's ItemEstoque, description, codes, rates, order link, PosicaoFiscal and a
 * BtnPedidoEnabled flag, alongside the note variables.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ItemEstoquePubExitResult
    {


        public int? ItemEstoque { get; set; }
        public int? CodtributacaoItem { get; set; }
        public int? CodfiscalOperacao { get; set; }
        public double? PctMargemLucroItem { get; set; }
        /// <summary>
        /// TemIcmsretArecolher is a nullable char, like DadoProdutoModel.ItemIcmsretArecolher,
        /// rather than a bool.
        /// </summary>
        public char? TemIcmsretArecolher { get; set; }
        public string? DesItemEstoque { get; set; }
        public string? CodBenefFiscal { get; set; }
        public double? AliquotaIpi { get; set; }
        public decimal? ImpostoImportacao { get; set; }

        public double? AliqMajoracaoCofins { get; set; }
        public double? AliqFcpStArecolher { get; set; }
        public double? PctPis { get; set; }
        public double? PctCofins { get; set; }
        public bool BtnPedidoEnabled { get; set; }
        public string? Pedido { get; set; }
        public int? RevendaPedido { get; set; }
        public long? PosicaoFiscal { get; set; }


        /// <summary>
        /// Variaveis also appears in ItemEstoquePubExitRequest, so the note variables travel both
        /// in and out of this exchange.
        /// </summary>
        public VariaveisDinamicasItemNota Variaveis { get; set; }


    }
}
