/*
 * Declares EFD-Reinf log operations: reading the log status, writing an entry from a string,
 * clearing the log and exporting it. Reading and writing return a log model, while clearing and
 * exporting return a response.
 */
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Responses.EFDReinf;

namespace MelveLin.DTO.Interfaces.Faturamento.EFDReinf
{
    public interface IFatEFDReinfLogBaseModulo
    {
        FatEFDReinfLogModel ObterStatusLog();

        FatEFDReinfLogModel GravarLog(string param);

        FatEFDReinfRespostaResponse LimparLog();

        FatEFDReinfRespostaResponse ExportarLog();
    }
}
