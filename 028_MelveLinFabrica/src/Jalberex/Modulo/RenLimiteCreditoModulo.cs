namespace MelveLin.Fabrica.Renault.Modulo
{
    using MelveLin.DTO.Models.Fabrica.Renault;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using System;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// REN_LIMITE_CREDITO: the date each client's credit limit was last sent to the PLR API (the credit-limit
    /// load sends a limit again only when it changed after that date).
    /// </summary>
    public partial class RenLimiteCreditoModulo : BaseModulo
    {
        public RenLimiteCreditoModulo() : this(null)
        {
        }

        public RenLimiteCreditoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Records now as the send date of every client of the batch: the client's row is updated, or inserted
        /// when the client was never sent.
        /// </summary>
        public void AtualizaLimiteCreditoListaCliente(IEnumerable<PlrApiCargaLimiteCreditoEnvio> lista, IDbTransaction transaction = null)
        {
            var dtaEnvio = DateTime.Now;

            foreach (var item in lista)
            {
                var parametros = new { item.Cliente, DtaEnvio = dtaEnvio };

                if (DbContext.Execute("UPDATE REN_LIMITE_CREDITO SET DTA_ENVIO = :DtaEnvio WHERE CLIENTE = :Cliente", parametros, transaction) == 0)
                {
                    DbContext.Execute("INSERT INTO REN_LIMITE_CREDITO (CLIENTE, DTA_ENVIO) VALUES (:Cliente, :DtaEnvio)", parametros, transaction);
                }
            }
        }
    }
}
