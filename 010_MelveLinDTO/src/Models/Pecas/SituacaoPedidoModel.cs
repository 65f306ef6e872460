namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// A value and label pair for an order status option.
    /// </summary>
    public class SituacaoPedidoModel
    {
        #region Propriedades

        /// <summary>
        /// Propriedade valor: da situação do pedido.
        /// </summary>
        public int Valor { get; set; }

        /// <summary>
        /// Propriedade descricao: da situação do pedido.
        /// </summary>
        public string Descricao { get; set; }

        #endregion
    }
}
