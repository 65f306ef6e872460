/*
 * Runs the workshop checklist, vehicle search and life cycle modules on a recording context.
 * ContextoComChamadas also keeps the name of every call, so the tests can check whether a rollback
 * happened and not only which SQL ran. The transaction tests pair a forced failure with that call
 * list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.Checklist;
using MelveLin.Oficina.Modulo.CicloVida;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Workshop modules: vehicle checklist, vehicle search, life cycle and checklist
    /// transactions.
    /// </summary>
    public class OfiChecklistFichaCicloVidaTests
    {
        /// <summary>Also lists every call by name, the ones without SQL too.</summary>
        public class ContextoComChamadas : ContextoGravado
        {
            /// <summary>
            /// Every call name, in order, including calls that carry no SQL.
            /// </summary>
            public List<string> Metodos = new List<string>();

            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                // The name is added before the base call, so a call that stops is listed too.
                Metodos.Add(metodo.Name);
                return base.Invoke(metodo, args);
            }
        }

        [Fact]
        public void Checagem_do_veiculo_e_criada_numa_cultura_com_o_mes_primeiro()
        {
            var cultura = CultureInfo.CurrentCulture;
            try
            {
                // en-US puts the month before the day, so the constructor has to build its dates
                // without depending on the current culture's format.
                CultureInfo.CurrentCulture = new CultureInfo("en-US");

                Assert.NotNull(new OfiCheckVeiculoItemModulo(ContextoGravado.Novo().Contexto));
            }
            finally
            {
                // Restored in finally, so the tests that follow on this thread keep their own
                // culture.
                CultureInfo.CurrentCulture = cultura;
            }
        }

        [Fact]
        public void Busca_pela_requisicao_base_liga_o_chassi_em_maiusculas_com_curingas()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiFichaSeguimentoModulo>(contexto.Contexto);

            modulo.ProcurarFichaSeguimentos(new ProcurarFichaSeguimentosBaseRequest { Chassi = "abc12" });

            var parametros = contexto.Parametros[0];
            // The chassis is bound in upper case with wildcards on both sides: "abc12" gives
            // "%ABC12%".
            Assert.Equal("%ABC12%", parametros.GetType().GetProperty("Chassi").GetValue(parametros));
        }

        [Fact]
        public void Lista_de_contatos_do_ciclo_de_vida_liga_o_cliente_do_filtro()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiCicloVidaContatoModulo>(contexto.Contexto);

            modulo.ObterListaOfiCicloVidaContato(new FiltroCicloVidaContatoModel { Empresa = 1, Revenda = 1, Cliente = 15 });

            Assert.Contains(":Cliente", contexto.Sql[0]);
            var parametros = contexto.Parametros[0];
            // The ?. turns a missing property into a failed comparison with null instead of an
            // exception.
            Assert.Equal(15, parametros.GetType().GetProperty("Cliente")?.GetValue(parametros));
        }

        [Fact]
        public void Exclusao_de_ciclo_com_contatos_desfaz_a_transacao_que_abriu()
        {
            var contexto = (ContextoComChamadas)(object)DispatchProxy.Create<IMelveLinDbContext, ContextoComChamadas>();
            // Every integer read returns 3, so the cycle appears to have contacts.
            contexto.Respostas[typeof(int)] = 3;
            var modulo = ContextoGravado.Modulo<OfiCicloVidaModulo>(contexto.Contexto);

            Assert.Throws<BeltaroException>(() => modulo.ExcluiRegistroOfiCicloVida(7));

            // The module rolls back the transaction it opened itself before the error leaves it.
            Assert.Contains(nameof(IMelveLinDbContext.RollbackTransaction), contexto.Metodos);
        }

        [Fact]
        public void Falha_ao_gravar_checklist_nao_desfaz_a_transacao_do_chamador()
        {
            var contexto = (ContextoComChamadas)(object)DispatchProxy.Create<IMelveLinDbContext, ContextoComChamadas>();
            // The first Execute throws the stop, and the module reports it as a BeltaroException.
            contexto.PararEm = nameof(IMelveLinDbContext.Execute);
            // The caller's transaction is a separate recording proxy, kept apart from the context
            // whose calls are checked.
            var transacaoDoChamador = DispatchProxy.Create<IDbTransaction, ContextoGravado>();
            var registro = new OfiChkChecklistResultModel { ListaItem = new List<OfiChkItemResultModel>() };

            Assert.Throws<BeltaroException>(() => new OfiChkChecklistModulo(contexto.Contexto).CriaRegistroChecklist(registro, transacaoDoChamador));

            // The transaction belongs to the caller, so the module does not roll it back on
            // failure.
            Assert.DoesNotContain(nameof(IMelveLinDbContext.RollbackTransaction), contexto.Metodos);
        }
    }
}
