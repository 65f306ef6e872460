/*
 * Request and response shapes for supplier-item links. PecItemFornecedorBaseModel holds the shared
 * Empresa, Fornecedor and ItemEstoque keys mapped to columns. The create and remove requests each
 * add their own required Revenda, while the lookup response adds ItemXmlFornecedor, name and
 * description without a Revenda. The list request stands alone and takes only Empresa and
 * ItemEstoque, so no supplier is given in it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas {
    /// <summary>Requisição base para CadastrarItemFornecedor e RemoveItemFornecedor</summary>
    public class PecItemFornecedorBaseModel {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("FORNECEDOR")]
        public int Fornecedor { get; set; }

        [Required]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
    }

    /// <summary>Requisição para o metodo CadastrarItemFornecedor</summary>
    public class CadastrarItemFornecedorRequestModel : PecItemFornecedorBaseModel {
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    /// <summary>Requisição para o metodo RemoveItemFornecedor</summary>
    public class RemoveItemFornecedorRequestModel : PecItemFornecedorBaseModel {
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    /// <summary>Resposta para o metodo ObterItemFornecedor</summary>
    public class ObterItemFornecedorResponseModel : PecItemFornecedorBaseModel {
        /// <summary>
        /// Not marked required, unlike the inherited keys, so any of these may come back null.
        /// </summary>
        public string ItemXmlFornecedor { get; set; }
        public string Nome { get; set; }
        public string DesItemEstoque { get; set; }
    }

    /// <summary>Requisição para o metodo ObterListaItemFornecedor</summary>
    public class ObterListaItemFornecedorRequestModel {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
    }
}
