namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Explicit values starting at 1. Keep the numbers if they are stored.
    /// </summary>
    public enum CacFormaContatoDetalhamentoContatoTipoEnum
    {
        ApenasClientes = 1,
        Propostas = 2,
        /// <summary>
        /// The name CacFormaContatoModulo reads: the contacts joined to their vehicle proposals.
        /// </summary>
        VENDAS = Propostas
    }
}
