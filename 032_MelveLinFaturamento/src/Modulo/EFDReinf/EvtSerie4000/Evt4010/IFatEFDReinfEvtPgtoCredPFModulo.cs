using System.Collections.Generic;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4010
{
    /// <summary>
    /// EFD-Reinf R-4010: payments or credits to natural persons (beneficiaries), their recording
    /// and the lists of events for the screen and for sending.
    /// </summary>
    public interface IFatEFDReinfEvtPgtoCredPFModulo
    {
        FatEFDReinfRespostaResponse GravarEFDReinfPgtoCredPessoaFisica(List<FatEvtPgtoCredPFRequest> request);

        List<FatConsultaPgtoCredPFResponse> ConsultarPgtoCredPessoaFisica(FatConsultaPgtoCredPFRequest request);

        List<FatConsultaPgtoCredPFResponse> ConsultarPgtoCredPFEnvio(FatConsultaPgtoCredPFRequest request);
    }
}
