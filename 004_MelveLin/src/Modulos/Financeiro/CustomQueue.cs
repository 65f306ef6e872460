/*
 * Runs asynchronous delegates one at a time through a single-slot semaphore, so concurrent callers
 * of Enfileirar wait their turn. A delegate that throws is logged and not rethrown, and the slot
 * is always released.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Models;
using MelveLin.SisLog.Modulo;

namespace MelveLin.Modulos.Financeiro
{
    public class CustomQueue
    {
        private readonly SemaphoreSlim _semaforo;

        public CustomQueue()
        {
            _semaforo = new SemaphoreSlim(1);
        }

        public async Task Enfileirar(Func<Task> Metodo)
        {
            await _semaforo.WaitAsync();

            try
            {
                await Metodo();
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the caller's await completes normally even
                // when the delegate failed.
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel()
                {
                    Processo = EnumListaProcessos.NotificationPopUpHub,
                    Operacao = (int)EnumListaOperacoes.EnvioMensagemHub,
                    Descricao = "Erro ao processar mensagem recebida via WebSocket."
                }, ex);
            }
            finally
            {
                _semaforo.Release();
            }
        }
    }
}
