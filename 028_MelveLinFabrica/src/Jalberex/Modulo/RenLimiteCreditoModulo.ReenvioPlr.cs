namespace MelveLin.Fabrica.Renault.Modulo
{
    public partial class RenLimiteCreditoModulo
    {
        /// <summary>
        /// A client changed in the CRM (origem 1) or in the client's own record (origem 2) of a dealer of a brand
        /// other than Ford: its send date is cleared, so the next credit-limit load to the PLR API sends its limit
        /// again (the load sends the clients never sent, DTA_ENVIO null). A client not yet in REN_LIMITE_CREDITO is
        /// sent anyway; no client (0) changes nothing.
        /// </summary>
        public void AtualizaTabelaRenLimiteCreditoPlr(int empresa, int revenda, string marca, int cliente, int origem)
        {
            if (cliente <= 0)
            {
                return;
            }

            DbContext.Execute("UPDATE REN_LIMITE_CREDITO SET DTA_ENVIO = NULL WHERE CLIENTE = :cliente", new { cliente });
        }
    }
}
