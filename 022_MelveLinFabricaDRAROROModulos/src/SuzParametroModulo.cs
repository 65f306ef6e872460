/*
 * Reads the DN number that SUZ_PARAMETRO stores for a company and dealer pair.
 */
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.DRARORO.Modulos
{
    public class SuzParametroModulo : BaseModulo
    {
        public SuzParametroModulo() : this(null)
        {

        }

        public SuzParametroModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        public string ObterDn(int pEmpresa, int pRevenda, IDbTransaction transaction = null)
        {
            string sql = @"Select NUMERO_DN From SUZ_PARAMETRO Where EMPRESA = :Empresa and REVENDA = :Revenda";

            // Binds the pair by name to :Empresa and :Revenda and can run inside the caller's
            // transaction.
            return base.DbContext.ObterScalar<string>(sql, new { Empresa = pEmpresa, Revenda = pRevenda }, transaction);
        }
    }
}
