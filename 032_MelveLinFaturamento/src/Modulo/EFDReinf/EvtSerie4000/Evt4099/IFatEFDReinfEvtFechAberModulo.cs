using System.Collections.Generic;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4099;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4099;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4099
{
    /// <summary>
    /// EFD-Reinf R-4099: closing and reopening of the R-4000 series events of a period.
    /// </summary>
    public interface IFatEFDReinfEvtFechAberModulo
    {
        List<FatEFDEvtFechAberResponse> ConsultarEFDReinfFechAber4000(FatConsultaFechAberRequest request);

        FatEFDReinfRespostaResponse GravarEFDReinfFechAber4000(FatEvtFechAberRequest request);
    }
}
