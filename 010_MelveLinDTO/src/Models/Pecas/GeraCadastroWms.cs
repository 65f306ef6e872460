/*
 * GeraCadastroWmsRequestModel holds the Empresa and Revenda keys and an optional date window. Each
 * GeraCadastroWmsItemEstoqueModel row returns ItemEstoque, ItemEstoquePub and DesItemEstoque, and
 * only those item fields carry Column mappings.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class GeraCadastroWmsRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime? DataInicioWMS { get; set; }
        public DateTime? DataFimWMS { get; set; }

    }


    public class GeraCadastroWmsItemEstoqueModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }
        [Column("DES_ITEM_ESTOQUE")]
        public string DesItemEstoque { get; set; }
    }
}
