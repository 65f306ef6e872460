using System.ComponentModel.DataAnnotations;
using Schema = System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Dto para base de tabela PEC_PEDIDO
    /// </summary>
    public class PecPedidoBaseModel
    {
        #region Propriedades

        /// <summary>
        /// Propriedade Empresa: para base de tabela PEC_PEDIDO
        /// </summary>
        [Required]
        [Schema.Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Propriedade Revenda: para base de tabela PEC_PEDIDO
        /// </summary>
        [Required]
        [Schema.Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Propriedade Pedido: para base de tabela PEC_PEDIDO
        /// </summary>
        [Required]
        [MaxLength(7)]
        [Schema.Column("PEDIDO")]
        public string Pedido { get; set; }

        #endregion
    }
}
