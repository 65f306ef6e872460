/*
 * Reads single-character settings from HYU_PARAMETRO for one empresa and revenda, one method per
 * column, each returning a nullable char through DbContext.ExecuteScalar.
 */
using MelveLin.DTO.Interfaces.Fabrica.Hyundai;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Zalvirio.Modulo
{
    public class HyuParametroModulo : BaseModulo, IHyuParametroModulo
    {
        public char? ObterIntegraSapOs(int empresa, int revenda)
        {
            return DbContext.ExecuteScalar<char?>("Select INTEGRA_SAP_OS from HYU_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda", new { empresa, revenda });
        }
        
        public char? ObterWorkshopAutomation(int empresa, int revenda)
        {
            return DbContext.ExecuteScalar<char?>(
                "Select WORKSHOP_AUTOMATION from HYU_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda", new { empresa, revenda });
        }
    }
}
