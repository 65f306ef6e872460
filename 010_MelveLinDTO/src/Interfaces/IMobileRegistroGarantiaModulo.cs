/*
 * Gets visit signatures either by a billing movement key or by signature ids, and the directory
 * for that movement.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Results.Mobile;

namespace MelveLin.DTO.Interfaces
{
    public interface IMobileRegistroGarantiaModulo
    {
        MobileRegistroVisitaAssinaturaModel ObterAssinaturas(FatMovimentoCapaBaseModel parametros);
        MobileRegistroVisitaAssinaturaModel ObterAssinaturas(AssinaturaDRAROROIvvModel idAssinaturas);
        string ObterDiretorio(FatMovimentoCapaBaseModel parametros);
    }
}
