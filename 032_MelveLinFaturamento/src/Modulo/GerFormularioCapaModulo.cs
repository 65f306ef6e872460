/*
 * Looks up the series configured in GER_FORMULARIO_CAPA for one form of one company.
 */
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Geral;
using System.Data.Common;

namespace MelveLin.Faturamento.Modulo
{
    public class GerFormularioCapaModulo : BaseModulo
    {
        
        /// <summary>
        /// Chains to the context constructor with null, so BaseModulo decides which context is
        /// used.
        /// </summary>
        public GerFormularioCapaModulo() : this(null)
        {

        }

        public GerFormularioCapaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }
        public GerFormularioCapaModel BuscaSerieNotaInventario(int empresa, int formulario, DbTransaction transaction = null)
        {
            var query = @"SELECT
	                        SERIE Serie
                        FROM
	                        GER_FORMULARIO_CAPA
                        WHERE
	                        EMPRESA = :Empresa
	                        AND FORMULARIO = :Formulario";

            // The optional transaction is passed through so the read can run inside a caller's
            // open transaction; only Serie is selected, so the other model properties stay at
            // their defaults.
            return DbContext.Obter<GerFormularioCapaModel>(query,
                new
                {
                    Empresa = empresa,
                    Formulario = formulario
                }, transaction);
        }
    }
    
}
