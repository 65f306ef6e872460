/*
 * Reads the ROMANEIO_FERRAMENTA value of one user in one company/branch from GER_USUARIO_ROMANEIO.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral.Modulos
{
    public class GerUsuarioRomaneioModulo : BaseModulo
    {
        /// <summary>
        /// Passes null to BaseModulo as the database context.
        /// </summary>
        public GerUsuarioRomaneioModulo() : this(null) { }
        public GerUsuarioRomaneioModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public int? ObterRomaneioFerramenta(int empresa, int revenda, int usuario)
        {
            var xSql = @"Select ROMANEIO_FERRAMENTA 
                          from GER_USUARIO_ROMANEIO
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and USUARIO = :usuario";

            // The bound parameters take their names from the empresa, revenda and usuario
            // arguments.
            return DbContext.ObterScalar<int?>(xSql, new { empresa, revenda, usuario });
        }
    }
}
