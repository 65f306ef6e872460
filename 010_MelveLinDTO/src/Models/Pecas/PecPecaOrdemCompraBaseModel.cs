/*
 * Key of an OrdemCompra line: Empresa, Revenda, OrdemCompra and ItemEstoque, each mapped to a
 * column and marked required. The parameterless constructor leaves all four at 0, while the
 * four-argument one sets them in one step. PecPecaOrdemCompraModel extends this key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecPecaOrdemCompraBaseModel
    {
        public PecPecaOrdemCompraBaseModel()
        {
        }

        public PecPecaOrdemCompraBaseModel(
            int empresa,
            int revenda,
            int ordemCompra,
            int itemEstoque
        )
        {
            this.Empresa = empresa;
            this.Revenda = revenda;
            this.OrdemCompra = ordemCompra;
            this.ItemEstoque = itemEstoque;
        }

        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("ORDEM_COMPRA")]
        public int OrdemCompra { get; set; }

        [Required]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
    }
}
