/*
 * Reads the UTILIZA_PPS flag of GER_PARAMETRO_PPS for one Empresa/Revenda pair and turns it into a
 * boolean.
 */
namespace MelveLin.Geral.Modulos
{
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using System.Data.Common;

    public class GerParametroPPSModulo : BaseModulo
    {
        public GerParametroPPSModulo() : this(null) { }
        public GerParametroPPSModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public bool UtilizaPPS(int pEmpresa, int pRevenda)
        {
            string sql = "Select UTILIZA_PPS from GER_PARAMETRO_PPS Where EMPRESA = :Empresa and REVENDA = :Revenda";

            // Only the exact value "S" gives true; any other value, including null, gives false.
            var Utiliza = DbContext.ObterScalar<string>(sql, new { Empresa = pEmpresa, Revenda = pRevenda }) == "S";

            return Utiliza;
        }

    }
}
