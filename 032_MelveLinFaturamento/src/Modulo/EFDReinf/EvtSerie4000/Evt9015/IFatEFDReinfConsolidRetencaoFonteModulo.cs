using System.Collections.Generic;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9015;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt9015;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt9015
{
    /// <summary>
    /// EFD-Reinf R-9015: consolidated withholdings returned by the tax office for the R-4000 series.
    /// </summary>
    public interface IFatEFDReinfConsolidRetencaoFonteModulo
    {
        List<FatEFDConsolidRetencaoFonteResponse> ConsultarEFDReinfConsolidRetencaoFonte(FatConsultaConsolidRetencaoFonteRequest request);
    }
}
