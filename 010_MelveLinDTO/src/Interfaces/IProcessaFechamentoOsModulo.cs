/*
 * Starts service order closing from a request and computes the closing taxes.
 */
using System.Data.Common;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Results.Oficina.OrdemServico;

namespace MelveLin.DTO.Interfaces
{
    public interface IProcessaFechamentoOsModulo
    {
        /// <summary>
        /// The two initializers differ only in singular and plural Processo and take the same
        /// request.
        /// </summary>
        void InicializaProcessaFechamentoOs(ProcessaFechamentoOsRequest processaFechamentoOsRequest, DbTransaction transaction = null);
        void InicializaProcessosFechamentoOs(ProcessaFechamentoOsRequest processaFechamentoOsRequest, DbTransaction transaction = null);
        /// <summary>
        /// Takes no arguments, so its inputs come from the instance rather than from the call.
        /// </summary>
        DadosImpostosFechamentoOSResult CalculaImpostosFechamentoOs();
    }
}
