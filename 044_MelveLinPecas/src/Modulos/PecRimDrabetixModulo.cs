using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Reports whether a store uses the Drabetix RIM transfer integration.
    /// </summary>
    public class PecRimDrabetixModulo : BaseModulo
    {
        /// <summary>
        /// This returns true only for a NISS brand store whose UTILIZA_RIM_DRABETIX is 'S'. Any
        /// exception makes it return false.
        /// </summary>
        public bool UsaIntegracaoRim(int empresa, int revenda)
        {
            try
            {
                var marca = GerRevendaModulo.BuscaGerRevenda(empresa, revenda, "MARCA");
                if (marca == "NISS")
                {
                    string sql = @"SELECT UTILIZA_RIM_DRABETIX FROM NIS_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda";
                    var utilizaRim = DbContext.ObterScalar<char?>(sql, new { empresa, revenda });

                    if (utilizaRim == 'S')
                    {
                        sql = @"SELECT 1 FROM NIS_RIM_TRANSFERENCIA WHERE CONTATO_APOLLO = 0";
                        // The result is ignored, so this query only matters if it throws, in which
                        // case the method returns false.
                        DbContext.ObterScalar<int?>(sql);
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
