using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Response para Atualizar o valor original
    /// </summary>
    public class AtualizaValorOriginalResponseModel
    {
        /// <summary>
        /// Valor original GM
        /// </summary>
        [Column("VALOR_ORIGINAL")]
        public decimal ValorOriginal { get; set; }

        /// <summary>
        /// Descrição do item estoque
        /// </summary>
        [Column("DES_ITEM_ESTOQUE")]
        public string DesItemEstoque { get; set; }

        /// <summary>
        /// ITEM_ESTOQUE
        /// </summary>
        [Column("ITEM_ESTOQUE_PUB")]
        public int ItemEstoque { get; set; }
    }
}
