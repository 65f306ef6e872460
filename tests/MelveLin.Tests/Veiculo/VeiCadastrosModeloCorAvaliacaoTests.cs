/*
 * Tests the vehicle register modules against a recorded database context instead of a live server.
 * Each test builds a context through `ContextoGravado` or `ContextoComChamadas`, seeds canned
 * answers keyed by result type, and then calls one module method. It then inspects what the
 * context captured: the SQL text, the parameter objects or the named calls. `ContextoComChamadas`
 * adds a log of every interface call, which the transaction tests use to prove that commit,
 * rollback or close were or were not reached. `TransacaoDoChamador` stands for a transaction owned
 * by the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using MelveLin.DTO.Models.VeiCoresInternas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Infra.Interfaces;
using MelveLin.VeiCoresInternas.Modulos;
using MelveLin.Veiculo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculos.Modulos;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Vehicle registers: colours, families, model prices and price policies,
    /// evaluation components and options, option duplication, market value check and the
    /// Scania model delete.
    /// </summary>
    public class VeiCadastrosModeloCorAvaliacaoTests
    {
        /// <summary>Records every call by name with all its arguments.</summary>
        public class ContextoComChamadas : ContextoGravado
        {
            /// <summary>
            /// Calls are kept in arrival order with their original argument arrays, so a test can
            /// read a specific argument such as the transaction passed to `Execute`.
            /// </summary>
            public List<(string Metodo, object[] Args)> Chamadas = new List<(string, object[])>();

            /// <summary>
            /// Each intercepted interface call is logged before the base class handles it. A call
            /// that the base class makes fail is therefore still recorded.
            /// </summary>
            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                Chamadas.Add((metodo.Name, args));
                return base.Invoke(metodo, args);
            }

            /// <summary>
            /// `DispatchProxy.Create` returns the generated proxy typed as the interface, but the
            /// generated type derives from `ContextoComChamadas`. The cast through `object` reaches
            /// the `Chamadas` list and the base settings.
            /// </summary>
            public static ContextoComChamadas Criar() => (ContextoComChamadas)(object)DispatchProxy.Create<IMelveLinDbContext, ContextoComChamadas>();
        }

        /// <summary>A caller's transaction, which the module must neither commit nor close.</summary>
        public class TransacaoDoChamador : IDbTransaction
        {
            /// <summary>
            /// Every member is inert, so the only thing a test can observe is whether the module
            /// hands this instance on or touches the context's own transaction calls.
            /// </summary>
            public IDbConnection Connection => null;
            public IsolationLevel IsolationLevel => IsolationLevel.ReadCommitted;
            public void Commit() { }
            public void Rollback() { }
            public void Dispose() { }
        }

        /// <summary>
        /// Reads a named property from a parameter object by reflection. A missing property yields
        /// null, so the assertion fails with a value mismatch rather than a
        /// `NullReferenceException`.
        /// </summary>
        private static object Valor(object parametros, string nome) => parametros.GetType().GetProperty(nome)?.GetValue(parametros);

        [Fact]
        public void Colour_prefix_search_upper_cases_the_typed_text()
        {
            var contexto = ContextoGravado.Novo();
            contexto.ListasVazias = true;
            var modulo = ContextoGravado.Modulo<CoresModulo>(contexto.Contexto);

            // The typed text "az" is expected to become the prefix pattern "AZ%". It is checked in
            // the second recorded parameter set.
            modulo.GetCorPorDescricaoOuPrimeiroRegistro(1, "az");

            Assert.Equal("AZ%", Valor(contexto.Parametros[1], "corInicio"));
        }

        [Fact]
        public void Maximum_family_is_capped_by_the_given_limit()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<VeiFamiliaModulo>(contexto.Contexto);

            // With a limit of 500, the query must compare strictly below it, and the limit must
            // travel as a bound parameter rather than inline text.
            modulo.RetornaMaximoFamilia(1, 500);

            Assert.Contains("FAMILIA < :limiteMaximo", contexto.Sql[0]);
            Assert.Equal(500, Valor(contexto.Parametros[0], "limiteMaximo"));
        }

        [Fact]
        public void Model_price_save_leaves_the_callers_transaction_open()
        {
            var contexto = ContextoComChamadas.Criar();
            contexto.ListasVazias = true;
            var modulo = ContextoGravado.Modulo<VeiModeloPrecoModulo>(contexto.Contexto);

            // Passing a caller's transaction means the module must not call `CommitTransaction` or
            // `CloseConnection` on the context. Ending that transaction belongs to the caller.
            modulo.SalvarModeloPrecoRevenda(new SalvarModeloPrecoRevendaRequestModel { Empresa = 1, Revenda = 1, Modelo = "M1" }, new TransacaoDoChamador());

            Assert.DoesNotContain(contexto.Chamadas, c => c.Metodo == "CommitTransaction" || c.Metodo == "CloseConnection");
        }

        [Fact]
        public void Model_price_save_that_fails_rolls_back_and_does_not_commit()
        {
            var contexto = ContextoComChamadas.Criar();
            contexto.ListasVazias = true;
            // Setting `PararEm` to "Execute" is expected to make the save throw once it reaches
            // `Execute`. This is how the test forces a failure partway through the write.
            contexto.PararEm = "Execute";
            var modulo = ContextoGravado.Modulo<VeiModeloPrecoModulo>(contexto.Contexto);

            Assert.ThrowsAny<Exception>(() => modulo.SalvarModeloPrecoRevenda(new SalvarModeloPrecoRevendaRequestModel { Empresa = 1, Revenda = 1, Modelo = "M1" }));

            // After the failure the log must show a rollback and no commit. Without the rollback,
            // the partial write would be left pending on the context.
            Assert.Contains(contexto.Chamadas, c => c.Metodo == "RollbackTransaction");
            Assert.DoesNotContain(contexto.Chamadas, c => c.Metodo == "CommitTransaction");
        }

        [Fact]
        public void Direct_sale_model_price_save_leaves_the_callers_transaction_open()
        {
            var contexto = ContextoComChamadas.Criar();
            contexto.ListasVazias = true;
            var modulo = ContextoGravado.Modulo<VeiModeloPrecoVDModulo>(contexto.Contexto);

            modulo.SalvarModeloPrecoRevendaVD(new SalvarModeloPrecoRevendaVDRequestModel { Empresa = 1, Revenda = 1, Modelo = "M1", TipoVendaVD = "1" }, new TransacaoDoChamador());

            Assert.DoesNotContain(contexto.Chamadas, c => c.Metodo == "CommitTransaction" || c.Metodo == "CloseConnection");
        }

        [Fact]
        public void Policy_copy_to_a_model_that_already_has_the_policy_rewrites_nothing()
        {
            var contexto = ContextoGravado.Novo();
            // Model "M1" is seeded as already holding policies 1 and 2, so every policy the copy
            // could bring is already present.
            contexto.Respostas[typeof(List<ObterListaPoliticaPrecoResponseModel>)] = new List<ObterListaPoliticaPrecoResponseModel>
            {
                new ObterListaPoliticaPrecoResponseModel { Empresa = 1, Revenda = 1, Modelo = "M1", PoliticaPreco = 1 },
                new ObterListaPoliticaPrecoResponseModel { Empresa = 1, Revenda = 1, Modelo = "M1", PoliticaPreco = 2 },
            };
            var modulo = ContextoGravado.Modulo<VeiModeloPoliticaPrecoModulo>(contexto.Contexto);

            modulo.DuplicarPoliticaPrecoMO(new DuplicarPoliticaPrecoMORequestModel { Empresa = 1, Modelo = "M1", ModeloSelecionado = "M2" });

            // Any UPDATE on the policy table would mean existing rows were rewritten even though
            // nothing changed.
            Assert.DoesNotContain(contexto.Sql, s => s.Contains("UPDATE VEI_MODELO_POLITICA_PRECO"));
        }

        [Fact]
        public void Policy_list_with_a_space_after_the_comma_keeps_the_stored_policy()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(List<ObterListaPoliticaPrecoByRevendaResponseModel>)] = new List<ObterListaPoliticaPrecoByRevendaResponseModel>
            {
                new ObterListaPoliticaPrecoByRevendaResponseModel { Empresa = 1, Revenda = 1, Modelo = "M1", PoliticaPreco = 2 },
            };
            var modulo = ContextoGravado.Modulo<VeiModeloPoliticaPrecoModulo>(contexto.Contexto);

            // "1, 2" is expected to be read as policies 1 and 2, despite the space before 2.
            // Policy 2 is already stored, so it must not be deleted. Only policy 1 is new, giving
            // exactly one INSERT.
            modulo.SalvarPoliticasPrecos(new SalvarPoliticasPrecosRequestModel { Empresa = 1, Revenda = 1, Modelo = "M1", PoliticasPrecos = "1, 2" });

            Assert.DoesNotContain(contexto.Sql, s => s.Contains("DELETE FROM VEI_MODELO_POLITICA_PRECO"));
            Assert.Single(contexto.Sql, s => s.Contains("INSERT"));
        }

        [Fact]
        public void Newly_linked_evaluation_component_is_saved_under_the_given_evaluation()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<VeiAvaliacaoCompModulo>(contexto.Contexto);
            // The item has no evaluation of its own (`Avaliacao` is null), so the saved row can
            // only get its evaluation from the method argument.
            var itens = new List<VeiAvaliacaoCompAtivoModel>
            {
                new VeiAvaliacaoCompAtivoModel { Empresa = 1, Avaliacao = null, ComponeteAval = "C1", Situacao = 'B', Ativo = 'S' }
            };

            // The arguments 1 and 9 are passed after the list. The assertion expects the inserted
            // component to carry 9 as its evaluation.
            modulo.AlteraVeiAvaliacaoCompAtivoOpc(itens, 1, 9);

            var inserido = Assert.Single(contexto.Parametros.OfType<VeiAvaliacaoCompModel>());
            Assert.Equal(9, inserido.Avaliacao);
        }

        [Fact]
        public void Evaluation_options_take_the_code_from_the_composite_entry()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<VeiAvaliacaoOpcionalModulo>(contexto.Contexto);

            // The selected entry is one '?'-separated record ended by ';'. The test expects the
            // option code to be its last field, 7, and not the leading text.
            modulo.AlteraVeiAvaliacaoOpcional(new SelRegistroOpcionaisModeloRequest { Empresa = 1, Modelo = "M1", Avaliacao = 5, Selecionados = "A1?Teto solar?7;" });

            var inserido = Assert.Single(contexto.Parametros.OfType<VeiAvaliacaoOpcionalModel>());
            Assert.Equal(7, inserido.Opcional);
        }

        [Fact]
        public void Duplicated_option_keeps_the_used_new_and_brand_flags()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(VeiOpcionalModeloCompletoModel)] = new VeiOpcionalModeloCompletoModel
            {
                Empresa = 1, Modelo = "M1", Opcional = 3, OpcionalPub = "P3", OpcionalUsado = 1, OpcionalNovo = 2, OpcionalFvaVw = 4
            };
            // The canned `List<string>` answer supplies "M2" as the target model that the option
            // is copied to.
            contexto.Respostas[typeof(List<string>)] = new List<string> { "M2" };
            contexto.PararEm = "Execute";
            var modulo = ContextoGravado.Modulo<VeiOpcionalModeloModulo>(contexto.Contexto);

            // The call is expected to end with `ContextoGravado.Parada` at `Execute`. The copy's
            // parameter object must still have been recorded by then.
            Assert.Throws<ContextoGravado.Parada>(() => modulo.DuplicaOpcionalModelo(new DuplicaOpcionalModeloRequest { Empresa = 1, Modelo = "M1", Opcional = 3, Selecionados = "M2" }));

            var copia = Assert.Single(contexto.Parametros.OfType<VeiOpcionalModeloCompletoModel>());
            // The copy must keep the source's flags 1, 2 and 4, not reset them.
            Assert.Equal((1, 2, 4), (copia.OpcionalUsado, copia.OpcionalNovo, copia.OpcionalFvaVw));
        }

        [Fact]
        public void Market_value_check_does_not_order_the_count_by_plain_columns()
        {
            var contexto = ContextoGravado.Novo();
            // A canned count of 1 is expected to make the existence check return true.
            contexto.Respostas[typeof(int?)] = (int?)1;
            var modulo = ContextoGravado.Modulo<VeiValorMercadoModulo>(contexto.Contexto);

            Assert.True(modulo.ExisteValorMercado(new BuscaValorMercadoMarcaModeloRequest { Empresa = 1, Marca = "01" }));

            // The first statement must not order by `V.MARCA`, since it is a count query.
            Assert.DoesNotContain("order by V.MARCA", contexto.Sql[0]);
        }

        [Fact]
        public void Market_value_update_keeps_a_key_without_year_or_door_count()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<VeiValorMercadoModulo>(contexto.Contexto);

            // Neither key has a year or a door count. The update model must keep those original
            // values null instead of turning them into another value.
            modulo.AlteraRegistroVeiValorMercado(new VeiValorMercadoModel { Empresa = 1, Marca = "01", Modelo = "M1" }, new VeiValorMercadoBaseModel { Empresa = 1, Marca = "01", Modelo = "M1" });

            var alteracao = Assert.Single(contexto.Parametros.OfType<VeiValorMercadoUpdateModel>());
            Assert.Null(alteracao.OriginalAno);
            Assert.Null(alteracao.OriginalPortas);
        }

        [Fact]
        public void Internal_colour_snapshot_is_read_for_the_edited_company()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<VeiCorInternaModulo>(contexto.Contexto);

            // The record belongs to company 2, so the first statement must filter on `EMPRESA`
            // with 2 as its bound value.
            modulo.AlteraRegistroVeiCorInterna(new VeiCorInternaModel { Empresa = 2, Cor = "A" }, new VeiCorInternaBaseModel { Empresa = 2, Cor = "A" });

            Assert.Contains("EMPRESA = :Empresa", contexto.Sql[0]);
            Assert.Equal(2, Valor(contexto.Parametros[0], "Empresa"));
        }

        [Fact]
        public void Scania_model_delete_runs_in_the_callers_transaction()
        {
            var contexto = ContextoComChamadas.Criar();
            var modulo = ContextoGravado.Modulo<VeiModeloModulo>(contexto.Contexto);
            var transacao = new TransacaoDoChamador();

            modulo.ExcluiRegistroVeiModeloScania(new VeiModeloScaniaBaseModel { Empresa = 1, Modelo = "M1" }, transacao);

            // Exactly one `Execute` call must be logged. Its third argument must be the very
            // transaction object the caller passed in, which `Assert.Same` checks by reference.
            var delete = Assert.Single(contexto.Chamadas, c => c.Metodo == "Execute");
            Assert.Same(transacao, delete.Args[2]);
        }
    }
}
