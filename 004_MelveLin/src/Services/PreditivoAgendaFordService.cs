/*
 * Hooks the Ford agenda step into PreditivoBaseService. The base class decides when a run is due
 * and records the result; this class only resolves IPreditivoAgendaFordModulo and awaits
 * IniciaAgendaFord.
 */
using MelveLin.DTO.Interfaces.SuportePreditivo;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class PreditivoAgendaFordService : PreditivoBaseService
    {
        public PreditivoAgendaFordService(ILogger<PreditivoAgendaFordService> logger, IServiceScopeFactory scope) :base (logger, scope)
        {
        }

        /// <summary>
        /// This string is the key the base class passes to GetDtaUltimaExecucao and GravaLog.
        /// </summary>
        protected override string NomeServico => "PreditivoAgendaFordService";

        protected override async Task IntegraAzureFunctionsAsync()
        {
            // This scope is separate from the one the base class opens, and it is disposed once
            // IniciaAgendaFord completes.
            using var scope = _scopeFactory.CreateScope();
            var iniciaProcessamentoServicoAzure = scope.ServiceProvider.GetRequiredService<IPreditivoAgendaFordModulo>();
            await iniciaProcessamentoServicoAzure.IniciaAgendaFord();
        }
    }
}
