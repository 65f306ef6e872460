/*
 * Request and response shapes for looking up an item's original price data. The request identifies
 * the item by Empresa and the public item code. The response returns the internal item number, the
 * description, and the current, cash and warranty prices, each mapped to a named column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas {
    /// <summary>Classe de entrada para a função ObterDadosAtualizacaoValorOriginal</summary>
    public class ObterDadosAtualizacaoValorOriginalRequestModel {

        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(20)]
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }
    }

    /// <summary>Classe de saida para a função ObterDadosAtualizacaoValorOriginal</summary>
    public class ObterDadosAtualizacaoValorOriginalResponseModel {

        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        [Column("DES_ITEM_ESTOQUE")]
        public string DesItemEstoque { get; set; }

        [Column("PRECO_PUBLICO_ATUAL")]
        public decimal PrecoPublicoAtual { get; set; }

        /// <summary>
        /// The only nullable price, so a missing cash price arrives as null rather than 0.
        /// </summary>
        [Column("PRECO_A_VISTA")]
        public decimal? PrecoAVista { get; set; }

        [Column("PRECO_GARANTIA")]
        public decimal PrecoGarantia { get; set; }

    }
}
