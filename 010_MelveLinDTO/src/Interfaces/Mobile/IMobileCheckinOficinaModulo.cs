namespace MelveLin.DTO.Interfaces.Mobile
{
    /// <summary>
    /// Builds the PDFs for workshop check-in and express service.
    /// </summary>
    public interface IMobileCheckinOficinaModulo
    {
        /// <summary>
        /// Returns the generated PDF as a string. bChamadoMelveLin marks where the call comes from.
        /// </summary>
        string GeraPdfAtendimentoExpresso(
            int pEmpresa, 
            int pRevenda, 
            int pNroOs,
            bool bChamadoMelveLin);

        /// <summary>
        /// The check-in is identified by a long number, not by the order number.
        /// </summary>
        string GeraPdfCheckin(
            int pEmpresa,
            int pRevenda,
            long pNroCheckin);
    }
}
