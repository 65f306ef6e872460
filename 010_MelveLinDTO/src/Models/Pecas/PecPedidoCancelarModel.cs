using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Order key plus buyer and seller for a cancellation; neither has the length limit of
    /// PecPedidoModel.
    /// </summary>
    public class PecPedidoCancelarModel : PecPedidoBaseModel
    {
        #region Propriedades

        /// <summary>
        /// Propriedade Comprador: para base de tabela PEC_PEDIDO
        /// </summary>
        public string Comprador { get; set; }

        /// <summary>
        /// Propriedade Vendedor: para base de tabela PEC_PEDIDO
        /// </summary>
        public string Vendedor { get; set; }

        #endregion
    }
}
