/*
 * Asynchronous contract whose members each return a Task and take either a SignalRModel or a user
 * name string, so callers can await each channel's setup.
 */
using System.Threading.Tasks;

namespace MelveLin.Infra.Interfaces
{
    public interface IBrokerHubSignalR
    {
        Task ConectarCorreio(SignalRModel signalR);
        Task ConectarSolicitacaoAprovacao(string usuario);
        Task ConectarAtualizaCondicaoPagamentoAtendimentoBalcao(string usuario);
        Task ConectarAtualizaStatusMeiosDePagamentos(string usuario);
        Task ConectarAtualizaAdiantamentosConnect(string usuario);
        Task ConectarNotificaMais(SignalRModel signalR);
        Task ConectarAprovacoes(SignalRModel signalR);
    }
}
