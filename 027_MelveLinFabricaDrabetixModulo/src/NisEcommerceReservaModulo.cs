using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Drabetix.Modulo
{
    /// <summary>
    /// Reservations made in the online store (NIS_ECOMMERCE_RESERVA): the store's order for a
    /// contact.
    /// </summary>
    public class NisEcommerceReservaModulo : BaseModulo
    {
        /// <summary>
        /// Takes a shared context so the query runs on the caller's connection; null lets the base
        /// class obtain its own.
        /// </summary>
        public NisEcommerceReservaModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Order id of the contact's store reservation in the dealership (the highest when there
        /// are several); null when it has none.
        /// </summary>
        public string ObterOrderStatus(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string sql = @"SELECT MAX(ORDER_ID)
                             FROM NIS_ECOMMERCE_RESERVA
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND CONTATO = :Contato";

            return DbContext.ExecuteScalar<string>(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato }, transaction);
        }
    }
}
