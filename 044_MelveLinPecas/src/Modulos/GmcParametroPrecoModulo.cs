/*
 * Reads the DESCONTA_IPI setting of GMC_PARAMETRO_PRECO for one Empresa and Revenda pair, returned
 * as a string through the inherited DbContext.
 */
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class GmcParametroPrecoModulo : BaseModulo
    {
        public string ObterParametroDescontaIpi(int empresa, int revenda)
        {
            string sql = @"SELECT DESCONTA_IPI FROM GMC_PARAMETRO_PRECO 
                                          WHERE EMPRESA = :empresa 
                                          AND REVENDA = :revenda ";
            return DbContext.ObterScalar<string>(sql, new { empresa, revenda, });
        }
    }
}
