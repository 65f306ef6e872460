namespace MelveLin.DTO.Results.Mobile
{
    /// <summary>
    /// Paths of the signature image files.
    /// </summary>
    public class MobileRegistroVisitaAssinaturaModel
    {
        /// <summary>
        /// Caminho da assinatura do cliente na máquina do cliente
        /// </summary>
        public string ArquivoAssinaturaCliente { get; set; }

        /// <summary>
        /// Caminho da assinatura do dealer na máquina do cliente
        /// </summary>
        public string ArquivoAssinaturaRevenda { get; set; }
    }
}
