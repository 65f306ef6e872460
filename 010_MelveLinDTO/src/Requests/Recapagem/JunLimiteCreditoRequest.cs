namespace MelveLin.DTO.Requests.Recapagem
{
    /// <summary>
    /// Credit position of one customer as sent to the integration.
    /// </summary>
    public class JunLimiteCreditoRequest
    {
        /// <summary>
        /// Cliente do limite de crédito
        /// </summary>
        public JunClienteRequest cliente { get; set; }

        /// <summary>
        /// Valores das mensagens vencidas
        /// </summary>
        public decimal vlTotalVencidas { get; set; }

        /// <summary>
        /// Dias de atraso do cliente
        /// </summary>
        public int nrDiasAtraso { get; set; }

        /// <summary>
        /// Valor cumulativo a partir do dia atual para a data selecionada
        /// </summary>
        public decimal vlAcumulado { get; set; }

    }
}
