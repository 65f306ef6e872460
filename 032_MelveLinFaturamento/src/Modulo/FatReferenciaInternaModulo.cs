/*
 * Reads the CODIGO_CONTABIL of an empresa, revenda and category from fat_referencia_interna.
 */
using MelveLin.Infra.Modulos;

namespace MelveLin.Faturamento.Modulo
{
    public class FatReferenciaInternaModulo : BaseModulo
    {
        public int RetornaCodigoContabil(int empresa, int revenda, int categoriaOS)
        {
            var mSQLCommand = @"SELECT CODIGO_CONTABIL from fat_referencia_interna 
                                                           where EMPRESA = :codEmpresa and REVENDA = :codRevenda and CATEGORIA = :categoriaOS";

            // The anonymous object's property names must match the :codEmpresa, :codRevenda and
            // :categoriaOS placeholders for the values to bind.
            return DbContext.ObterScalar<int>(mSQLCommand, new { codEmpresa = empresa, codRevenda = revenda, categoriaOS = categoriaOS });
        }
    }
}
