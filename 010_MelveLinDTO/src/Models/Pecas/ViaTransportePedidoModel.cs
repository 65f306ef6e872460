namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// A value and label pair for a transport mode; Valor is text here, while ViaTransporte on the
    /// order is an int.
    /// </summary>
    public class ViaTransportePedidoModel
    {
        #region Propriedades

        /// <summary>
        /// Propriedade valor: da via de tranporte do pedido.
        /// </summary>
        public string Valor { get; set; }

        /// <summary>
        /// Propriedade descricao: da via de tranporte do pedido.
        /// </summary>
        public string Descricao { get; set; }

        #endregion
    }
}
