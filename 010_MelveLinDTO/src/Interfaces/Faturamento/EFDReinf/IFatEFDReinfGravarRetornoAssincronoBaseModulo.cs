/*
 * Declares one operation that records an asynchronous return from a retention-at-source request,
 * the type from the Evt9005 namespace, and returns a response.
 */
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.DTO.Responses.EFDReinf;

namespace MelveLin.DTO.Interfaces.Faturamento.EFDReinf
{
    public interface IFatEFDReinfGravarRetornoAssincronoBaseModulo
    {
        FatEFDReinfRespostaResponse GravarRetornoAssincrono(FatEvtRetencoesFonteRequest request);
    }
}
