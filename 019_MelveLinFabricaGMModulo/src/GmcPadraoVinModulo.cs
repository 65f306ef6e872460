/*
 * Reports whether GMC_PADRAO_VIN holds any row with a non-null ANO, by counting ANO through the
 * inherited DbContext.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Linq;

namespace MelveLin.Fabrica.GM.Modulo
{
    public class GmcPadraoVinModulo : BaseModulo
    {
        public bool ExisteGmcPadraoVin()
        {
            const string cmd = "select count(ANO) from GMC_PADRAO_VIN";

            return (base.DbContext.ExecuteScalar<int>(cmd, new { }) > 0);
        }
    }
}
