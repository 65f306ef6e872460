/*
 * Runs single steps of the service order closing on a recording context, with no database.
 * Fechamento sets the private request and parameters that the steps read, and Chamar invokes one
 * private step and stops quietly when the context raises its stop signal. The assertions read the
 * recorded SQL and the parameter objects bound to it.
 */
using System;
using System.Reflection;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Application.Oficina.Services;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Services;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.Infra.Interfaces;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Steps of the order closing read without a database: the statements the closing sends, and
    /// the values it binds to them.
    /// </summary>
    public class FechamentoOsRegrasTests
    {
        /// <summary>
        /// Instance members only, so a static private step cannot be reached with these flags.
        /// </summary>
        private const BindingFlags Privado = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// The closing module on a recording context that answers an empty list for a list; it is
        /// made without its constructor, whose modules would open the configured database.
        /// </summary>
        private static (ProcessaFechamentoOsModulo, ContextoGravado) Fechamento(char tipoServicoOs, FechaOsParametrosModel parametros)
        {
            var contexto = ContextoGravado.Novo();
            // Every list read returns an empty list, so the steps go through their loops without
            // rows.
            contexto.ListasVazias = true;
            var modulo = ContextoGravado.Modulo<ProcessaFechamentoOsModulo>(contexto.Contexto);
            // The field and property are set by name, so renaming either one in the module makes
            // SetValue fail on a null here.
            typeof(ProcessaFechamentoOsModulo).GetField("Request", Privado).SetValue(modulo, new ProcessaFechamentoOsRequest
            {
                Empresa = 1, Revenda = 1, NroOs = 10, Contato = 20, Usuario = 3, TipoServicoOs = tipoServicoOs, ClienteNf = 5, ClienteNfSer = 5
            });
            typeof(ProcessaFechamentoOsModulo).GetProperty("Parametros", Privado).SetValue(modulo, parametros);
            return (modulo, contexto);
        }

        /// <summary>
        /// Reflection wraps the stop signal in TargetInvocationException. Only that one is
        /// swallowed, which leaves what was recorded up to the stop open to checks, while any other
        /// exception still fails the test.
        /// </summary>
        private static void Chamar(object modulo, string metodo, params object[] argumentos)
        {
            try
            {
                modulo.GetType().GetMethod(metodo, Privado).Invoke(modulo, argumentos);
            }
            catch (TargetInvocationException e) when (e.InnerException is ContextoGravado.Parada)
            {
            }
        }

        [Fact]
        public void Closing_a_service_type_with_no_status_column_sends_no_update_of_the_order()
        {
            var (modulo, comandos) = Fechamento('H', new FechaOsParametrosModel
            {
                Revenda = new FechaOsParametrosRevendaModel(),
                Impostos = new FechaOsDadosImpostosModel { FatTipoTransacao = new FechaOsDadosFatTipoTransacaoModel { TipoTransacao = "S01" } }
            });

            Chamar(modulo, "AtualizaSituacaoTipoServicoNaOS");

            // Service type 'H' has no status column, so the step records no SQL at all.
            Assert.Empty(comandos.Sql);
        }

        [Fact]
        public void The_daily_PCC_window_starts_today_not_on_the_first_of_the_month()
        {
            var (modulo, comandos) = Fechamento('E', new FechaOsParametrosModel
            {
                Revenda = new FechaOsParametrosRevendaModel { PctCsll = 1, TributaPccValorVenda = "D" },
                OrdemServico = new FechaOsOfiOrdemServicoModel { ServicoFeitoForaRevenda = 'S' },
                Cliente = new FechaOsDadosClienteNfModel { Fisjur = 'J' },
                PessoaJuridicaNf = new FechaOsDadosPessoaJuridicaModel()
            });
            // The query of the period's invoices is the first list read; the step stops there.
            comandos.PararEm = nameof(IMelveLinDbContext.ObterLista);

            Chamar(modulo, "CalculoDoPCC");

            // The last bound parameters belong to the invoice query that the stop cut short.
            var parametros = comandos.Parametros[^1];
            // With the daily PCC mode "D", the window starts today and not on the first of the
            // month.
            Assert.Equal(DateTime.Today, parametros.GetType().GetProperty("dataInicio").GetValue(parametros));
        }

        [Fact]
        public void An_installment_of_an_order_with_zero_total_gets_no_withheld_ISS_instead_of_failing()
        {
            var contexto = ContextoGravado.Novo();
            contexto.ListasVazias = true;
            var servico = new FechamentoOSService(contexto.Contexto);
            var dados = new ProcessaFormaPagtoModel
            {
                Request = new GravaFormaPagtoModel { Empresa = 1, Revenda = 1, NroOs = 10, ValorTotal = 0, ValorServicos = 0, ValIssRetido = 0 },
                PagamentoOs = new OfiFormaPagamentoOsModel { Origem = 'N', Valor = 0 },
                Percentuais = new GravaFormaPagtoPercentuaisModel()
            };
            // The by-ref parameters are written back into this array after the call, which is why
            // it is kept and read at index 3.
            var argumentos = new object[] { dados, false, 0m, 0m, 0m, null };

            servico.GetType().GetMethod("ProcessaCondicoesQueNaoSaoExclusivaPecas", Privado).Invoke(servico, argumentos);

            // ref totIssRetido: nothing withheld on this installment.
            Assert.Equal(0m, argumentos[3]);
        }
    }
}
