namespace MelveLin.Pecas.Compartilhado.Modulos
{
    /// <summary>
    /// Codes of the parts CRM (the contacts CompartilhadoPecasCRMModulo opens), by area.
    /// </summary>
    public static class enumPecasCRM
    {
        public static class Geral
        {
            /// <summary>
            /// Origin code (CodigoOrigem) of the contact a simplified transfer between dealerships opens.
            /// </summary>
            public enum CodigoOrigem
            {
                // codes made out: no file shows them; set to the database's values
                Transferencia_Simplificada = 44
            }
        }
    }
}
