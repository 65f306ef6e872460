/*
 * Runs ProcessaArquivoCores for file 1 on menu -44804 while a schedule of the same menu, for file
 * 9, sits in situation 'U' from 20 minutes ago, and checks that the run's own data is left alone.
 * The service's private modules are pulled out by reflection and given the recorded context, whose
 * Respostas answer the schedule list and the Cores file lookup by type. Record.Exception swallows
 * whatever the run throws, because only the state of dados is checked.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Geral;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Geral.Modulos;
using Xunit;

namespace MelveLin.Tests.Scania
{
    /// <summary>The scheduled run of a Cores file (ScaArquivosCoresService.ProcessaArquivoCores).</summary>
    public class ScaArquivosCoresServiceTests
    {
        [Fact]
        public void Releasing_another_files_stuck_schedule_leaves_the_current_run_on_its_own_file()
        {
            // Same menu as the current run but counter 2, so a mix-up would show as Contador 2
            // afterwards.
            var travada = new GerAgendamentoModel { Menu = -44804, Contador = 2, Situacao = 'U', UltimaGeracao = DateTime.Now.AddMinutes(-20) };
            // File 9 here matches the canned ScaArquivosCoresModel below, which is named OUTRO,
            // not ENTRADA.
            travada.SetConfiguracaoJson(new ScaFiltroAgendaCoresModel { Arquivo = 9 });
            var ctx = ContextoGravado.Novo();
            ctx.Respostas[typeof(List<GerAgendamentoModel>)] = new List<GerAgendamentoModel> { travada };
            ctx.Respostas[typeof(ScaArquivosCoresModel)] = new ScaArquivosCoresModel { Arquivo = 9, NomeArquivo = "OUTRO" };
            var servico = new ScaArquivosCoresService();
            var campos = BindingFlags.NonPublic | BindingFlags.Instance;
            // The field names must match the service's private fields; if one is renamed, GetField
            // returns null and the cast line throws before the run.
            ContextoGravado.NoContexto((GerAgendamentoBaseModulo)typeof(ScaArquivosCoresService).GetField("moduloAgendamento", campos).GetValue(servico), ctx.Contexto);
            ContextoGravado.NoContexto((ScaArquivosCoresModulo)typeof(ScaArquivosCoresService).GetField("moduloArquivoCoresBD", campos).GetValue(servico), ctx.Contexto);
            var atual = new ScaArquivosCoresModel { Arquivo = 1, NomeArquivo = "ENTRADA" };
            var dados = new ScaDadosArquivoCoresModel { Empresa = 1, Revenda = 1, Menu = -44804, Contador = 1, DadosArquivo = atual };

            // The release log goes to the system log, which has no database here.
            Record.Exception(() => servico.ProcessaArquivoCores(dados, new ScaParametroModel()));

            // Still counter 1 and the very same ENTRADA instance, not the stuck schedule's counter
            // 2 or file 9.
            Assert.Equal(1, dados.Contador);
            Assert.Same(atual, dados.DadosArquivo);
        }
    }
}
