/*
 * Runs queued asynchronous work one item at a time through a single-slot semaphore, logging and
 * swallowing any failure so the next item can proceed.
 */
using MelveLin.DTO.Models.SisLog;
using MelveLin.SisLog.Modulo;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Modulos.Financeiro.PagarMe
{
    public class CustomQueuePagarMe
    {
        private readonly SemaphoreSlim _semaforo;

        public CustomQueuePagarMe()
        {
            // An initial count of 1 admits one delegate; other callers wait asynchronously until
            // it finishes.
            _semaforo = new SemaphoreSlim(1);
        }

        public async Task Enfileirar(Func<Task> Metodo)
        {
            await _semaforo.WaitAsync();

            try
            {
                await Metodo();
            }
            catch (Exception E)
            {
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                {
                    Processo = EnumListaProcessos.PagarMe,
                    Operacao = (int)EnumListaOperacoes.AcessoFontesExternas,
                    Descricao = "Erro ao processar mensagem recebida via WebSocket.",
                },
                E);
            }
            finally
            {
                // Released in finally so a throwing delegate cannot leave the queue blocked.
                _semaforo.Release();
            }
        }
    }
}
