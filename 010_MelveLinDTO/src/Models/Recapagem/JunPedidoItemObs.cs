namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Service line of a retreading order, accumulated per item to make up the text of the
    /// invoice's additional data (observação da NF).
    /// </summary>
    public class JunPedidoItemObs
    {
        /// <summary>
        /// Código do item na Alvodor
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Quantidade acumulada
        /// </summary>
        public decimal Qtde { get; set; }

        /// <summary>
        /// Valor unitário
        /// </summary>
        public decimal VlrUnitario { get; set; }

        /// <summary>
        /// Valor total acumulado
        /// </summary>
        public decimal ValorTotal { get; set; }

        /// <summary>
        /// Descrição do item
        /// </summary>
        public string? Descricao { get; set; }

        /// <summary>
        /// Observação acumulada
        /// </summary>
        public string? Observacao { get; set; }
    }
}
