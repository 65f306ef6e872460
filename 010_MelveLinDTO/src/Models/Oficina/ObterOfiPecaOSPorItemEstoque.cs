/*
 * Request and result models for the parts on a workshop service order. Two requests identify an
 * order by company, dealer and order number, one of them also by stock item. The result model
 * carries the prices, taxation code and quantities of a part. The remaining classes reuse
 * OfiPecaOSKeyModel or OfiPecaOSModel to update discount values for one entry or list an order's
 * parts with description and total.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterOfiPecaOSPorItemEstoqueRequestModel
    {
        [Required]
        [Column("Empresa")]
        public int Empresa { get; set; }
        [Required]
        [Column("Revenda")]
        public int Revenda { get; set; }
        /// <summary>
        /// NroOS is a long here, while OfiPecaOSKeyModel holds it as an int, so copying it across
        /// needs an explicit narrowing cast.
        /// </summary>
        [Required]
        [Column("NRO_OS")]
        public long NroOS { get; set; }
        [Required]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
    }

    public class ObterPecaOsTipoServicoRequestModel
    {
        [Required]
        [Column("Empresa")]
        public int Empresa { get; set; }
        [Required]
        [Column("Revenda")]
        public int Revenda { get; set; }
        [Required]
        [Column("NRO_OS")]
        public long NroOs { get; set; }
    }

    public class ObterPecaOsTipoServicoResponseModel
    {
        [Column("PRECO_PUBLICO_ATUAL")]
        public decimal PrecoPublicoAtual { get; set; }
        [Column("PRECO_GARANTIA")]
        public decimal PrecoGarantia { get; set; }
        [Column("PRECO_A_VISTA")]
        public decimal PrecoAVista { get; set; }
        [Column("CODIGO_TRIBUTACAO_E")]
        public int CodigoTributacaoE { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
        /// <summary>
        /// QtdDevolvida is nullable, unlike Quantidade, so a part with no return recorded comes
        /// back as null rather than 0.
        /// </summary>
        [Column("QTD_DEVOLVIDA")]
        public decimal? QtdDevolvida { get; set; }
        [Column("CONTATO")]
        public long Contato { get; set; }
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
        /// <summary>
        /// Two taxation codes are returned: CodigoTributacaoE is always set, and CodigoTributacao
        /// may be null.
        /// </summary>
        [Column("CODIGO_TRIBUTACAO")]
        public int? CodigoTributacao { get; set; }
    }

    /// <summary>
    /// This model has no validation or column attributes, so its values are mapped by property name
    /// alone.
    /// </summary>
    public class InicializaAbaPecasContatosInteressesModel
    {
        public int NroLancamento { get; set; }
        public int Quantidade { get; set; }
        public decimal ValUnitario { get; set; }
        public decimal PerDesconto { get; set; }
        public decimal ValDesconto { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public decimal ValTotal { get; set; }
        public string TipoServicoOs { get; set; }
        public string TipoServico { get; set; }
    }

    public class ObterPecaOSPorItemModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int ItemEstoque { get; set; }
        public string TipoServico { get; set; }
        public string SecaoOficina { get; set; }
        public string Kit { get; set; }
    }

    /// <summary>
    /// The inherited key of company, dealer, order and entry number picks the single part entry
    /// whose discount and withholding values are replaced.
    /// </summary>
    public class AtualizarValoresPorLancamentoModel : OfiPecaOSKeyModel
    {
        public decimal PerDesconto { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal? ValDescontoFranquia { get; set; }
        /// <summary>
        /// TipoDesconto is a single char here but a string in OfiPecaOSModel, so moving it between
        /// the two needs a conversion.
        /// </summary>
        public char TipoDesconto { get; set; }
        public decimal? ValDescontoIrrf { get; set; }
        public decimal? PctIrrf { get; set; }
        public decimal? BaseDescontoIrrf { get; set; }
        public string DescCategoriaIrrf { get; set; }
        public decimal? ValIcmsComoDesconto { get; set; }
    }

    /// <summary>
    /// This extends the full part-entry model with only a description and a total, for order
    /// listings.
    /// </summary>
    public class ListarPecasOrdemServicoModel : OfiPecaOSModel
    {
        public string DesItemEstoque { get; set; }
        public decimal ValTotal { get; set; }
    }
}
