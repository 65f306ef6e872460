using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Application.Oficina.Services;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Services;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Steps of the order closing read without a database: the statements the closing sends, and
    /// the values it binds to them.
    /// </summary>
    public class FechamentoOsRegrasTests
    {
        private const BindingFlags Privado = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// The closing module on a recording context; it is made without its constructor, whose
        /// modules would open the configured database.
        /// </summary>
        private static (ProcessaFechamentoOsModulo, Comandos) Fechamento(char tipoServicoOs, FechaOsParametrosModel parametros)
        {
            var contexto = DispatchProxy.Create<IMelveLinDbContext, Comandos>();
            var modulo = (ProcessaFechamentoOsModulo)RuntimeHelpers.GetUninitializedObject(typeof(ProcessaFechamentoOsModulo));
            typeof(BaseModulo).GetField("_dbContext", Privado).SetValue(modulo, contexto);
            typeof(ProcessaFechamentoOsModulo).GetField("Request", Privado).SetValue(modulo, new ProcessaFechamentoOsRequest
            {
                Empresa = 1, Revenda = 1, NroOs = 10, Contato = 20, Usuario = 3, TipoServicoOs = tipoServicoOs, ClienteNf = 5, ClienteNfSer = 5
            });
            typeof(ProcessaFechamentoOsModulo).GetProperty("Parametros", Privado).SetValue(modulo, parametros);
            return (modulo, (Comandos)(object)contexto);
        }

        private static void Chamar(object modulo, string metodo, params object[] argumentos)
        {
            try
            {
                modulo.GetType().GetMethod(metodo, Privado).Invoke(modulo, argumentos);
            }
            catch (TargetInvocationException e) when (e.InnerException is Parada)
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

            var parametros = comandos.Parametros[^1];
            Assert.Equal(DateTime.Today, parametros.GetType().GetProperty("dataInicio").GetValue(parametros));
        }

        [Fact]
        public void An_installment_of_an_order_with_zero_total_gets_no_withheld_ISS_instead_of_failing()
        {
            var contexto = DispatchProxy.Create<IMelveLinDbContext, Comandos>();
            var servico = new FechamentoOSService(contexto);
            var dados = new ProcessaFormaPagtoModel
            {
                Request = new GravaFormaPagtoModel { Empresa = 1, Revenda = 1, NroOs = 10, ValorTotal = 0, ValorServicos = 0, ValIssRetido = 0 },
                PagamentoOs = new OfiFormaPagamentoOsModel { Origem = 'N', Valor = 0 },
                Percentuais = new GravaFormaPagtoPercentuaisModel()
            };
            var argumentos = new object[] { dados, false, 0m, 0m, 0m, null };

            servico.GetType().GetMethod("ProcessaCondicoesQueNaoSaoExclusivaPecas", Privado).Invoke(servico, argumentos);

            // ref totIssRetido: nothing withheld on this installment.
            Assert.Equal(0m, argumentos[3]);
        }

        /// <summary>Thrown by the context to stop a step at the statement a test reads.</summary>
        public class Parada : Exception
        {
        }

        /// <summary>
        /// Keeps the text and the parameters of each statement and answers nothing; an empty list
        /// for a list, the default of its type otherwise. It stops the step at the call named in
        /// PararEm.
        /// </summary>
        public class Comandos : DispatchProxy
        {
            public List<string> Sql = new List<string>();
            public List<object> Parametros = new List<object>();
            public string PararEm;

            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                if (args.Length > 0 && args[0] is string sql)
                {
                    Sql.Add(sql);
                    Parametros.Add(args.Length > 1 ? args[1] : null);
                }
                if (metodo.Name == PararEm)
                    throw new Parada();
                var retorno = metodo.ReturnType;
                if (retorno == typeof(void))
                    return null;
                if (retorno.IsGenericType && retorno.GetGenericTypeDefinition() == typeof(List<>))
                    return Activator.CreateInstance(retorno);
                return retorno.IsValueType ? Activator.CreateInstance(retorno) : null;
            }
        }
    }
}
