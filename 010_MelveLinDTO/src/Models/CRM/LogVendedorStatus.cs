namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Status do vendedor após chamar procedure PRI_LogVendedor
    /// </summary>
    public enum LogVendedorStatus
    {
        /// <summary>
        /// Implicit ordinals. Keep the order that PRI_LogVendedor results map to.
        /// </summary>
        Padrao,
        RegiaoSemVendedor,
        VendedorRegiao,
        RegiaoNaoInformadaCliente
    }
}
