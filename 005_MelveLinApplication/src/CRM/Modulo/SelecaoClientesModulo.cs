/*
 * Builds ad-hoc CRM client selections and turns them into follow-up contacts.
 * ConsultaSelecaoClientes validates the request first. A chain of Filtro* methods then appends SQL
 * predicates to separate lists: general, pessoa física, pessoa jurídica and contact person.
 * MontaSqlCompleto assembles them and uses the request itself as the parameter source.
 * ExibeSelecao numbers a new selection, stores its header and one CAC_CLIENTE_SEL row per client,
 * and PovoaCliente loads addresses, contacts, vehicles and sellers grouped per client.
 * EncaminhaClientes takes that grouped data back and validates the routing choices;
 * DistribuiContatos then writes CAC_CONTATO rows, rotating through the chosen sellers and pushing
 * dates forward when a seller's daily quota is full. Several filters rewrite request fields
 * (appending % or reformatting lists), so one request should not drive two queries.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using MelveLin.CRM.Modulo;
using MelveLin.DTO;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Fabrica.Zentemex.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Enum;
using MelveLin.Infra.Modulos;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Model;

namespace MelveLin.Application.CRM.Modulo
{
    public partial class SelecaoClientesModulo : BaseModulo
    {
        /// <summary>
        /// Evaluated on every read from the live connection. The date and birthday filters below
        /// switch on this value between TO_CHAR text comparisons (Oracle) and MONTH/DAY/YEAR
        /// numeric functions (SQL Server).
        /// </summary>
        private TipoBanco BancoDeDados => DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer;

        /// <summary>
        /// Computes which parts of the selection screen are visible or enabled for this empresa,
        /// revenda and user. Every flag is only ever set to true here, so anything not switched on
        /// keeps the result object's default. Each call makes several lookups: brand data, product
        /// licences, a CAC parameter, user settings and menu and function permissions.
        /// </summary>
        public InicializaModalSelecaoClienteResult InicializaSelecaoClientes(InicializaModalSelecaoClienteRequest request)
        {
            InicializaModalSelecaoClienteResult retorno = new InicializaModalSelecaoClienteResult();
            // The revenda's brand data drives both the service-selection list chosen just below
            // and the brand-specific panels near the end.
            var revSession = new GerRevendaModulo().ObterDadosMarca(request.Empresa, request.Revenda);

            // Marca types Q and T get the four-option list that adds Valor 3 'Horas', and the
            // mileage group box is relabelled for vehicle hours. Every other marca type gets the
            // three-option MetodoSelecaoClientes list.
            if(revSession.TipoMarca == "Q" || revSession.TipoMarca == "T")
            {
                retorno.RgpSelecionarServicoPor = RetornaListasFixasSelecaoClientes(RetornaListasFixas.MenorKmPara);
                retorno.GbxQuilometragem = "Horas do Veículo";
            }
            else
            {
                retorno.RgpSelecionarServicoPor = RetornaListasFixasSelecaoClientes(RetornaListasFixas.MetodoSelecaoClientes);
            }

            // Each product code is checked on its own against the empresa's licence, so the tabs
            // and buttons below can be enabled in any combination.
            if (ChaveMelveLinModulo.ProdutoLiberado(request.Empresa, "CCC"))
            {
                retorno.TabCotasVisivel = true;
            }

            if (ChaveMelveLinModulo.ProdutoLiberado(request.Empresa, "LOC"))
            {
                retorno.TabLocacoesVisivel = true;
            }

            // CRP enables both buttons. BtnAutomaticaHabilitado can also be enabled further down
            // by function permission 221, so either check alone is enough for it.
            if (ChaveMelveLinModulo.ProdutoLiberado(request.Empresa, "CRP"))
            {
                retorno.BtnGravaSelecaoHabilitado = true;
                retorno.BtnAutomaticaHabilitado = true;
            }

            // HabilitarAgendaTipoFrota on the user alone decides whether the sistemática group is
            // shown; empresa and revenda play no part in it.
            if (new UsuariosModulo().HabilitarAgendaTipoFrota(request.Usuario))
            {
                retorno.GrpSistematicaVisivel = true;
            }

            // Only the exact value S in ENVIAR_MENSAGEM_SMS shows the automatic SMS tab. Any other
            // value, including an empty one, leaves the tab hidden.
            if (new CacParametroModulo().ObterColunaEspecificoCacParametro(request.Empresa, request.Revenda, "ENVIAR_MENSAGEM_SMS") == "S")
            {
                retorno.TabSMSAutomaticoVisivel = true;
            }

            // Menu permissions 55910 and 60210 gate the two context-menu actions for this user in
            // this empresa and revenda.
            if (new FuncoesGerais().PermissaoMenu(55910, request.Empresa, request.Revenda, request.Usuario))
                retorno.MniAlterarCadastroClienteHabilitado = true;

            if (new FuncoesGerais().PermissaoMenu(60210, request.Empresa, request.Revenda, request.Usuario))
                retorno.MniConsultaHistoricoClienteHabilitado = true;

            if (new FuncoesGerais().PermissaoFuncao(request.Usuario, 221))
                retorno.BtnAutomaticaHabilitado = true;

            // UsaSMS controls the manual SMS button and message controls. It is independent of the
            // automatic SMS tab set above from the CAC parameter.
            if (new FuncoesGerais().UsaSMS(request.Empresa, request.Revenda))
            {
                retorno.BtnEnviaSMSVisivel = true;
                retorno.CkbMensagemSMSVisivel = true;
                retorno.GbxMensagemSMSVisivel = true;
            }

            // The maintenance-group option needs both the RENNOTIA brand and marca type C. The VW
            // panel below needs only the brand.
            if (FENLEMEXMarcas.VerificaMarca(revSession.Marca, "RENNOTIA") && revSession.TipoMarca == "C")
            {
                retorno.RgGrupoManutencaoVisivel = true;
            }

            if (FENLEMEXMarcas.VerificaMarca(revSession.Marca, "VW"))
            {
                retorno.GrbDadosVWVisivel = true;
            }

            return retorno;
        }
        /// <summary>
        /// Returns the fixed option lists for the screen's radio groups and combos. The Valor of
        /// each entry is what the filters later read back: TipoEndereco 1 selects the cobrança
        /// columns, TipoAno 1 selects ANO_MODELO, CondVeiculo 1 and 2 become NOVO_USADO N and U,
        /// TipoSexo 1 and 2 become SEXO M and F, and TipoEstadoCivil 0 means no estado civil
        /// filter. A fresh list is built on every call.
        /// </summary>
        public List<RetornaListasFixasSelecaoClientesResult> RetornaListasFixasSelecaoClientes(RetornaListasFixas indice)
        {
            var lista = new List<RetornaListasFixasSelecaoClientesResult>();

            switch (indice)
            {
                // Values 0 to 2 are what the service-selection radio group returns for most marca
                // types.
                case RetornaListasFixas.MetodoSelecaoClientes:
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 0, Descricao = "Km Média" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 1, Descricao = "Nr. de Meses" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 2, Descricao = "Ambos" });

                    return lista;
                // Same first three entries as MetodoSelecaoClientes plus Valor 3;
                // InicializaSelecaoClientes uses this list for marca types Q and T.
                case RetornaListasFixas.MenorKmPara:
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 0, Descricao = "Km Média" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 1, Descricao = "Nr. de Meses" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 2, Descricao = "Ambos" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 3, Descricao = "Horas" });

                    return lista;

                // FiltroEndereco reads these values back: 1 filters the cobrança address columns,
                // and 0 or anything else the entrega columns.
                case RetornaListasFixas.TipoEndereco:
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 0, Descricao = "Endereço 1" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 1, Descricao = "Endereço 2" });

                    return lista;

                // FiltroAnoVeiculo treats TipoAno 1 as ANO_MODELO and any other value as
                // ANO_FABRICACAO.
                case RetornaListasFixas.TipoAno:
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 0, Descricao = "Fabricação" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 1, Descricao = "Modelo" });

                    return lista;

                // FiltroVeiculoNovoUsado adds no clause for 0, and maps 1 to NOVO_USADO 'N' and 2
                // to 'U'.
                case RetornaListasFixas.CondVeiculo:
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 0, Descricao = "&Todos" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 1, Descricao = "&Novos" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 2, Descricao = "&Usados" });

                    return lista;

                // FiltroSexoCliente maps 1 to SEXO 'M' and 2 to 'F'; 0 adds nothing.
                case RetornaListasFixas.TipoSexo:
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 0, Descricao = "TODOS" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 1, Descricao = "[1] - Masculino" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 2, Descricao = "[2] - Feminino" });

                    return lista;
                // These values are bound as :ComboBoxEstadoCivil against ESTADO_CIVIL;
                // FiltraPelaPaginaPessoaFisica skips the filter for 0.
                case RetornaListasFixas.TipoEstadoCivil:
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 0, Descricao = "TODOS" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 1, Descricao = "[1] - Solteiro" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 2, Descricao = "[2] - Casado com comunh'#227'o de bens" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 3, Descricao = "[3] - Casado com comunh'#227'o parcial de bens" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 4, Descricao = "[4] - Casado com separa'#231#227'o de bens" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 5, Descricao = "[5] - Vi'#250'vo" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 6, Descricao = "[6] - Desquitado" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 7, Descricao = "[7] - Divorciado" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 8, Descricao = "[8] - Separado" });
                    lista.Add(new RetornaListasFixasSelecaoClientesResult { Valor = 9, Descricao = "[9] - Outros" });

                    return lista;

                // Reached for any enum value not listed above, so a new list needs its own case
                // here.
                default: throw new BeltaroException("Indice informado não corresponde a nenhuma Lista");
            }
        }

        /// <summary>
        /// Loads the five combo sources for the clients tab in one result object. Each comes from
        /// its own module call, and the brand list is requested with an empty filter and the second
        /// flag set to true.
        /// </summary>
        public RetornaComboBoxesAbaClietnesResult ObterComboBoxesAbaClientes()
        {
            return new RetornaComboBoxesAbaClietnesResult
            {
                ComboBoxCategoriaCliente = new FatCategoriaClienteModulo().GetFatCategoriaClienteModulo(),
                ComboBoxPassatempo = new CacPassatempoModulo().ObterPassatempo(),
                ComboBoxRamoAtividade = new CacRamoAtividadeModulo().GetRamoAtividade(),
                ComboBoxSubRamoAtividade = new CacSubRamoAtividadeModulo().GetSubRamoAtividadeBase(),
                ComboBoxMarca = new GerMarcaModulo().SelecionarMarca(string.Empty, true)
            };
        }

        /// <summary>
        /// Entry point for a client search. Validation runs first, so contradictory dates or
        /// missing person or client types fail before any SQL is built. An empty result stops the
        /// flow with an error instead of creating an empty selection.
        /// </summary>
        public DadosSelecaoClientes ConsultaSelecaoClientes(CoonsultaSelecaoClientesRequest request)
        {
            ValidaCamposClientes(request);

            // Besides returning rows, this call rewrites several request fields that serve as SQL
            // parameters, such as name, CPF or CNPJ with % appended. The request therefore must
            // not be passed through it twice.
            var clientesSelecao = RetornaClientesSelcao(request);

            // Raised only after the query has run, so validation errors from ValidaCamposClientes
            // always take precedence over this message.
            if (!clientesSelecao.Any())
            {
                throw new BeltaroException("Nenhum cliente encontrado");
            }

            // VTipoSelecao 'C' marks a client selection. RetornaDadosClientes and
            // RetornaInformacoesVeiculosCliente later branch on this letter.
            var param = new ExibeSelecaoModel
            {
                VEmpresa = request.Empresa,
                VRevenda = request.Revenda,
                VPasta = request.DadosModalSelecao.Pasta,
                NomeSelecao = request.DadosModalSelecao.NomeSelecao,
                VTipoSelecao = 'C'
                
            };

            return ExibeSelecao(param, request, clientesSelecao);
        }

        /// <summary>
        /// Collects SQL predicates from every filter into four lists. sqlGeral holds FAT_CLIENTE
        /// columns and correlated subqueries; selPessoaFis and selPessoaJur feed the
        /// FAT_PESSOA_FISICA and FAT_PESSOA_JURIDICA subqueries; selPessoaContato feeds
        /// FAT_CLIENTE_CONTATO. The movement filter also produces the JOIN text and the origin
        /// list, both consumed by MontaSqlCompleto.
        /// </summary>
        private List<ClientesSelecionadosResult> RetornaClientesSelcao(CoonsultaSelecaoClientesRequest request)
        {
            string selecaomovimento = string.Empty;
            string sql = string.Empty;
            // Set through ref by the checkbox-group filters (pessoa, cliente, crédito, dependente,
            // classificação) whenever their group produced no clause. ValidaSeFoiSelecionadoFiltro
            // reads it.
            bool escolheu = false;

            // Clauses in these lists are later joined with AND, so each entry is a complete
            // predicate except where a filter deliberately spans two adjacent entries.
            List<string> sqlGeral = new List<string>();
            List<string> selPessoaFis = new List<string>();
            List<string> selPessoaJur = new List<string>();
            List<string> selPessoaContato = new List<string>();

            // The call order fixes the clause order in the final WHERE. That order matters for the
            // vehicle filters that split one subquery across two consecutive sqlGeral entries.
            FiltroMeiosContatoCliente(request, sqlGeral);
            FiltroNomeCliente(request, sqlGeral);
            FiltroTipoPessoa(request, ref escolheu, sqlGeral);
            FiltroTipoCliente(request, ref escolheu, sqlGeral);
            FiltroDataClassificacao(request, sqlGeral);
            FiltroClientesVip(request, sqlGeral);
            
            FiltroCreditoCliente(request, ref escolheu, sqlGeral);
            FiltroTipoDependente(request, ref escolheu, sqlGeral);
            FiltroLimiteCretido(request, sqlGeral);
            FiltroCategoriaCliente(request, sqlGeral);
            FiltroMailing(request, sqlGeral);
            FiltroListaEventos(request, sqlGeral);
            FiltroRegioesVenda(request, sqlGeral);
            FiltraClienteComCelular(request, sqlGeral);
            FiltroClientePcd(request, sqlGeral);
            // Also returns the empresa/revenda clause object. Its Parameter is merged into the
            // query parameters even when no revenda was chosen.
            FiltroRevendaCadastroCliente(request, sqlGeral, out var sqlEmpresaRevenda);

            FiltroEndereco(request, sqlGeral);
            FiltroRegiaoCliente(request, sqlGeral);
            FiltroClassificacaRennotia(request, ref escolheu, sqlGeral);
            FiltroSegmentoCliente(request, sqlGeral);
            FiltroAnoVeiculo(request, sqlGeral);
            FiltroVeiculoNovoUsado(request, sqlGeral);
            FiltroModeloVeiculo(request, sqlGeral);
            FiltroMarcaVeiculo(request, sqlGeral);
            // The person-type filters add clauses only when the matching type (FisicaCli or
            // JuridicaCli) is ticked, even if their fields are filled.
            FiltraPelaPaginaPessoaFisica(request, selPessoaFis);
            FiltroDataAniversarioPessoaContato(request, selPessoaContato);
            
            FiltraPeloVendedor(request, sqlGeral);

            // Fills selecaomovimento with the INNER JOIN text and sql with the quoted origin list,
            // such as 'P', 'O'. Both go to MontaSqlCompleto, and sql is reused there to restrict
            // the 'without movement' union to the same origins.
            FiltraDiasSemMovimento(request, ref selecaomovimento, ref sql, sqlGeral);
            FiltraPelaPaginaPessoaJuridica(request, selPessoaJur);
            FiltroTipoClienteFornecedor(request, sqlGeral);
            FiltraClientesSemVendasEmDepartamento(request, sqlGeral);
            // Added unconditionally, so every selection excludes clients flagged for the right to
            // be forgotten in this empresa and revenda.
            FiltroLgpd(sqlGeral);
            // Runs after every filter so that it sees all four lists and the final escolheu value.
            ValidaSeFoiSelecionadoFiltro(escolheu, sqlGeral, selPessoaFis, selPessoaJur);

            // The request object travels with the clause lists so its properties can be bound to
            // the named :placeholders used throughout the clauses.
            return MontaSqlCompleto(new MontaSqlSelecaoClientesModel
            {
                SqlEmpresaRevenda = sqlEmpresaRevenda,
                Sql = sql,
                SqlGeral = sqlGeral,
                SqlPJuridica = selPessoaJur,
                SqlPContato = selPessoaContato,
                SqlPFisica = selPessoaFis,
                FiltrosSelecao = request,
                SelecaoMovimento = selecaomovimento
            });
        }

        /// <summary>
        /// The IN-clause helper is called even for an empty RevendaCadastro, because
        /// MontaSqlCompleto always reads sqlEmpresaRevenda.Parameter. Only a filled value adds the
        /// clause, which matches EMPRESA_ORIGEM and REVENDA_ORIGEM.
        /// </summary>
        private static void FiltroRevendaCadastroCliente(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral, out SqlEmpresaRevendaResult sqlEmpresaRevenda)
        {
            sqlEmpresaRevenda = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(request.RevendaCadastro, "EMPRESA_ORIGEM", "REVENDA_ORIGEM");

            if (!string.IsNullOrEmpty(request.RevendaCadastro))
            {
                // The parentheses keep the generated clause a single unit when it is joined to the
                // others with AND.
                sqlGeral.Add($" ( {sqlEmpresaRevenda.Command} ) ");
            }
        }

        private static void FiltroClientePcd(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (request.Pcd)
            {
                sqlGeral.Add(" CADEIRANTE = 'S' ");
            }
        }

        /// <summary>
        /// Both DDD and number must be present; a client with only one of them is left out.
        /// </summary>
        private static void FiltraClienteComCelular(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (request.ComCel)
            {
                sqlGeral.Add(" (DDD_CELULAR IS NOT NULL) AND (CELULAR IS NOT NULL) ");
            }
        }

        /// <summary>
        /// A filled Cliente gives an exact code match, and a filled Nome a prefix search; both can
        /// apply together.
        /// </summary>
        private static void FiltroNomeCliente(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if(request.Cliente != null)
            {
                // Bound by name from request.Cliente when the statement runs.
                sqlGeral.Add(" FAT_CLIENTE.CLIENTE = :Cliente ");
            }

            if (!string.IsNullOrEmpty(request.Nome))
            {
                // The request is the parameter source, so the wildcard is appended to the value
                // itself. For example, 'SILVA' becomes 'SILVA%' and matches names that start with
                // SILVA.
                request.Nome = request.Nome + "%";
                sqlGeral.Add(" NOME LIKE :Nome ");
            }
        }

        /// <summary>
        /// Each consent checkbox keeps clients whose column holds S or is NULL. A missing answer
        /// therefore counts as consent, and only an explicit other value excludes the client.
        /// </summary>
        private static void FiltroMeiosContatoCliente(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (request.AceitaContato)
            {
                sqlGeral.Add(" (ACEITA_CONTATADO = 'S' OR ACEITA_CONTATADO IS NULL) ");
            }

            if (request.RecebeMail)
            {
                sqlGeral.Add(" (RECEBE_EMAIL = 'S' OR RECEBE_EMAIL IS NULL) ");
            }

            if (request.RecebeMalaDireta)
            {
                sqlGeral.Add(" (RECEBE_MALADIRETA = 'S' OR RECEBE_MALADIRETA IS NULL) ");
            }

            if (request.RecebeSms)
            {
                sqlGeral.Add(" (ACEITA_SMS = 'S' OR ACEITA_SMS IS NULL) ");
            }
        }

        /// <summary>
        /// Assembles the final statement in a fixed order: the base SELECT, the optional movement
        /// JOIN, WHERE with the general clauses, the contact, pessoa física and pessoa jurídica
        /// IN-subqueries, and last the UNION branch for clients without movement. The same clauses
        /// are mirrored into semMovimento so that branch filters alike. Whichever block comes first
        /// must open with WHERE and the rest continue with AND.
        /// </summary>
        private List<ClientesSelecionadosResult> MontaSqlCompleto(MontaSqlSelecaoClientesModel model)
        {
            // Holds the UNION branch text. The WHERE builders write into it in every case, but it
            // reaches the statement only when IncluirSemMovimentacao is set.
            var semMovimento = new StringBuilder();
            // Nome is cast to CHAR(70) here and in the UNION branch, so both sides of the UNION
            // return the same column types.
            var sqlCompleto = new List<string>
            {
                "SELECT FAT_CLIENTE.CLIENTE Cliente, FAT_CLIENTE.FISJUR Fisjur, cast(FAT_CLIENTE.NOME as char(70)) Nome FROM FAT_CLIENTE"
            };

            // The JOIN has to sit directly after FROM FAT_CLIENTE and before any WHERE text, so
            // this call comes first.
            IniciaSqlDeMovimento(model.FiltrosSelecao, model.SelecaoMovimento, sqlCompleto);

            // Built before the WHERE clauses because those methods append their AND clauses onto
            // this builder.
            MontaSqlSemMovimentacao(model.FiltrosSelecao, semMovimento, model.Sql);

            MontaSqlWhereGeral(semMovimento, model.SqlGeral, sqlCompleto);

            MontaSqlCLienteContato(semMovimento, model.SqlGeral, model.SqlPContato, sqlCompleto);

            MontaSqlPelaPessoaFisica(semMovimento, model.SqlGeral, model.SqlPFisica, sqlCompleto);

            MontaSqlPelaPessoaJuridica(semMovimento, model.SqlGeral, model.SqlPFisica, model.SqlPJuridica, sqlCompleto);

            // The UNION branch is added last, after every clause has been mirrored into it.
            if (model.FiltrosSelecao.IncluirSemMovimentacao)
            {
                sqlCompleto.Add(semMovimento.ToString());
            }

            // Elements are joined with single spaces; each fragment carries its own leading
            // keyword, such as WHERE, AND or UNION.
            model.SelecaoMovimento = string.Join(" ", sqlCompleto);

            // Parameter values come from the request's properties plus the empresa/revenda clause
            // parameters. Every :Name used in the clauses must therefore exist on one of these two
            // objects.
            var parametros = FENLEMEXUtils.MergeObjects(model.FiltrosSelecao, model.SqlEmpresaRevenda.Parameter);

            // Rows map through the column aliases Cliente, Fisjur and Nome.
            return DbContext.ObterLista<ClientesSelecionadosResult>(model.SelecaoMovimento, parametros);
        }

        /// <summary>
        /// Adds the movement JOIN under the same condition in which FiltraDiasSemMovimento built
        /// it: MovDias filled and at least one movement origin ticked.
        /// </summary>
        private static void IniciaSqlDeMovimento(CoonsultaSelecaoClientesRequest request, string selecaomovimento, List<string> sqlCompleto)
        {
            if (request.MovDias != null)
            {
                if (request.MovPecas || request.MovOficina || request.MovVeiculos)
                {
                    sqlCompleto.Add(selecaomovimento);
                }
            }
        }

        /// <summary>
        /// Builds the second half of a UNION that adds clients with no FAT_MOVIMENTO_CAPA row
        /// linked to a CAC_CONTATO. When origins were chosen, the NOT EXISTS is limited to them;
        /// for example sql "'P', 'O'" closes the subquery with AND CC.ORIGEM IN ('P', 'O')).
        /// Clauses appended later by the WHERE builders continue this WHERE with AND.
        /// </summary>
        private static void MontaSqlSemMovimentacao(CoonsultaSelecaoClientesRequest request, StringBuilder semMovimento, string sql)
        {
            if (request.IncluirSemMovimentacao)
            {
                semMovimento.Append("UNION SELECT FAT_CLIENTE.CLIENTE Cliente, FAT_CLIENTE.FISJUR Fisjur, CAST(FAT_CLIENTE.NOME AS CHAR(70)) Nome " +
                                    " FROM FAT_CLIENTE " +
                                    " WHERE NOT EXISTS (SELECT FMC.CLIENTE " +
                                                        "FROM FAT_MOVIMENTO_CAPA FMC " +
                                                        "INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = FMC.EMPRESA " +
                                                                                      "AND CC.REVENDA = FMC.REVENDA " +
                                                                                      "AND CC.CONTATO = FMC.CONTATO) " +
                                                        "WHERE FMC.CLIENTE = FAT_CLIENTE.CLIENTE ");

                if(!string.IsNullOrEmpty(sql))
                {
                    semMovimento.Append(" AND CC.ORIGEM IN (" + sql + ")) ");
                }
                else
                {
                    semMovimento.Append(")");
                }
            }
        }

        /// <summary>
        /// The first general clause opens the WHERE and the rest join with AND. Every clause is
        /// also appended with AND to the UNION branch, which already has its own WHERE NOT EXISTS.
        /// </summary>
        private static void MontaSqlWhereGeral(StringBuilder semMovimento, List<string> sqlGeral, List<string> sqlCompleto)
        {
            if (sqlGeral.Count > 0)
            {
                for (int i = 0; i < sqlGeral.Count; i++)
                {
                    if (i == 0)
                    {
                        sqlCompleto.Add(" WHERE " + sqlGeral[i]);
                    }
                    else
                    {
                        sqlCompleto.Add(" AND " + sqlGeral[i]);
                    }

                    semMovimento.Append(" AND " + sqlGeral[i]);
                }
            }
            else
            {
                sqlGeral.Add(" WHERE CLIENTE >= 0 ");
                sqlCompleto.Add(" WHERE CLIENTE >= 0 ");
            }
        }

        /// <summary>
        /// Restricts to clients with a FAT_CLIENTE_CONTATO row that matches the contact clauses.
        /// When it opens the WHERE, rows with EXCLUIDO NULL qualify; when it follows other clauses,
        /// only EXCLUIDO = 'N' qualifies. The UNION branch uses the 'N' form.
        /// </summary>
        private static void MontaSqlCLienteContato(StringBuilder semMovimento, List<string> sqlGeral, List<string> sqlPContato, List<string> sqlCompleto)
        {
            if (sqlPContato.Count > 0)
            {
                if (sqlGeral.Count == 0)
                {
                    sqlCompleto.Add(" WHERE FAT_CLIENTE.CLIENTE IN (SELECT CLIENTE FROM FAT_CLIENTE_CONTATO " +
                                    "WHERE EXCLUIDO IS NULL ");
                }
                else
                {
                    sqlCompleto.Add(" AND FAT_CLIENTE.CLIENTE IN (SELECT CLIENTE FROM FAT_CLIENTE_CONTATO " +
                                    "WHERE EXCLUIDO = 'N' ");
                }

                semMovimento.Append(" AND FAT_CLIENTE.CLIENTE IN (SELECT CLIENTE FROM FAT_CLIENTE_CONTATO WHERE EXCLUIDO = 'N' ");

                for (int i = 0; i < sqlPContato.Count; i++)
                {
                    sqlCompleto.Add(" AND " + sqlPContato[i]);

                    semMovimento.Append(" AND " + sqlPContato[i]);
                }

                sqlCompleto.Add(" ) ");
            }
        }

        /// <summary>
        /// Wraps the pessoa física clauses in one IN-subquery on FAT_PESSOA_FISICA. It opens the
        /// outer WHERE only when there were no general clauses.
        /// </summary>
        private static void MontaSqlPelaPessoaFisica(StringBuilder semMovimento, List<string> sqlGeral, List<string> sqlPFisica, List<string> sqlCompleto)
        {
            if (sqlPFisica.Count > 0)
            {
                if (sqlGeral.Count == 0)
                {
                    sqlCompleto.Add(" WHERE FAT_CLIENTE.CLIENTE IN (SELECT CLIENTE FROM FAT_PESSOA_FISICA ");
                }
                else
                {
                    sqlCompleto.Add(" AND FAT_CLIENTE.CLIENTE IN (SELECT CLIENTE FROM FAT_PESSOA_FISICA ");
                }

                semMovimento.Append(" AND FAT_CLIENTE.CLIENTE IN (SELECT CLIENTE FROM FAT_PESSOA_FISICA ");

                // Inside the subquery the first clause opens its own WHERE and the remaining ones
                // continue with AND.
                for (int i = 0; i < sqlPFisica.Count; i++)
                {
                    if (i == 0)
                    {
                        sqlCompleto.Add(" WHERE " + sqlPFisica[i]);
                    }
                    else
                    {
                        sqlCompleto.Add(" AND " + sqlPFisica[i]);
                    }

                    semMovimento.Append(" AND " + sqlPFisica[i]);
                }

                sqlCompleto.Add(" ) ");
                semMovimento.Append(" ) ");
            }
        }

        /// <summary>
        /// Same pattern for FAT_PESSOA_JURIDICA. It opens the outer WHERE only when there were
        /// neither general nor pessoa física clauses, since either of those would already have
        /// written it.
        /// </summary>
        private static void MontaSqlPelaPessoaJuridica(StringBuilder semMovimento, List<string> sqlGeral, List<string> sqlPFisica,
            List<string> sqlPJuridica, List<string> sqlCompleto)
        {
            if (sqlPJuridica.Count > 0)
            {
                if (sqlGeral.Count == 0 && sqlPFisica.Count == 0)
                {
                    sqlCompleto.Add(" WHERE FAT_CLIENTE.CLIENTE IN (SELECT CLIENTE FROM FAT_PESSOA_JURIDICA");
                }
                else
                {
                    sqlCompleto.Add(" AND FAT_CLIENTE.CLIENTE IN (SELECT CLIENTE FROM FAT_PESSOA_JURIDICA");
                }

                semMovimento.Append(" AND FAT_CLIENTE.CLIENTE IN (SELECT CLIENTE FROM FAT_PESSOA_JURIDICA");

                for (int i = 0; i < sqlPJuridica.Count; i++)
                {
                    if (i == 0)
                    {
                        sqlCompleto.Add(" WHERE " + sqlPJuridica[i]);
                    }
                    else
                    {
                        sqlCompleto.Add(" AND " + sqlPJuridica[i]);
                    }

                    semMovimento.Append(" AND " + sqlPJuridica[i]);
                }

                sqlCompleto.Add(" ) ");
                semMovimento.Append(")");
            }
        }

        /// <summary>
        /// Throws only when every clause list is empty and no checkbox group reported escolheu.
        /// </summary>
        private static void ValidaSeFoiSelecionadoFiltro(bool escolheu, List<string> sqlGeral, List<string> selPessoaFis, List<string> selPessoaJur)
        {
            if (sqlGeral.Count == 0 && selPessoaFis.Count == 0 && selPessoaJur.Count == 0 && escolheu == false)
            {
                throw new BeltaroException("Nenhuma opção do filtro foi selecionada.\r\n" +
                                        "Preencha os campos da tela para filtrar os\r\n" +
                                        "clientes desejados");
            }
        }

        /// <summary>
        /// Binds :Empresa and :Revenda from the request. A client with DIREITO_ESQUECIMENTO 'S' in
        /// that empresa and revenda is dropped, and a missing flag counts as N through COALESCE.
        /// </summary>
        private static void FiltroLgpd(List<string> sqlGeral)
        {
            sqlGeral.Add(" NOT EXISTS (SELECT CLIENTE FROM FAT_CLIENTE_LGPD \n" +
                         "                         WHERE EMPRESA = :Empresa\n" +
                         "                          AND REVENDA = :Revenda\n" +
                         "                          AND CLIENTE = FAT_CLIENTE.CLIENTE \n" +
                         "                          AND COALESCE(DIREITO_ESQUECIMENTO, 'N') = 'S') ");
        }

        /// <summary>
        /// Keeps clients with no FAT_CLIENTE_VENDEDOR row for the chosen department key. The helper
        /// turns the composite key string into an EMPRESA/REVENDA/DEPARTAMENTO condition, which is
        /// inlined into the text rather than bound.
        /// </summary>
        private static void FiltraClientesSemVendasEmDepartamento(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (!string.IsNullOrEmpty(request.DeptoCliSemVend))
            {
                sqlGeral.Add(" NOT EXISTS (SELECT CLIENTE \n" +
                             "                             FROM FAT_CLIENTE_VENDEDOR \n" +
                             "                             WHERE CLIENTE = FAT_CLIENTE.CLIENTE \n" +
                             "                             AND " + FENLEMEXUtils.SQLChaveCompostaFENLEMEXUtils(request.DeptoCliSemVend, "EMPRESA;REVENDA;DEPARTAMENTO") + "\n" +
                             "                             )");
            }
        }

        /// <summary>
        /// Maps the three CLIFOR checkboxes to the codes C, F and A. Each of the seven non-empty
        /// combinations has its own branch, and with none ticked no clause is added. For example,
        /// cliente plus ambos gives CLIFOR IN ('C', 'A').
        /// </summary>
        private static void FiltroTipoClienteFornecedor(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            var cliente = request.CheckboxCliente;
            var fornecedor = request.CheckboxFornecedor;
            var ambos = request.CheckboxAmbos;

            if (cliente && fornecedor && ambos)
            {
                sqlGeral.Add("CLIFOR IN ('C', 'F', 'A')");
            }
            else if (cliente && ambos)
            {
                sqlGeral.Add("CLIFOR IN ('C', 'A')");
            }
            else if (cliente && fornecedor)
            {
                sqlGeral.Add("CLIFOR IN ('C', 'F')");
            }
            else if (cliente)
            {
                sqlGeral.Add("CLIFOR = 'C'");
            }
            else if (fornecedor && ambos)
            {
                sqlGeral.Add("CLIFOR IN ('F', 'A')");
            }
            else if (fornecedor)
            {
                sqlGeral.Add("CLIFOR = 'F'");
            }
            else if (ambos)
            {
                sqlGeral.Add("CLIFOR = 'A'");
            }
        }

        /// <summary>
        /// Runs only when pessoa jurídica is among the chosen person types; every clause goes into
        /// the FAT_PESSOA_JURIDICA subquery list.
        /// </summary>
        private void FiltraPelaPaginaPessoaJuridica(CoonsultaSelecaoClientesRequest request, List<string> sqlPJuridica)
        {
            if (request.JuridicaCli)
            {
                // The call order only affects the clause order inside the subquery.
                FiltroCgc(request, sqlPJuridica);
                FiltroRamoAtividade(request, sqlPJuridica);
                FiltroDataFundacao(request, sqlPJuridica);
            }
        }

        /// <summary>
        /// Prefix match on CGC: '12345' is rewritten to '12345%' in the request before binding.
        /// </summary>
        private static void FiltroCgc(CoonsultaSelecaoClientesRequest request, List<string> sqlPJuridica)
        {
            if (!string.IsNullOrEmpty(request.Cnpj))
            {
                request.Cnpj = request.Cnpj + "%";
                sqlPJuridica.Add(" CGC LIKE :Cnpj ");
            }
        }

        /// <summary>
        /// A sub-ramo counts only together with its ramo, so a sub-ramo with no ramo is ignored.
        /// The second ramo pair filters the RAMO_ATIVIDADE2 columns the same way.
        /// </summary>
        private static void FiltroRamoAtividade(CoonsultaSelecaoClientesRequest request, List<string> sqlPJuridica)
        {
            if (request.ComboBoxRamoAtividadeCli != null)
            {
                if (request.ComboBoxSubRamoAtividadeCli != null)
                {
                    // Both codes are bound by name from the request's combo properties.
                    sqlPJuridica.Add("(RAMO_ATIVIDADE = :ComboBoxRamoAtividadeCli AND SUB_RAMO_ATIVIDADE = :ComboBoxSubRamoAtividadeCli ) ");
                }
                else
                {
                    sqlPJuridica.Add("RAMO_ATIVIDADE = :ComboBoxRamoAtividadeCli ");
                }
            }

            if (request.ComboBoxRamoAtividadeCli2 != null)
            {
                if (request.ComboBoxSubRamoAtividadeCli2 != null)
                {
                    sqlPJuridica.Add("(RAMO_ATIVIDADE2 = :ComboBoxRamoAtividadeCli2 AND SUB_RAMO_ATIVIDADE2 = :ComboBoxSubRamoAtividadeCli2 )");
                }
                else
                {
                    sqlPJuridica.Add("RAMO_ATIVIDADE2 = :ComboBoxRamoAtividadeCli2 ");
                }
            }
        }
        /// <summary>
        /// Filters by foundation anniversary, ignoring the year. ValidaCamposClientes has ensured
        /// that both dates share a month, so the month is taken from whichever date is present.
        /// Example: 5 to 20 March gives month '03' and days '05' to '20'; FundacaoFim 20 March
        /// alone gives month '03' and both days '20'.
        /// </summary>
        private void FiltroDataFundacao(CoonsultaSelecaoClientesRequest request, List<string> sqlPJuridica)
        {
            if (request.FundacaoIni != null || request.FundacaoFim != null)
            {
                // ToString("00") pads to two digits, which Oracle needs because it compares
                // TO_CHAR text such as '03'.
                string SelMesFundacaoIni = (request.FundacaoIni ?? request.FundacaoFim).Value.Month.ToString("00");
                string SelDiaFundacaoIni = (request.FundacaoIni ?? request.FundacaoFim).Value.Day.ToString("00");
                string SelDiaFundacaoFim = (request.FundacaoFim ?? request.FundacaoIni).Value.Day.ToString("00");

                // Oracle compares the TO_CHAR text with '03'. SQL Server compares MONTH() with the
                // bare literal 03, which reads as the number 3.
                if (this.BancoDeDados == TipoBanco.Oracle)
                {
                    sqlPJuridica.Add("TO_CHAR(DTA_FUNDACAO, 'MM') = '" + SelMesFundacaoIni + "'");
                }
                else
                {
                    sqlPJuridica.Add("MONTH(DTA_FUNDACAO) = " + SelMesFundacaoIni);
                }

                FiltraDtaFundacaoPerido(request, sqlPJuridica, SelDiaFundacaoIni, SelDiaFundacaoFim);
            }
        }

        /// <summary>
        /// With an end date the day range is inclusive at both ends; with only a start date a
        /// single day is matched. Day values are inlined as literals, quoted for Oracle and bare
        /// for SQL Server.
        /// </summary>
        private void FiltraDtaFundacaoPerido(CoonsultaSelecaoClientesRequest request, List<string> sqlPJuridica, string diaFundacaoIni, string diaFundacaoFim)
        {
            if (request.FundacaoFim != null)
            {
                if (this.BancoDeDados == TipoBanco.Oracle)
                {
                    // The zero padding keeps the text BETWEEN in day order, for example '05' <
                    // '20', where '5' would sort after '20'.
                    sqlPJuridica.Add("TO_CHAR(DTA_FUNDACAO, 'DD') BETWEEN '" + diaFundacaoIni + "' AND '" + diaFundacaoFim + "'");
                }
                else
                {
                    sqlPJuridica.Add("DAY(DTA_FUNDACAO) BETWEEN " + diaFundacaoIni + " AND " + diaFundacaoFim);
                }
            }
            else
            {
                if (this.BancoDeDados == TipoBanco.Oracle)
                {
                    sqlPJuridica.Add("TO_CHAR(DTA_FUNDACAO, 'DD') = '" + diaFundacaoIni + "'");
                }
                else
                {
                    sqlPJuridica.Add("DAY(DTA_FUNDACAO) = " + diaFundacaoIni);
                }
            }
        }

        /// <summary>
        /// Active only when some movement origin (peças, oficina or veículos) is ticked, and then
        /// MovDias is mandatory. The cut-off is now plus MovDias days, so MovDias -90 gives the
        /// date 90 days ago. The result is a derived table of clients grouped by their latest
        /// movement, joined to FAT_CLIENTE.
        /// </summary>
        private void FiltraDiasSemMovimento(CoonsultaSelecaoClientesRequest request, ref string selecaomovimento, ref string sql, List<string> sqlGeral)
        {
            if (request.MovPecas || request.MovOficina || request.MovVeiculos)
            {
              // Checked before any SQL is built, so a missing MovDias fails the whole query with
              // error 2385.
              if (request.MovDias == null)
                {
                    throw new BeltaroException(string.Format("[Erro 2385] É necessário preencher o(s) campo(s) {0}.", "Movimentação >= que"));
                }

                // Keeps the current time of day; DataPSql receives this full value.
                var data = DateTime.Now.AddDays(Convert.ToDouble(request.MovDias));
                sql = string.Empty;

                // Opens two nested derived tables; FiltroSemMovimentacao adds the HAVING and
                // closes both of them.
                selecaomovimento = "INNER JOIN (SELECT CLIENTE FROM (SELECT DISTINCT FMC.CLIENTE FROM FAT_MOVIMENTO_CAPA FMC " +
                                   "INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = FMC.EMPRESA AND CC.REVENDA = FMC.REVENDA AND CC.CONTATO = FMC.CONTATO) " +
                                   "WHERE CC.ORIGEM IN (";

                // Leaves this method through ref holding the origin list, which
                // MontaSqlSemMovimentacao reuses.
                sql = FiltraMovimentoEscolhido(request, sql);

                // GROUP BY FMC.CLIENTE lets the HAVING compare each client's latest
                // DTA_ENTRADA_SAIDA.
                selecaomovimento = selecaomovimento + sql + ") GROUP BY FMC.CLIENTE ";

                // Drops clients who have an open CAC_CONTATO (SITUACAO 'A') in this empresa and
                // revenda whose new-contact or contact date is after today. Today's date is
                // inlined in the database's own literal form.
                if (request.ClientesSemAgendamentoFuturo)
                {
                    sqlGeral.Add($" NOT EXISTS (SELECT CONTATO FROM CAC_CONTATO CAC \n" +
                                 $"                                 WHERE CAC.EMPRESA = :Empresa\n" +
                                 $"                                  AND CAC.REVENDA = :Revenda\n" +
                                 $"                                  AND CAC.CLIENTE = FAT_CLIENTE.CLIENTE \n" +
                                 $"                                  AND CAC.SITUACAO = 'A' \n" +
                                 $"                                  AND (CAC.DTA_NOVO_CONTATO > {FENLEMEXUtils.DataPSql(DateTime.Now.Date, BancoDeDados == TipoBanco.Oracle)}\n" +
                                 $"                                  OR CAC.DTA_CONTATO > {FENLEMEXUtils.DataPSql(DateTime.Now.Date, BancoDeDados == TipoBanco.Oracle)} ))");
                }

                selecaomovimento = FiltroSemMovimentacao(request, selecaomovimento, data);
            }
        }

        /// <summary>
        /// With SemMovimentacao, keeps clients whose latest movement is on or before the cut-off;
        /// otherwise those whose latest movement is on or after it. Both variants close the derived
        /// tables FB and FA and join FA.CLIENTE to FAT_CLIENTE.
        /// </summary>
        private string FiltroSemMovimentacao(CoonsultaSelecaoClientesRequest request, string selecaomovimento, DateTime data)
        {
            if (request.SemMovimentacao)
            {
                selecaomovimento = selecaomovimento + " HAVING MAX(FMC.DTA_ENTRADA_SAIDA) <= " + FENLEMEXUtils.DataPSql(data, BancoDeDados == TipoBanco.Oracle) + "\n" +
                                                                        ") FB ) FA ON (FA.CLIENTE = FAT_CLIENTE.CLIENTE)";
            }
            else
            {
                selecaomovimento = selecaomovimento + " HAVING MAX(FMC.DTA_ENTRADA_SAIDA) >= " + FENLEMEXUtils.DataPSql(data, BancoDeDados == TipoBanco.Oracle) + " " + "\n" +
                                                                        ") FB ) FA ON (FA.CLIENTE = FAT_CLIENTE.CLIENTE)";
            }

            return selecaomovimento;
        }

        /// <summary>
        /// Builds the quoted, comma-separated origin list in the fixed order P, O, V. Example:
        /// peças and veículos give "'P', 'V'", and only oficina gives "'O'". The caller runs it
        /// only when at least one flag is set, so the list is never empty there.
        /// </summary>
        private static string FiltraMovimentoEscolhido(CoonsultaSelecaoClientesRequest request, string sql)
        {
            if (request.MovPecas)
            {
                sql = "'P'";
            }

            if (request.MovOficina)
            {
                if (!string.IsNullOrEmpty(sql))
                {
                    sql = sql + ", 'O'";
                }
                else
                {
                    sql = "'O'";
                }
            }

            if (request.MovVeiculos)
            {
                if (!string.IsNullOrEmpty(sql))
                {
                    sql = sql + ", 'V'";
                }
                else
                {
                    sql = "'V'";
                }
            }

            return sql;
        }

        /// <summary>
        /// The vendor key string becomes an EMPRESA/REVENDA/VENDEDOR condition inside a correlated
        /// IN-subquery on FAT_CLIENTE_VENDEDOR; it is inlined, not bound.
        /// </summary>
        private static void FiltraPeloVendedor(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (!string.IsNullOrEmpty(request.VendedorCliente))
            {
                string codVendedor = " and " + FENLEMEXUtils.SQLChaveCompostaFENLEMEXUtils(request.VendedorCliente, "EMPRESA;REVENDA;VENDEDOR") + " ";

                sqlGeral.Add(" FAT_CLIENTE.CLIENTE IN (SELECT CLIENTE FROM FAT_CLIENTE_VENDEDOR \n" +
                             "                                    WHERE CLIENTE = FAT_CLIENTE.CLIENTE " + codVendedor + " ) ");
            }
        }

        /// <summary>
        /// The contact-person birthday filter applies only when both start and end dates are
        /// filled; a single date adds nothing. Its clauses go into the FAT_CLIENTE_CONTATO subquery
        /// list.
        /// </summary>
        private void FiltroDataAniversarioPessoaContato(CoonsultaSelecaoClientesRequest request, List<string> sqlPContato)
        {
            if (request.PessoaContatoAniverIni != null)
            {
                if (request.PessoaContatoAniverFim != null)
                {
                    ObtemDatasAniversarioIniciais(request, out var contatoMesSel, out var contatoDiaSelIni, out var contatoDiaSelFim);

                    if ((request.PessoaContatoAniverIni != null) ||
                        (request.PessoaContatoAniverFim != null))
                    {
                        FiltraDataAniversario(request, sqlPContato, contatoMesSel, contatoDiaSelIni, contatoDiaSelFim);
                    }
                }
            }
        }

        /// <summary>
        /// Matches the month first, then the days. The caller only gets here with both dates set,
        /// so the BETWEEN branch is the one used. Example: 5 to 20 July gives month '07' and days
        /// '05' to '20'.
        /// </summary>
        private void FiltraDataAniversario(CoonsultaSelecaoClientesRequest request, List<string> sqlPContato, string contatoMesSel, string contatoDiaSelIni, string contatoDiaSelFim)
        {
            if (this.BancoDeDados == TipoBanco.Oracle)
            {
                // Oracle compares MM text; SQL Server compares MONTH() with the padded literal.
                sqlPContato.Add("TO_CHAR(DTA_NASCIMENTO, 'MM') = '" + contatoMesSel + "'");
            }
            else
            {
                sqlPContato.Add("MONTH(DTA_NASCIMENTO) = " + contatoMesSel);
            }

            if (request.PessoaContatoAniverFim != null)
            {
                if (this.BancoDeDados == TipoBanco.Oracle)
                {
                    sqlPContato.Add("TO_CHAR(DTA_NASCIMENTO, 'DD') BETWEEN '" + contatoDiaSelIni + "' AND '" + contatoDiaSelFim + "'");
                }
                else
                {
                    sqlPContato.Add("DAY(DTA_NASCIMENTO) BETWEEN " + contatoDiaSelIni + " AND " + contatoDiaSelFim);
                }
            }
            else
            {
                if (this.BancoDeDados == TipoBanco.Oracle)
                {
                    sqlPContato.Add("TO_CHAR(DTA_NASCIMENTO, 'DD') = '" + contatoDiaSelIni + "'");
                }
                else
                {
                    sqlPContato.Add("DAY(DTA_NASCIMENTO) = " + contatoDiaSelFim);
                }
            }
        }

        /// <summary>
        /// Produces two-digit month and day strings; for example, 3 March gives month '03' and day
        /// '03'. Both dates must be non-null, which the caller guarantees.
        /// </summary>
        private static void ObtemDatasAniversarioIniciais(CoonsultaSelecaoClientesRequest request, out string contatoMesSel, out string contatoDiaSelIni,
            out string contatoDiaSelFim)
        {
            contatoMesSel = request.PessoaContatoAniverIni.Value.Month.ToString();
           if (contatoMesSel.Length == 1)
            {
                contatoMesSel = "0" + contatoMesSel;
            }

            contatoDiaSelIni = request.PessoaContatoAniverIni.Value.Day.ToString();
            if (contatoDiaSelIni.Length == 1)
            {
                contatoDiaSelIni = "0" + contatoDiaSelIni;
            }

            contatoDiaSelFim = request.PessoaContatoAniverFim.Value.Day.ToString();
            if (contatoDiaSelFim.Length == 1)
            {
                contatoDiaSelFim = "0" + contatoDiaSelFim;
            }
        }

        /// <summary>
        /// Pessoa física clauses, used only when FisicaCli is ticked. CPF and clube are prefix
        /// matches with % appended to the request values. Profissão is an IN list bound as
        /// :Profissao after SQLHigenizaInParametroInt rewrites the request field. Passatempo,
        /// renda, estado civil, sexo and birthday add their own clauses.
        /// </summary>
        private void FiltraPelaPaginaPessoaFisica(CoonsultaSelecaoClientesRequest request, List<string>sqlPFisica)
        {
            if (request.FisicaCli)
            {
                if (!string.IsNullOrEmpty(request.Cpf))
                {
                    request.Cpf = request.Cpf + "%";
                    // CPF is cast to CHAR(11) so that the LIKE runs on its text form.
                    sqlPFisica.Add(" CAST(CPF AS CHAR(11)) LIKE :Cpf ");
                }

                if (!string.IsNullOrEmpty(request.Profissao))
                {
                    request.Profissao = FENLEMEXUtils.SQLHigenizaInParametroInt(request.Profissao, "Profissao", ",", ",");
                    sqlPFisica.Add(" PROFISSAO IN ( :Profissao ) ");
                }
                
                if(!string.IsNullOrEmpty(request.Clube))
                {
                    request.Clube = request.Clube + "%";
                    sqlPFisica.Add(" CLUBE LIKE :Clube ");
                }
                
                if(request.ComboBoxPassaTempoCli != null)
                {
                    sqlPFisica.Add(" PASSATEMPO = :ComboBoxPassaTempoCli ");
                }

                // Renda and the remaining filters all append to the same pessoa física list.
                FiltroRendaFamiliar(request, sqlPFisica);
                

                if (request.ComboBoxEstadoCivil != null)
                {
                    if (request.ComboBoxEstadoCivil > 0)
                    {
                        sqlPFisica.Add("ESTADO_CIVIL = :ComboBoxEstadoCivil ");
                    }
                }

                FiltroSexoCliente(request, sqlPFisica);
                FiltroDataAniversario(request, sqlPFisica);
            }
        }

        /// <summary>
        /// Unlike the contact-person version, one date is enough here:
        /// ObtemDatasIniciaisAniversario takes the missing one from the other.
        /// </summary>
        private void FiltroDataAniversario(CoonsultaSelecaoClientesRequest request, List<string> sqlPFisica)
        {
            if (request.AniversarioIni != null || request.AniversarioFim != null)
            {
                ObtemDatasIniciaisAniversario(request, out var mesSel, out var diaSelIni, out var diaSelFim);

                RetornaFiltroAniversario(request, sqlPFisica, mesSel, diaSelIni, diaSelFim);
            }
        }

        /// <summary>
        /// Emits a month clause, a day clause and a year &gt; 1900 clause. Birth dates with year
        /// 1900 or earlier are therefore excluded whenever a birthday filter is used.
        /// </summary>
        private void RetornaFiltroAniversario(CoonsultaSelecaoClientesRequest request, List<string> sqlPFisica, string mesSel, string diaSelIni,
            string diaSelFim)
        {
            if (this.BancoDeDados == TipoBanco.Oracle)
            {
                sqlPFisica.Add("TO_CHAR(DTA_NASCIMENTO, 'MM') = '" + mesSel + "'");
            }
            else
            {
                sqlPFisica.Add("MONTH(DTA_NASCIMENTO) = " + mesSel);
            }

            if (request.AniversarioFim != null)
            {
                if (this.BancoDeDados == TipoBanco.Oracle)
                {
                    sqlPFisica.Add("TO_CHAR(DTA_NASCIMENTO, 'DD') BETWEEN '" + diaSelIni + "' AND '" + diaSelFim + "'");
                }
                else
                {
                    sqlPFisica.Add("DAY(DTA_NASCIMENTO) BETWEEN " + diaSelIni + " AND " + diaSelFim);
                }
            }
            else
            {
                if (this.BancoDeDados == TipoBanco.Oracle)
                {
                    sqlPFisica.Add("TO_CHAR(DTA_NASCIMENTO, 'DD') = '" + diaSelIni + "'");
                }
                else
                {
                    // With AniversarioFim null, diaSelFim was copied from the start date, so this
                    // value equals diaSelIni.
                    sqlPFisica.Add("DAY(DTA_NASCIMENTO) = " + diaSelFim);
                }
            }

            if (this.BancoDeDados == TipoBanco.Oracle)
            {
                sqlPFisica.Add("TO_CHAR(DTA_NASCIMENTO, 'YYYY') > 1900");
            }
            else
            {
                sqlPFisica.Add("YEAR(DTA_NASCIMENTO) > 1900");
            }
        }

        /// <summary>
        /// Each missing date falls back to the other; for example, AniversarioFim 9 May alone
        /// yields month '05' and both days '09'.
        /// </summary>
        private static void ObtemDatasIniciaisAniversario(CoonsultaSelecaoClientesRequest request, out string mesSel, out string diaSelIni,
            out string diaSelFim)
        {
            mesSel = (request.AniversarioIni ?? request.AniversarioFim).Value.Month.ToString();
            if (mesSel.Length == 1)
            {
                mesSel = "0" + mesSel;
            }

            diaSelIni = (request.AniversarioIni ?? request.AniversarioFim).Value.Day.ToString();
            if (diaSelIni.Length == 1)
            {
                diaSelIni = "0" + diaSelIni;
            }

            diaSelFim = (request.AniversarioFim ?? request.AniversarioIni).Value.Day.ToString();
            if (diaSelFim.Length == 1)
            {
                diaSelFim = "0" + diaSelFim;
            }
        }

        private static void FiltroSexoCliente(CoonsultaSelecaoClientesRequest request, List<string> sqlPFisica)
        {
            if (request.ComboBoxSexo != null)
            {
                switch (request.ComboBoxSexo)
                {
                    case 1:
                        sqlPFisica.Add("SEXO = 'M'");
                        break;
                    case 2:
                        sqlPFisica.Add("SEXO = 'F'");
                        break;
                }
            }
        }

        /// <summary>
        /// Family income is the sum of own, spouse and other income, with NULLs counted as 0. Both
        /// bounds give an inclusive BETWEEN; a single bound is strict. Example: RendaFamFim 5000
        /// alone keeps sums below 5000, and RendaFamIni 5000 alone keeps sums above 5000.
        /// </summary>
        private static void FiltroRendaFamiliar(CoonsultaSelecaoClientesRequest request, List<string> sqlPFisica)
        {
            if (request.RendaFamIni != null && request.RendaFamFim != null)
            {
                sqlPFisica.Add(" (COALESCE(VAL_RENDA_MENSAL,0)" +
                               " + COALESCE(VAL_RENDA_CONJUGE,0) " +
                               "+ COALESCE(VAL_RENDA_OUTRA,0)) BETWEEN " +
                               ":RendaFamIni AND :RendaFamFim ");
            }
            else if (request.RendaFamIni == null && request.RendaFamFim != null)
            {
                sqlPFisica.Add(" (COALESCE(VAL_RENDA_MENSAL,0) " +
                               "+ COALESCE(VAL_RENDA_CONJUGE,0) " +
                               "+ COALESCE(VAL_RENDA_OUTRA,0)) < :RendaFamFim ");
            }
            else if (request.RendaFamIni != null && request.RendaFamFim == null)
            {
                sqlPFisica.Add(" (COALESCE(VAL_RENDA_MENSAL,0) " +
                               "+ COALESCE(VAL_RENDA_CONJUGE,0) " +
                               "+ COALESCE(VAL_RENDA_OUTRA,0)) > :RendaFamIni ");
            }
        }

        /// <summary>
        /// The correlated subquery returns the client's own code when the client is current owner
        /// of any vehicle of the chosen brand, and NULL otherwise, so the equality works as an
        /// existence test. The brand is reached through modelo and família within :Empresa.
        /// </summary>
        private static void FiltroMarcaVeiculo(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (request.ComboBoxMarca != null)
            {
                sqlGeral.Add(" FAT_CLIENTE.CLIENTE = " +
                             "(SELECT MAX(S.CLIENTE) " +
                             "FROM OFI_FICHA_PROPRIETARIO S, VEI_VEICULO V, " +
                             "VEI_MODELO MO, VEI_FAMILIA FA, GER_MARCA GE " +
                             "WHERE S.CLIENTE = FAT_CLIENTE.CLIENTE " +
                             "AND S.PROPRIETARIO_ATUAL = 'S' " +
                             "AND V.CHASSI = S.CHASSI " +
                             "AND MO.EMPRESA = :Empresa " +
                             "AND V.MODELO = MO.MODELO " +
                             "AND MO.EMPRESA = FA.EMPRESA " +
                             "AND MO.FAMILIA = FA.FAMILIA " +
                             "AND FA.MARCA = GE.MARCA " +
                             "AND GE.MARCA = :ComboBoxMarca ) ");
            }
        }

        /// <summary>
        /// Same existence test on current-owner vehicles whose modelo description starts with
        /// DescModelo; % is appended to the request value before binding.
        /// </summary>
        private static void FiltroModeloVeiculo(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (!string.IsNullOrEmpty(request.DescModelo))
            {
                request.DescModelo = request.DescModelo + "%";
                sqlGeral.Add(" FAT_CLIENTE.CLIENTE = " +
                             "(SELECT MAX(S.CLIENTE) " +
                             "FROM OFI_FICHA_PROPRIETARIO S, VEI_VEICULO V " +
                             "WHERE S.CLIENTE = FAT_CLIENTE.CLIENTE " +
                             "AND S.PROPRIETARIO_ATUAL = 'S' " +
                             "AND V.CHASSI = S.CHASSI " +
                             "AND V.MODELO IN (SELECT MODELO FROM VEI_MODELO " +
                             "WHERE EMPRESA = :Empresa" +
                             " AND DES_MODELO LIKE :DescModelo )) ");
            }
        }

        private static void FiltroVeiculoNovoUsado(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (request.TodosNovosUsados != null)
            {
                if (request.TodosNovosUsados.Value != 0)
                {
                    sqlGeral.Add(" FAT_CLIENTE.CLIENTE = " +
                                 "(SELECT MAX(S.CLIENTE) " +
                                 "FROM OFI_FICHA_PROPRIETARIO S, VEI_VEICULO V " +
                                 "WHERE S.CLIENTE = FAT_CLIENTE.CLIENTE " +
                                 "AND S.PROPRIETARIO_ATUAL = 'S' " +
                                 "AND V.CHASSI = S.CHASSI ");
                    switch (request.TodosNovosUsados)
                    {
                        case 1:
                            sqlGeral.Add(" AND V.NOVO_USADO = 'N') ");
                            break;

                        case 2:
                            sqlGeral.Add(" AND V.NOVO_USADO = 'U') ");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Year filter on the OFI_FICHA_SEGUIMENTO of current-owner vehicles. TipoAno 1 (Modelo)
        /// uses ANO_MODELO and any other value ANO_FABRICACAO; an end year gives an inclusive
        /// range, otherwise an exact match. Like the new/used filter, it spans two adjacent
        /// sqlGeral entries.
        /// </summary>
        private static void FiltroAnoVeiculo(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (!string.IsNullOrEmpty(request.AnoIniVeicC))
            {
                sqlGeral.Add(" FAT_CLIENTE.CLIENTE = " +
                             "(SELECT MAX(S.CLIENTE) " +
                             "FROM OFI_FICHA_PROPRIETARIO S, OFI_FICHA_SEGUIMENTO F " +
                             "WHERE S.CLIENTE = FAT_CLIENTE.CLIENTE " +
                             "AND S.PROPRIETARIO_ATUAL = 'S' " +
                             "AND S.CHASSI = F.CHASSI ");

                if (request.TipoAno != null && request.TipoAno.Value == 1)
                {
                    if (!string.IsNullOrEmpty(request.AnoFimVeicC))
                    {
                        sqlGeral.Add(" AND F.ANO_MODELO BETWEEN :AnoIniVeicC AND :AnoFimVeicC ) ");
                    }
                    else
                    {
                        sqlGeral.Add(" AND F.ANO_MODELO = :AnoIniVeicC) ");
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(request.AnoFimVeicC))
                    {
                        sqlGeral.Add(" AND F.ANO_FABRICACAO BETWEEN :AnoIniVeicC AND :AnoFimVeicC ) ");
                    }
                    else
                    {
                        sqlGeral.Add(" AND F.ANO_FABRICACAO = :AnoIniVeicC ) ");
                    }
                }
            }
        }

        /// <summary>
        /// Keeps clients with at least one FAT_CLIENTE_SEGMENTO row in the chosen segments.
        /// SQLHigenizaInParametroInt rewrites the request field before it is bound to :Segmento.
        /// </summary>
        private static void FiltroSegmentoCliente(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (!string.IsNullOrEmpty(request.Segmento))
            {
                request.Segmento = FENLEMEXUtils.SQLHigenizaInParametroInt(request.Segmento, "Segmento", ",", ",");
                sqlGeral.Add(" EXISTS (SELECT CLIENTE FROM FAT_CLIENTE_SEGMENTO\n" +
                             "                                 WHERE CLIENTE = FAT_CLIENTE.CLIENTE\n" +
                             "                                 AND SEGMENTO IN ( :Segmento )) ");
            }
        }

        /// <summary>
        /// Maps TopClientes, ClienteAtivo and ClienteBaixaAtividade to codes 1, 2 and 3 for
        /// CLASSIFICACAO_RENNOTIA.
        /// </summary>
        private static void FiltroClassificacaRennotia(CoonsultaSelecaoClientesRequest request, ref bool escolheu, List<string> sqlGeral)
        {
            var listaClassifRennotia = "(";
            if (request.TopClientes)
            {
                listaClassifRennotia = listaClassifRennotia + "1,";
            }

            if (request.ClienteAtivo)
            {
                listaClassifRennotia = listaClassifRennotia + "2,";
            }

            if (request.ClienteBaixaAtividade)
            {
                listaClassifRennotia = listaClassifRennotia + "3,";
            }

            if (listaClassifRennotia.Length > 1)
            {
                // TrimEnd removes the trailing comma before closing, so '(1,2,' becomes '(1,2)'.
                listaClassifRennotia = listaClassifRennotia.TrimEnd(',') + ")";
            }

            // Codes are unquoted digits here: one code gives "(1)" (3), two give "(1,2)" (5) and
            // all three give "(1,2,3)" (7). Any non-empty selection passes the < 12 test and
            // filters CLASSIFICACAO_RENNOTIA. Only an empty selection sets escolheu.
            if (listaClassifRennotia.Length > 1 && listaClassifRennotia.Length < 12)
            {
                sqlGeral.Add("CLASSIFICACAO_RENNOTIA IN " + listaClassifRennotia + " ");
            }
            else
            {
                escolheu = true;
            }
        }

        /// <summary>
        /// REGIAO column against an IN list bound as :Regiao after the request field is rewritten.
        /// </summary>
        private void FiltroRegiaoCliente(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (!string.IsNullOrEmpty(request.Regiao))
            {
                request.Regiao = FENLEMEXUtils.SQLHigenizaInParametroInt(request.Regiao, "Regiao", ",", ",");
                sqlGeral.Add(" REGIAO IN ( :Regiao ) ");
            }
        }

        /// <summary>
        /// RgpTipoEndereco 1 ('Endereço 2') filters the cobrança columns; 0, any other value or no
        /// value filters the entrega columns.
        /// </summary>
        private static void FiltroEndereco(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (request.RgpTipoEndereco != null)
            {
                if (request.RgpTipoEndereco.Value == 1)
                {
                    FiltraEndereco2Cliente(request, sqlGeral);
                }
                else
                {
                    FiltraEndereco1Cliente(request, sqlGeral);
                }
            }
            else
            {
                FiltraEndereco1Cliente(request, sqlGeral);
            }
        }

        /// <summary>
        /// City is a prefix match with % appended to CidadeCli; CEP, UF and bairro are exact
        /// matches.
        /// </summary>
        private static void FiltraEndereco1Cliente(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (!string.IsNullOrEmpty(request.CidadeCli))
            {
                request.CidadeCli = request.CidadeCli + "%";
                sqlGeral.Add(" MUNICIPIO_ENTREGA LIKE :CidadeCli ");
            }

            if (!string.IsNullOrEmpty(request.Cep))
            {
                sqlGeral.Add(" CEP_ENTREGA = :Cep ");
            }

            if (!string.IsNullOrEmpty(request.UfCli))
            {
                sqlGeral.Add(" UF_ENTREGA = :UfCli ");
            }

            if (!string.IsNullOrEmpty(request.Bairro))
            {
                sqlGeral.Add(" BAIRRO_ENTREGA = :Bairro ");
            }
        }

        private static void FiltraEndereco2Cliente(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (!string.IsNullOrEmpty(request.CidadeCli))
            {
                // Same prefix rule, applied to the cobrança city column.
                request.CidadeCli = request.CidadeCli + "%";
                sqlGeral.Add(" MUNICIPIO_COBRANCA LIKE :CidadeCli ");
            }

            if (!string.IsNullOrEmpty(request.Cep))
            {
                sqlGeral.Add(" CEP_COBRANCA = :Cep ");
            }

            if (!string.IsNullOrEmpty(request.UfCli))
            {
                sqlGeral.Add(" UF_COBRANCA = :UfCli ");
            }

            if (!string.IsNullOrEmpty(request.Bairro))
            {
                sqlGeral.Add(" BAIRRO_COBRANCA = :Bairro ");
            }
        }

        /// <summary>
        /// Uses the separate FAT_CLIENTE_REGIAO table, not the REGIAO column that
        /// FiltroRegiaoCliente filters.
        /// </summary>
        private static void FiltroRegioesVenda(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (!string.IsNullOrEmpty(request.RegiaoVenda))
            {
                request.RegiaoVenda = FENLEMEXUtils.SQLHigenizaInParametroInt(request.RegiaoVenda, "RegiaoVenda", ",", ",");
                sqlGeral.Add(" exists (Select CLIENTE from FAT_CLIENTE_REGIAO\n" +
                             "                           where CLIENTE = FAT_CLIENTE.CLIENTE\n" +
                             "                             and REGIAO in ( :RegiaoVenda )) ");
            }
        }

        /// <summary>
        /// Events are looked up within :Empresa only, not per revenda.
        /// </summary>
        private static void FiltroListaEventos(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (!string.IsNullOrEmpty(request.ListaEventos))
            {
                // SQLHigenizaInParametroInt rewrites the request field before it is bound to
                // :ListaEventos.
                request.ListaEventos = FENLEMEXUtils.SQLHigenizaInParametroInt(request.ListaEventos, "ListaEventos", ",", ",");
                sqlGeral.Add(" EXISTS (SELECT CLIENTE FROM FAT_CLIENTE_EVENTOS\n" +
                             "                          WHERE EMPRESA = :Empresa\n" +
                             "                            AND CLIENTE = FAT_CLIENTE.CLIENTE\n" +
                             "                            AND EVENTO  in ( :ListaEventos )) ");
            }
        }

        /// <summary>
        /// MAILING column against an IN list bound as :Mailing.
        /// </summary>
        private static void FiltroMailing(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (!string.IsNullOrEmpty(request.Mailing))
            {
                request.Mailing = FENLEMEXUtils.SQLHigenizaInParametroInt(request.Mailing, "Mailing", ",", ",");
                sqlGeral.Add("MAILING IN ( :Mailing ) ");
            }
        }

        private static void FiltroCategoriaCliente(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            // A single category, bound by name.
            if (request.ComboBoxCategoriaCliente != null)
            {
                sqlGeral.Add("CATEGORIA = :ComboBoxCategoriaCliente ");
            }
        }

        /// <summary>
        /// Credit limits are inlined as literals with two decimals and a dot separator: 1500.5
        /// becomes 1500.50. A value within 0.00001 of zero counts as not filled. Both bounds give
        /// BETWEEN, only the start gives &gt;=, only the end gives &lt;=.
        /// </summary>
        private static void FiltroLimiteCretido(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (request.CreditoIni != null && Math.Abs(Convert.ToDouble(request.CreditoIni)) > 0.00001)
            {
                if (request.CreditoFim != null && Math.Abs(Convert.ToDouble(request.CreditoFim)) > 0.00001)
                {
                    // The Replace keeps the numeric literal valid when the current culture writes
                    // a decimal comma.
                    sqlGeral.Add($"LIMITE_CREDITO BETWEEN {request.CreditoIni.Value.ToString("F2").Replace(',', '.')}\n" +
                                 $"                                                     and {request.CreditoFim.Value.ToString("F2").Replace(',', '.')} ");
                }
                else
                {
                    sqlGeral.Add("LIMITE_CREDITO >= " + request.CreditoIni.Value.ToString("F2").Replace(',', '.'));
                }
            }
            else
            {
                if (request.CreditoFim != null)
                {
                    if (Math.Abs(Convert.ToDouble(request.CreditoFim)) > 0.00001)
                    {
                        sqlGeral.Add("LIMITE_CREDITO <= " + request.CreditoFim.Value.ToString("F2").Replace(',', '.'));
                    }
                }
            }
        }

        /// <summary>
        /// Quoted codes T, C and D. One or two ticked give a clause, e.g. "('T','D')" (9
        /// characters). All three give "('T','C','D')" (13 characters), which fails the &lt; 12
        /// test, so no clause is added and escolheu is set, as it is when none is ticked.
        /// </summary>
        private static void FiltroTipoDependente(CoonsultaSelecaoClientesRequest request, ref bool escolheu, List<string> sqlGeral)
        {
            string listaTipoDependente = "(";
            if (request.Titular)
            {
                listaTipoDependente = listaTipoDependente + "'T',";
            }

            if (request.Conjuge)
            {
                listaTipoDependente = listaTipoDependente + "'C',";
            }

            if (request.Dependente)
            {
                listaTipoDependente = listaTipoDependente + "'D',";
            }

            if (listaTipoDependente.Length > 1)
            {
                // Same trailing-comma removal as the other checkbox groups.
                listaTipoDependente = listaTipoDependente.TrimEnd(',') + ")";
            }

            if (listaTipoDependente.Length > 1 && listaTipoDependente.Length < 12)
            {
                sqlGeral.Add("TIPO_DEPENDENTE IN " + listaTipoDependente + " ");
            }
            else
            {
                escolheu = true;
            }
        }

        /// <summary>
        /// Quoted codes '0' to '5' for credit blocking, each adding 4 characters. One to three
        /// codes stay under 14, e.g. "('0','1','2')" is 13, and become a clause. Four or more
        /// codes, or none, add no clause and set escolheu instead.
        /// </summary>
        private static void FiltroCreditoCliente(CoonsultaSelecaoClientesRequest request, ref bool escolheu, List<string> sqlGeral)
        {
            string listaBloqueioClie = "(";
            if (request.SemBloqueio)
            {
                listaBloqueioClie = listaBloqueioClie + "'0',";
            }

            if (request.CreditoNormal)
            {
                listaBloqueioClie = listaBloqueioClie + "'1',";
            }

            if (request.ConsultarAntes)
            {
                listaBloqueioClie = listaBloqueioClie + "'2',";
            }

            if (request.CreditoSuspenso)
            {
                listaBloqueioClie = listaBloqueioClie + "'3',";
            }

            if (request.Advogado)
            {
                listaBloqueioClie = listaBloqueioClie + "'4',";
            }

            if (request.VendaSuspensa)
            {
                listaBloqueioClie = listaBloqueioClie + "'5',";
            }

            if (listaBloqueioClie.Length > 1)
            {
                listaBloqueioClie = listaBloqueioClie.TrimEnd(',') + ")";
            }

            if (listaBloqueioClie.Length > 1 && listaBloqueioClie.Length < 14)
            {
                sqlGeral.Add("BLOQUEIO_CREDITO IN " + listaBloqueioClie + " ");
            }
            else
            {
                escolheu = true;
            }
        }

        /// <summary>
        /// VIP flag, indicating user and indication date filters, each applied independently of the
        /// others.
        /// </summary>
        private static void FiltroClientesVip(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (request.ClienteVIP)
            {
                sqlGeral.Add(" CLIENTE_VIP = 'S' ");
            }

            if (request.UsuarioIndicouVIP?.Length > 1)
            {
                // Drops the last two characters of the supplied value before binding; for example,
                // 'ABCDE' becomes 'ABC'. Null values and values of length 0 or 1 skip this filter.
                request.UsuarioIndicouVIP = request.UsuarioIndicouVIP[..(request.UsuarioIndicouVIP.Length - 2)].ToString();
                sqlGeral.Add("USU_INDICOU_VIP IN ( :UsuarioIndicouVIP ) ");
            }

            // The date range applies only when both VIP dates are given; both are truncated to
            // their dates before binding.
            if (request.ClassClienteVipIni != null)
            {
                if (request.ClassClienteVipFim != null)
                {
                    request.ClassClienteVipIni = request.ClassClienteVipIni.Value.Date;
                    request.ClassClienteVipFim = request.ClassClienteVipFim.Value.Date;
                    
                    if (request.ClassClienteVipFim != null)
                    {
                        sqlGeral.Add(" DTA_INDICACAO_VIP between :ClassClienteVipIni\n" +
                                     "                                                             and :ClassClienteVipFim ");
                    }
                    else
                    {
                        sqlGeral.Add(" DTA_INDICACAO_VIP >= :ClassClienteVipIni ");
                    }
                }
            }
        }

        /// <summary>
        /// Either bound triggers the filter. Both values are truncated to their dates, and the
        /// presence of the end date decides between BETWEEN and an open-ended &gt;=.
        /// </summary>
        private static void FiltroDataClassificacao(CoonsultaSelecaoClientesRequest request, List<string> sqlGeral)
        {
            if (request.ClassClienteIni != null || request.ClassClienteFim != null)
            {
                request.ClassClienteIni = request.ClassClienteIni?.Date;
                request.ClassClienteFim = request.ClassClienteFim?.Date;

                if (request.ClassClienteFim != null)
                {
                    sqlGeral.Add(" DTA_INCLUSAO_ESPECIAL between :ClassClienteIni\n" +
                                 "                                                                  and :ClassClienteFim ");
                }
                else
                {
                    sqlGeral.Add(" DTA_INCLUSAO_ESPECIAL >= :ClassClienteIni ");
                }
            }
        }

        /// <summary>
        /// Quoted codes N, E, P, 1, 2 and 3. Up to five ticked stay under 24 characters (five give
        /// 21) and become a TIPOCLI IN clause. All six give 25, so no clause is added and escolheu
        /// is set. ValidaCamposClientes already rejects the case with none ticked.
        /// </summary>
        private static void FiltroTipoCliente(CoonsultaSelecaoClientesRequest request, ref bool escolheu, List<string> sqlGeral)
        {
            string listaTipoClie = "(";
            if (request.Normal)
            {
                listaTipoClie = listaTipoClie + "'N',";
            }

            if (request.Especial)
            {
                listaTipoClie = listaTipoClie + "'E',";
            }

            if (request.Prospeccao)
            {
                listaTipoClie = listaTipoClie + "'P',";
            }

            if (request.Ouro)
            {
                listaTipoClie = listaTipoClie + "'1',";
            }

            if (request.Prata)
            {
                listaTipoClie = listaTipoClie + "'2',";
            }

            if (request.Bronze)
            {
                listaTipoClie = listaTipoClie + "'3',";
            }

            if (listaTipoClie.Length > 1)
            {
                listaTipoClie = listaTipoClie.TrimEnd(',') + ")";
            }

            if (listaTipoClie.Length < 24)
            {
                sqlGeral.Add("TIPOCLI IN " + listaTipoClie + " ");
            }
            else
            {
                escolheu = true;
            }
        }

        /// <summary>
        /// Quoted codes F, J and O. One or two ticked stay under 12 (two give 9) and filter FISJUR.
        /// All three give 13, add nothing and set escolheu. ValidaCamposClientes guarantees at
        /// least one is ticked.
        /// </summary>
        private static void FiltroTipoPessoa(CoonsultaSelecaoClientesRequest request, ref bool escolheu, List<string> sqlGeral)
        {
            string listaTipoPessoa = "(";
            if (request.FisicaCli)
            {
                listaTipoPessoa = listaTipoPessoa + "'F',";
            }

            if (request.JuridicaCli)
            {
                listaTipoPessoa = listaTipoPessoa + "'J',";
            }

            if (request.OutrasCli)
            {
                listaTipoPessoa = listaTipoPessoa + "'O',";
            }

            if (listaTipoPessoa.Length > 1)
            {
                listaTipoPessoa = listaTipoPessoa.TrimEnd(',') + ")";
            }

            if (listaTipoPessoa.Length < 12)
            {
                sqlGeral.Add("FISJUR IN  " + listaTipoPessoa + " ");
            }
            else
            {
                escolheu = true;
            }
        }

        /// <summary>
        /// Rejects inputs the SQL builders cannot express. These are anniversary or foundation
        /// ranges spanning two months (the filters compare a single month), no person type, no
        /// client type, and a full OS closing range without TipoData. The checks run in this order
        /// and the first failure throws.
        /// </summary>
        private void ValidaCamposClientes(CoonsultaSelecaoClientesRequest request)
        {
            if (request.AniversarioIni != null)
            {
                if (request.AniversarioFim != null)
                {
                    // Only the month is compared, so 28 Feb to 3 Mar fails, while 1 Jan of one
                    // year to 31 Jan of another passes.
                    if (request.AniversarioIni.Value.Month != request.AniversarioFim.Value.Month)
                    {
                        throw new BeltaroException("Data de Aniversário Inicial deve estar no " + Environment.NewLine + "\n" +
                                                "                                          mesmo mês da Data de Aniversário Final.");
                    }
                }
            }

            // Contact-person dates follow the same one-month rule.
            if (request.PessoaContatoAniverIni != null)
            {
                if (request.PessoaContatoAniverFim != null)
                {
                    if (request.PessoaContatoAniverIni.Value.Month != request.PessoaContatoAniverFim.Value.Month)
                    {
                        throw new BeltaroException("Data de Aniversário Inicial deve estar no " + Environment.NewLine + "\n" +
                                                "                                          mesmo mês da Data de Aniversário Final.");

                    }
                }
            }

            if (request.FundacaoIni != null)
            {
                if (request.FundacaoFim != null)
                {
                    if (request.FundacaoIni.Value.Month != request.FundacaoFim.Value.Month)
                    {
                        throw new BeltaroException("Data de Fundação Inicial deve estar no " + Environment.NewLine + "\n" +
                                                "                                          mesmo mês da Data de Fundação Final.");

                    }
                }
            }

            // With none ticked, FiltroTipoPessoa would add the bare text 'FISJUR IN (' because its
            // list stays '('. This check prevents that.
            if (!request.FisicaCli && !request.JuridicaCli && !request.OutrasCli)
            {
                throw new BeltaroException("Pelo menos um tipo de pessoa deve estar selecionado.");
            }

            // TipoData is required only when both closing dates are given.
            if (request.FechaOsIni != null)
            {
                if (request.FechaOsFim != null)
                {
                    if (request.TipoData == null)
                    {
                        throw new BeltaroException("Informe o campo Encerramento / Conclusão.");
                    }
                }
            }

            // Same guard for FiltroTipoCliente, whose list would otherwise stay '('.
            if (!request.Normal && !request.Especial && !request.Prospeccao && !request.Ouro && !request.Prata && !request.Bronze)
            {
                throw new BeltaroException("Pelo menos um tipo de cliente deve estar selecionado.");
            }
        }

        /// <summary>
        /// Extracts the code from combo text of the form '[...]'. If the bracket content has a dot,
        /// only the part after the first dot is kept. Example: '[01.25] Foo' has ']' at 6,
        /// Substring(1, 5) gives '01.25', and the result is '25'. Text without ']', or starting
        /// with ']', is returned unchanged; null or empty gives an empty string.
        /// </summary>
        public string BuscaCodigoComboBox(string valorComboBox)
        {
            var valorComboBoxEditado = string.Empty;
            if (!string.IsNullOrEmpty(valorComboBox))
            {
                valorComboBoxEditado = valorComboBox;
                int fimLimite = valorComboBoxEditado.IndexOf(']') + 1;
                if (fimLimite > 1)
                {
                    valorComboBoxEditado = valorComboBoxEditado.Substring(1, fimLimite - 2);
                    var ponto = valorComboBoxEditado.IndexOf('.');
                    if (ponto >= 0)
                    {
                        valorComboBoxEditado = valorComboBoxEditado.Substring(ponto + 1, valorComboBoxEditado.Length - (ponto + 1));
                    }
                }
            }

            return valorComboBoxEditado;
        }

        /// <summary>
        /// Turns a list of found clients into a stored selection plus the data shown on screen. The
        /// header is written first, then one CAC_CLIENTE_SEL row per client. Both follow-up queries
        /// read those rows back by the new number with pasta 0, and PovoaCliente groups the
        /// results.
        /// </summary>
        public DadosSelecaoClientes ExibeSelecao(ExibeSelecaoModel model, CoonsultaSelecaoClientesRequest filtros, List<ClientesSelecionadosResult> clientesSelecao)
        {
            // The last stored selection number for this empresa and revenda plus 1 becomes the
            // number of this selection.
            long ultimaSelecaoMais1 = new CacClienteSelModulo().ObterUltimaSelecao(new CacClienteSelBaseModel { Empresa = model.VEmpresa, Revenda = model.VRevenda }) + 1;

            // Usuario and PastaSelecao are 0. The header is only created when no CAC_SELECAO row
            // with this number already exists.
            GravaSelecaoSimplificado(new GravaSelecaoRequest
            {
                Empresa = model.VEmpresa,
                Revenda = model.VRevenda,
                Usuario = 0,
                PastaSelecao = 0,
                Selecao = ultimaSelecaoMais1,
                SoSalva = true,
                PossibilidadeSms = 'N',
                DesSelecao = model.NomeSelecao,
                TipoSelecao = 'C',
                EmpresaMostraSelecao = model.VEmpresa
            });

            // One insert per client, each through a new module instance. Excluido 'N' and Contador
            // 1 mark a fresh, active entry.
            foreach (var cliente in clientesSelecao)
            {
                new CacClienteSelModulo().CriaRegistroCacClienteSel(new CacClienteSelModel
                {
                    Empresa = model.VEmpresa, Revenda = model.VRevenda, PastaSelecao = 0, Cliente = cliente.Cliente,
                    Selecao = ultimaSelecaoMais1, Excluido = 'N', Contador = 1
                });
            }

            // Reads back the rows just inserted, so it must run after the inserts above.
            RetornaDadosClientes(model, filtros, ultimaSelecaoMais1, out var dtsClientes);

            var dtsClientesReparosPendentes = RetornaReparosPendentes(model, ultimaSelecaoMais1);

            // Splits the client codes into comma lists that PovoaCliente binds as IN parameters.
            RetornaTiposClientes(clientesSelecao, out var filtroCliente, out var filtroClientePf, out var filtroClientePj);

            return PovoaCliente(new PovoaClientesModel
            {
                Empresa = model.VEmpresa,
                Revenda = model.VRevenda,
                PastaSelecao = 0,
                TipoSelecao = model.VTipoSelecao,
                FiltroCliente = filtroCliente,
                FiltroClientePf = filtroClientePf,
                FiltroClientePj = filtroClientePj,
                Selecao = ultimaSelecaoMais1
            },
                dtsClientes, dtsClientesReparosPendentes);
        }

        /// <summary>
        /// Builds three comma lists without spaces: all clients, non-jurídica clients and jurídica
        /// clients. Any FisJur other than 'J' (F, O or empty) goes to the PF list. Example: 10 F,
        /// 20 J and 30 O give '10,20,30', '10,30' and '20'.
        /// </summary>
        private static void RetornaTiposClientes(List<ClientesSelecionadosResult> clientesSelecao, out string filtroCliente, out string filtroClientePf, out string filtroClientePj)
        {
            var builderCliente = new StringBuilder();
            var builderClientePF = new StringBuilder();
            var builderClientePJ = new StringBuilder();

            foreach (var cliente in clientesSelecao)
            {
                if (builderCliente.Length == 0)
                {
                    builderCliente.Append(cliente.Cliente);
                }
                else
                {
                    builderCliente.Append(',').Append(cliente.Cliente);
                }

                if (cliente.FisJur == "J")
                {
                    if (builderClientePJ.Length == 0)
                    {
                        builderClientePJ.Append(cliente.Cliente);
                    }
                    else
                    {
                        builderClientePJ.Append(',').Append(cliente.Cliente);
                    }
                }
                else
                {
                    if (builderClientePF.Length == 0)
                    {
                        builderClientePF.Append(cliente.Cliente);
                    }
                    else
                    {
                        builderClientePF.Append(',').Append(cliente.Cliente);
                    }
                }
            }

            filtroCliente = builderCliente.ToString();
            filtroClientePf = builderClientePF.ToString();
            filtroClientePj = builderClientePJ.ToString();
        }

        /// <summary>
        /// Pending repairs stored for this selection in pasta 0, with the client's name.
        /// ValidaUtilizacaoReparoPendente uses them for R selections without a campaign.
        /// </summary>
        private List<BuscaSelecaoClientesResult> RetornaReparosPendentes(ExibeSelecaoModel model, long ultimaSelecao)
        {
            string sql = " select RPS.CLIENTE Cliente,   \n" +
                         "                         RPS.CHASSI Chassi,        \n" +
                         "                         CL.NOME Nome,           \n" +
                         "                         RPS.EMPRESA Empresa,       \n" +
                         "                         RPS.REVENDA Revenda,       \n" +
                         "                         RPS.EMPRESA_ORIGEM EmpresaOrigem,\n" +
                         "                         RPS.REVENDA_ORIGEM RevendaOrigem,\n" +
                         "                         RPS.CONTATO NroContato       \n" +
                         "                       from  CAC_REPARO_PEND_SEL RPS,\n" +
                         "                             FAT_CLIENTE         CL  \n" +
                         "                       where CL.CLIENTE = RPS.CLIENTE\n" +
                         "                       and   RPS.EMPRESA       = :VEmpresa\n" +
                         "                       and   RPS.REVENDA       = :VRevenda\n" +
                         "                       and   RPS.PASTA_SELECAO = :VPasta\n" +
                         "                       and   RPS.SELECAO       = :VSelecao  ";

            // Pasta is fixed at 0, matching the rows ExibeSelecao writes.
            return DbContext.ObterLista<BuscaSelecaoClientesResult>(sql, new
            {
                VPasta = 0,
                VEmpresa = model.VEmpresa,
                VRevenda = model.VRevenda,
                VSelecao = ultimaSelecao
            });
        }

        /// <summary>
        /// Reads the stored selection rows with client, PF/PJ and first-contact data. Ordem comes
        /// from ROW_NUMBER over the name on SQL Server and from ROWNUM on Oracle, and
        /// TotDuplicatasPendentes is always 0. CgcCpf is the CPF for F clients and the CGC
        /// otherwise, or '0' when missing.
        /// </summary>
        private void RetornaDadosClientes(ExibeSelecaoModel model, CoonsultaSelecaoClientesRequest filtros, long ultimaSelecao, out List<BuscaSelecaoClientesResult> dtsClientes)
        {
            string sql;
            var isSqlServer = DbContext.IsSqlServer();
            string totalDuplicatas = " cast(0 as numeric(17,2)) TotDuplicatasPendentes ";

            if (isSqlServer)
            {
                sql = " , ROW_NUMBER() OVER(ORDER BY CL.NOME) AS Ordem ";
            }
            else
            {
                sql = " , ROWNUM Ordem ";
            }

            sql = $"  SELECT CL.NOME Nome, \n" +
                  "                              CL.FISJUR Fisjur,\n" +
                  "                                CS.PASTA_SELECAO PastaSelecao,\n" +
                  "                                CS.SELECAO Selecao,\n" +
                  "                                CS.EXCLUIDO Excluido,\n" +
                  "                                CS.RESPOSTA Resposta,\n" +
                  "                                CS.USUARIO Usuario,\n" +
                  "                                CS.OBSERVACAO Observacao,\n" +
                  "                                CS.NRO_TENTATIVAS NroTentativas,\n" +
                  "                                CS.DTA_TENTATIVA1 DtaTentativa1,\n" +
                  "                                CS.DTA_TENTATIVA2 DtaTentativa2,\n" +
                  "                                CS.DTA_TENTATIVA3 DtaTentativa3,\n" +
                  "                                CS.EMPRESA_ORIGEM EmpresaOrigem,\n" +
                  "                                CS.REVENDA_ORIGEM RevendaOrigem,\n" +
                  "                                CS.CHASSI Chassi,\n" +
                  "                                CS.EMAIL_ENVIADO EmailEnviado,\n" +
                  "                                CS.CHAVE_SELECIONADA ChaveSelecionada,\n" +
                  "                                CS.EMPRESA_VENDEDOR EmpresaVendedor,\n" +
                  "                                CS.REVENDA_VENDEDOR RevendaVendedor,\n" +
                  "                                CS.VENDEDOR Vendedor,\n" +
                  "                                CS.CONTADOR Contador,\n" +
                  "                                CS.TIPO_REVISAO_SERVICO TipoRevisaoServico,\n" +
                  "                                                  case when CL.FISJUR = 'F'\n" +
                  "                                                     then COALESCE(cast(PF.CPF as varchar(11)), '0') \n" +
                  "                                                     else COALESCE(CAST(PJ.CGC AS varchar(14)), '0') \n" +
                  "                                                     end  CgcCpf, \n" +
                  "                                                  CL.CLIENTE Cliente, \n" +
                  "                                                  CL.LOGRADOURO_ENTREGA LogradouroEntrega,\n" +
                  "                                                  CL.BAIRRO_ENTREGA BairroEntrega,\n" +
                  "                                                  CL.CEP_ENTREGA CepEntrega,\n" +
                  "                                                  CL.MUNICIPIO_ENTREGA MunicipioEntrega,\n" +
                  "                                                  CL.UF_ENTREGA UfEntrega,\n" +
                  "                                                  PF.SEXO Sexo, \n" +
                  "                                                  PF.DDD_COMERCIAL DddComercial,\n" +
                  "                                                  PF.TELEFONE_COMERCIAL TelefoneComercial, \n" +
                  "                                                  CL.CELULAR Celular, \n" +
                  "                                                  CL.DDD_FAX DddFax, \n" +
                  "                                                  CL.FAX Fax, \n" +
                  "                                                  CL.DDD_CELULAR DddCelular,\n" +
                  "                                                     CL.E_MAIL_CASA EMailCasa,\n" +
                  "                                                  CL.E_MAIL_TRABALHO EMailTrabalho, \n" +
                  "                                                  CL.CATEGORIA Categoria,\n" +
                  "                                                  COALESCE(CAST(PJ.RAMO_ATIVIDADE AS NUMERIC(3)),0) + COALESCE(PF.RAMO_ATIVIDADE, 0) RamoAtividade, \n" +
                  "                                                     CL.DTA_ULTIMO_MOVIMENTO DtaUltimoMovimento, \n" +
                  "                                                  FCC.DTA_NASCIMENTO DtaNascimento,  \n" +
                  "                                                  FCC.NRO_CONTATO NroContato, \n" +
                  $"                                                      {totalDuplicatas}\n" +
                  $"                                                      {sql}\n" +
                  "                                                      FROM CAC_CLIENTE_SEL CS                                                  \n" +
                  "                                                                INNER JOIN FAT_CLIENTE CL ON (CS.CLIENTE = CL.CLIENTE)               \n" +
                  "                                                                LEFT OUTER JOIN FAT_PESSOA_FISICA PF ON (CL.CLIENTE = PF.CLIENTE)    \n" +
                  "                                                                LEFT OUTER JOIN FAT_PESSOA_JURIDICA PJ ON (CL.CLIENTE = PJ.CLIENTE)  \n" +
                  "                                                                LEFT OUTER JOIN FAT_CLIENTE_CONTATO FCC ON (CL.CLIENTE = FCC.CLIENTE " +
                                                                                        "AND FCC.NRO_CONTATO = '1')";

            // The contact-birthday text is appended right after the ON condition of the
            // FAT_CLIENTE_CONTATO left join. It therefore narrows which contact row is joined, not
            // which clients are returned.
            sql = FiltroDtaAniversarioSelecao(filtros, out _, out _, out _, isSqlServer, sql);

            // Rows marked EXCLUIDO 'S' are hidden; empresa, revenda, pasta and number identify the
            // selection just written.
            sql += " WHERE  CS.EMPRESA       = :VEmpresa\n" +
                             "                             AND    CS.REVENDA       = :VRevenda\n" +
                             "                             AND    CS.PASTA_SELECAO = :VPasta\n" +
                             "                             AND    CS.SELECAO       = :VSelecao \n" +
                             "                             AND    CS.EXCLUIDO     <> 'S' ";

            // For selection types S and R, ExibirClientesNaoAgendados limits the rows to clients
            // with a CAC_VEICULO_SEL row marked AGENDOU 'M'.
            if (model.VTipoSelecao == 'S' || model.VTipoSelecao == 'R')
            {
                if (filtros.ExibirClientesNaoAgendados)
                {
                    sql = sql + " AND  CS.CLIENTE IN (SELECT CLIENTE\n" +
                                        "                                        FROM   CAC_VEICULO_SEL\n" +
                                        "                                        WHERE  AGENDOU = 'M') ";
                }
            }

            // ORDER BY 1 sorts by the first column, CL.NOME.
            sql = sql + " ORDER BY 1";

            dtsClientes = DbContext.ObterLista<BuscaSelecaoClientesResult>(sql, new
            {
                VPasta = 0,
                VEmpresa = model.VEmpresa,
                VRevenda = model.VRevenda,
                VSelecao = ultimaSelecao
            });
        }

        /// <summary>
        /// Adds the contact-birthday condition only when both dates are set, mirroring
        /// FiltroDataAniversarioPessoaContato. The out values are the padded month and day strings.
        /// </summary>
        private static string FiltroDtaAniversarioSelecao(CoonsultaSelecaoClientesRequest filtros, out string pContatoMesSel,
            out string pContatoDiaSelFim, out string pContatoDiaSelIni, bool bancoDadosSqlServer, string sql)
        {
            pContatoMesSel = string.Empty;
            pContatoDiaSelFim = string.Empty;
            pContatoDiaSelIni = string.Empty;

            if (filtros.PessoaContatoAniverIni != null)
            {
                if (filtros.PessoaContatoAniverFim != null)
                {
                    RetornaDatasNascimento(filtros, out pContatoMesSel, out pContatoDiaSelFim, out pContatoDiaSelIni);

                    sql = RealizaFiltroDataAniversario(filtros, pContatoMesSel, pContatoDiaSelFim, pContatoDiaSelIni, bancoDadosSqlServer,
                        sql);
                }
            }

            return sql;
        }

        /// <summary>
        /// Month and day strings are compared as quoted literals on both databases. The caller
        /// guarantees both dates, so the first branch with BETWEEN is the one taken.
        /// </summary>
        private static string RealizaFiltroDataAniversario(CoonsultaSelecaoClientesRequest filtros, string pContatoMesSel,
            string pContatoDiaSelFim, string pContatoDiaSelIni, bool bancoDadosSqlServer, string sql)
        {
            if (filtros.PessoaContatoAniverIni != null || filtros.PessoaContatoAniverFim != null)
            {
                if (bancoDadosSqlServer)
                {
                    sql = sql + " and MONTH (FCC.DTA_NASCIMENTO) = '" + pContatoMesSel + "' ";
                }
                else
                {
                    sql = sql + " and TO_CHAR(FCC.DTA_NASCIMENTO, 'MM') = '" + pContatoMesSel + "' ";
                }

                if (filtros.PessoaContatoAniverFim != null)
                {
                    if (bancoDadosSqlServer)
                    {
                        sql = sql + $" and DAY (FCC.DTA_NASCIMENTO) BETWEEN \n" +
                                    $"                                             '{pContatoDiaSelIni}' \n" +
                                    $"                                    and  '{pContatoDiaSelFim}' ";
                    }
                    else
                    {
                        sql = sql + $" and TO_CHAR(FCC.DTA_NASCIMENTO, 'DD') BETWEEN \n" +
                                    $"                                             '{pContatoDiaSelIni}' \n" +
                                    $"                                    and  '{pContatoDiaSelFim}' ";
                    }
                }
            }
            else
            {
                if (bancoDadosSqlServer)
                {
                    sql = sql + " and DAY (FCC.DTA_NASCIMENTO) = '" + pContatoDiaSelIni + "' ";
                }
                else
                {
                    sql = sql + " and TO_CHAR(FCC.DTA_NASCIMENTO, 'DD') = '" + pContatoDiaSelIni + "' ";
                }
            }

            return sql;
        }

        /// <summary>
        /// Same padding as ObtemDatasAniversarioIniciais: 4 July gives '07' and '04'.
        /// </summary>
        private static void RetornaDatasNascimento(CoonsultaSelecaoClientesRequest filtros, out string pContatoMesSel, out string pContatoDiaSelFim, out string pContatoDiaSelIni)
        {
            pContatoMesSel = filtros.PessoaContatoAniverIni.Value.Month.ToString();
            if (pContatoMesSel.Length == 1)
            {
                pContatoMesSel = "0" + pContatoMesSel;
            }

            pContatoDiaSelIni = filtros.PessoaContatoAniverIni.Value.Day.ToString();
            if (pContatoDiaSelIni.Length == 1)
            {
                pContatoDiaSelIni = "0" + pContatoDiaSelIni;
            }

            pContatoDiaSelFim = filtros.PessoaContatoAniverFim.Value.Day.ToString();
            if (pContatoDiaSelFim.Length == 1)
            {
                pContatoDiaSelFim = "0" + pContatoDiaSelFim;
            }
        }

        /// <summary>
        /// Loads everything the result grid needs for the selection's clients and groups it per
        /// client. PF and PJ rows come first; contacts, references, open-contact counts and
        /// vehicles are loaded only when there is a client list, and sellers always. Groups are
        /// keyed by the client codes in the PF and PJ rows, and each group filters the other lists
        /// by that code.
        /// </summary>
        public DadosSelecaoClientes PovoaCliente(PovoaClientesModel model, List<BuscaSelecaoClientesResult> dtsClientes, List<BuscaSelecaoClientesResult> dtsClientesReparosPendentes)
        {
            var sql = string.Empty;
            var veiculosCliente = new List<RetornaDadosVeiculoCliente>();
            var referenciasCliente = new List<RetornaReferenciaCliente>();
            var listaFatClienteVendedor = new List<FatClienteVendedorModel>();
            var listaColunasTabelaVeiculos = new List<ListaColunasTabelaVeiculos>();

            var dadosAgrupados = new DadosPovoaClientes
            {
                ClientesJuridicos = new List<RetornaDadosCliente>(),
                ClientesFisicos = new List<RetornaDadosCliente>(),
                DadosVeiculos = new List<RetornaDadosVeiculoCliente>(),
                DadosClienteContato = new List<FatClienteContatoModel>(),
                DadosFatClienteVendedor = new List<FatClienteVendedorModel>(),
                DadosReferenciaCliente = new List<RetornaReferenciaCliente>(),
                DadosContatosAbertos = new List<RetornaConbtatosAbertos>(),
                DadosClientes = new List<BuscaSelecaoClientesResult>(),
                DadosClientesReparospendentes = new List<BuscaSelecaoClientesResult>()
            };

            var retorno = new DadosSelecaoClientes();

            // sql only carries the last statement text between these helpers and is not read
            // afterwards.
            RetornaClientesPfEPj(model.FiltroClientePj, model.FiltroClientePf, ref sql, dadosAgrupados);

            if (!string.IsNullOrEmpty(model.FiltroCliente))
            {
                RetornaInformacoesFatClienteContato(dadosAgrupados, model.FiltroCliente, out sql);

                RetornaInformacoesFatClienteReferencia(model.FiltroCliente, out sql, out referenciasCliente);

                RetornaTotalContatosClientes(model.FiltroCliente, dadosAgrupados);

                // Vehicles depend on the selection type: C, Q, L, T, P and M read ownership
                // records, other types read the selection's vehicle rows.
                RetornaInformacoesVeiculosCliente(new RetornaInformacoesVeiculosClienteModel
                {
                    VEmpresa = model.Empresa,
                    VRevenda = model.Revenda,
                    PastaSelecao = model.PastaSelecao,
                    Selecao = model.Selecao,
                    TipoSelecao = model.TipoSelecao,
                    FiltroCliente = model.FiltroCliente
                },
                    out sql, out veiculosCliente, out listaColunasTabelaVeiculos, dadosAgrupados);
            }

            // Called even with an empty client list; in that case no WHERE is added and every
            // FAT_CLIENTE_VENDEDOR row is read.
            RetornaInformacoesFatClienteVendedor(model.FiltroCliente, out sql, out listaFatClienteVendedor);

            // Each group rescans the full lists with Where, so the cost grows with clients times
            // rows. A client missing from dtsClientes or from the repairs list gets null there
            // through Find.
            var clientesAgrupados = (dadosAgrupados.ClientesJuridicos.Concat(dadosAgrupados.ClientesFisicos))
                .GroupBy(c => c.Cliente)
                .Select(grupo => new DadosSelecaoClientesAgrupados
                {
                    Cliente = grupo.Key,
                    ClientesJuridicos = dadosAgrupados.ClientesJuridicos.Where(c => c.Cliente == grupo.Key).ToList(),
                    ClientesFisicos = dadosAgrupados.ClientesFisicos.Where(c => c.Cliente == grupo.Key).ToList(),
                    DadosVeiculos = veiculosCliente.Where(v => v.Cliente == grupo.Key).ToList(),
                    DadosClienteContato = dadosAgrupados.DadosClienteContato.Where(c => c.Cliente == grupo.Key).ToList(),
                    DadosFatClienteVendedor = listaFatClienteVendedor.Where(v => v.Cliente == grupo.Key).ToList(),
                    DadosReferenciaCliente = referenciasCliente.Where(r => r.Cliente == grupo.Key).ToList(),
                    DadosContatosAbertos = dadosAgrupados.DadosContatosAbertos.Where(c => c.Cliente == grupo.Key).ToList(),
                    DadosClientes = dtsClientes.Find(d => d.Cliente == grupo.Key),
                    DadosClientesReparospendentes = dtsClientesReparosPendentes.Find(d => d.Cliente == grupo.Key),
                })
                .ToList();

            retorno.DadosSelecaoClientesAgrupados = clientesAgrupados;
            retorno.ListaColunasTabelaVeiculos = listaColunasTabelaVeiculos;

            return retorno;
        }

        /// <summary>
        /// Seller links for the listed clients, bound as the parametroIn IN list. With an empty
        /// list, or one of 100000 characters or more, the query runs without the client
        /// restriction.
        /// </summary>
        private void RetornaInformacoesFatClienteVendedor(string filtroCliente, out string sql, out List<FatClienteVendedorModel> listaFatClienteVendedor)
        {
            string[] arrayClientes = null;
            sql = " SELECT EMPRESA Empresa, REVENDA  Revenda, VENDEDOR Vendedor, CLIENTE Cliente\n" +
                  "                        FROM FAT_CLIENTE_VENDEDOR";

            if (!string.IsNullOrEmpty(filtroCliente))
            {
                if (filtroCliente.Length < 100000)
                {
                    arrayClientes = filtroCliente.Split(',');

                    sql = sql + " where CLIENTE IN :parametroIn ";
                }
            }

            listaFatClienteVendedor = DbContext.ObterLista<FatClienteVendedorModel>(sql, new
            {
                parametroIn = arrayClientes
            });
        }

        /// <summary>
        /// For selection types C, Q, L, T, P and M the vehicles are the clients' current-owner
        /// entries in OFI_FICHA_PROPRIETARIO, with the seller name from the direct-sale seller when
        /// set and the vehicle seller otherwise. For other types they come from this selection's
        /// CAC_VEICULO_SEL rows. Each branch also returns the grid column list matching its result
        /// properties.
        /// </summary>
        private void RetornaInformacoesVeiculosCliente(RetornaInformacoesVeiculosClienteModel model, out string sql,
            out List<RetornaDadosVeiculoCliente> veiculosCliente, out List<ListaColunasTabelaVeiculos> listaColunasTabelaVeiculos,
            DadosPovoaClientes dadosAgrupados)
        {
            string[] arrayClientes = null;

            if (new[] { 'C', 'Q', 'L', 'T', 'P', 'M' }.Contains(model.TipoSelecao))
            {
                sql = "select MO.DES_MODELO        Modelo,\n" +
                             "           FP.DTA_AQUISICAO     DtaAquisicao,\n" +
                             "           FP.CHASSI            Chassi,\n" +
                             "           FS.PLACA             Placa,\n" +
                             "           FS.MODELO            CodModelo, \n" +
                             "           FS.ANO_FABRICACAO    AnoFabricacao,\n" +
                             "           FS.ANO_MODELO        AnoModelo,\n" +
                             "           case when VVE.VENDEDOR_VD is not null then\n" +
                             "                     (Select NOME from FAT_VENDEDOR\n" +
                             "                       where EMPRESA  = VVE.EMPRESA_VENDEDOR_VD\n" +
                             "                         and REVENDA  = VVE.REVENDA_VENDEDOR_VD\n" +
                             "                         and VENDEDOR = VVE.VENDEDOR_VD)\n" +
                             "                else (Select NOME from FAT_VENDEDOR\n" +
                             "                       where EMPRESA  = VVE.EMPRESA_VENDEDOR_VEICULO\n" +
                             "                         and REVENDA  = VVE.REVENDA_VENDEDOR_VEICULO\n" +
                             "                         and VENDEDOR = VVE.VENDEDOR_VEICULO) end Nome,\n" +
                             "           FP.CLIENTE Cliente\n" +
                             "      from OFI_FICHA_PROPRIETARIO FP                                              \n" +
                             "           inner join OFI_FICHA_SEGUIMENTO FS on (FS.CHASSI = FP.CHASSI)          \n" +
                             "           inner join VEI_MODELO MO           on (MO.EMPRESA = FS.EMPRESA         \n" +
                             "                                              and MO.MODELO  = FS.MODELO)         \n" +
                             "           left outer join VEI_VEICULO VVE    on (VVE.CHASSI = FS.CHASSI)         \n" +
                             "           left outer join VEI_PROPOSTA VPR   on (VPR.VEICULO   = VVE.VEICULO     \n" +
                             "                                              and VPR.SITUACAO in ('7', '9')) \n" +
                             "           left outer join CAC_CONTATO CCO    on (CCO.EMPRESA = VPR.EMPRESA       \n" +
                             "                                              and CCO.REVENDA = VPR.REVENDA       \n" +
                             "                                              and CCO.CONTATO = VPR.CONTATO       \n" +
                             "                                              and CCO.CLIENTE = FP.CLIENTE)       \n" +
                             "     where FP.PROPRIETARIO_ATUAL = 'S' ";

                if (!string.IsNullOrEmpty(model.FiltroCliente))
                {
                    // Client lists of 100000 characters or more run the query without the IN
                    // restriction.
                    if (model.FiltroCliente.Length < 100000)
                    {
                        arrayClientes = model.FiltroCliente.Split(',');
                        sql = sql + " AND FP.CLIENTE IN :parametroIn ";
                    }
                }

                veiculosCliente = DbContext.ObterLista<RetornaDadosVeiculoCliente>(sql, new
                {
                    parametroIn = arrayClientes
                });

                // Nome is the result property each column binds to, and NomeColuna the header
                // shown.
                listaColunasTabelaVeiculos = new List<ListaColunasTabelaVeiculos>()
                {
                    new ListaColunasTabelaVeiculos() { Nome = "Modelo", ColunaVisivel = true, NomeColuna = "Modelo" },
                    new ListaColunasTabelaVeiculos() { Nome = "DtaAquisicao", ColunaVisivel = true, NomeColuna = "Data Aquisição" },
                    new ListaColunasTabelaVeiculos() { Nome = "Chassi", ColunaVisivel = true, NomeColuna = "Chassi" },
                    new ListaColunasTabelaVeiculos() { Nome = "Placa", ColunaVisivel = true, NomeColuna = "Placa" },
                    new ListaColunasTabelaVeiculos() { Nome = "Nome", ColunaVisivel = true, NomeColuna = "Vendedor" },
                };
            }
            else
            {
                // Invoice number and seller name depend on TIPO_VENDA: D and F use the direct-sale
                // fields, other values the NF and vehicle seller. The delivery date is each
                // vehicle's latest real delivery.
                sql = "\n" +
                             "                            SELECT MO.DES_MODELO DesModelo,\n" +
                             "                                   FS.DTA_PRIMEIRA_VENDA DtaPrimeiraVenda,\n" +
                             "                                   VE.DTA_VENDA DtaVenda,\n" +
                             "                                   FS.PLACA Placa,\n" +
                             "                                   FS.CHASSI Chassi,\n" +
                             "                                   MA.DES_RESUMIDA DesResumida,\n" +
                             "                                   CASE VE.TIPO_VENDA\n" +
                             "                                       WHEN 'D' THEN VE.NUMERO_NOTA_VENDA_DIRETA\n" +
                             "                                       WHEN 'F' THEN VE.NUMERO_NOTA_VENDA_DIRETA\n" +
                             "                                       ELSE VE.NUMERO_NOTA_NFSAIDA\n" +
                             "                                   END AS NumeroNotaNfsaida,\n" +
                             "                                   CASE VE.TIPO_VENDA\n" +
                             "                                       WHEN 'D' THEN DD.NOME\n" +
                             "                                       WHEN 'F' THEN DD.NOME\n" +
                             "                                       ELSE VD.NOME\n" +
                             "                                   END AS Nome,\n" +
                             "                                   FS.MODELO Modelo,\n" +
                             "                                   FS.ANO_FABRICACAO AnoFabricacao,\n" +
                             "                                   FS.ANO_MODELO AnoModelo,\n" +
                             "                                   VS.EMPRESA Empresa,\n" +
                             "                                   AE.DTA_ENTREGA_REAL AS DtaEntrega,\n" +
                             "                                   VS.CLIENTE Cliente,\n" +
                             "                                   FP.VENDEDOR Vendedor,\n" +
                             "                                   VS.CONTATO_REPARO_PEND ContatoReparoPend,\n" +
                             "                                   VS.REVENDA Revenda\n" +
                             "                            FROM CAC_VEICULO_SEL VS\n" +
                             "                            INNER JOIN OFI_FICHA_SEGUIMENTO FS ON VS.CHASSI = FS.CHASSI\n" +
                             "                            INNER JOIN VEI_MODELO MO ON FS.EMPRESA = MO.EMPRESA AND FS.MODELO = MO.MODELO\n" +
                             "                            LEFT OUTER JOIN OFI_MAODEOBRA MA ON VS.EMPRESA = MA.EMPRESA AND VS.TIPO_REVISAO = MA.MAODEOBRA\n" +
                             "                            LEFT OUTER JOIN VEI_VEICULO VE ON VS.CHASSI = VE.CHASSI AND VS.EMPRESA = VE.EMPRESA AND VS.VEICULO = VE.VEICULO\n" +
                             "                            LEFT OUTER JOIN FAT_VENDEDOR VD ON VE.EMPRESA_VENDEDOR_VEICULO = VD.EMPRESA AND VE.REVENDA_VENDEDOR_VEICULO = VD.REVENDA AND VE.VENDEDOR_VEICULO = VD.VENDEDOR\n" +
                             "                            LEFT OUTER JOIN FAT_VENDEDOR DD ON VE.EMPRESA_VENDEDOR_VD = DD.EMPRESA AND VE.REVENDA_VENDEDOR_VD = DD.REVENDA AND VE.VENDEDOR_VD = DD.VENDEDOR\n" +
                             "                            LEFT JOIN (SELECT EMPRESA, VEICULO, MAX(DTA_ENTREGA_REAL) AS DTA_ENTREGA_REAL FROM VEI_AGENDA_ENTREGA GROUP BY EMPRESA, VEICULO) AE ON VE.EMPRESA = AE.EMPRESA AND VE.VEICULO = AE.VEICULO\n" +
                             "                            LEFT OUTER JOIN OFI_FICHA_PROPRIETARIO FP ON FS.CHASSI = FP.CHASSI AND FP.PROPRIETARIO_ATUAL = 'S'\n" +
                             "                            WHERE VS.EMPRESA = :Empresa AND VS.REVENDA = :Revenda AND VS.PASTA_SELECAO = :Pasta AND VS.SELECAO = :Selecao AND VS.EXCLUIDO = 'N' ";

                if (!string.IsNullOrEmpty(model.FiltroCliente))
                {
                    if (model.FiltroCliente.Length < 100000)
                    {
                        arrayClientes = model.FiltroCliente.Split(',');
                        sql = sql + " AND VS.CLIENTE IN :parametroIn ";
                    }
                }

                // Empresa, Revenda, Pasta and Selecao tie the rows to this selection.
                veiculosCliente = DbContext.ObterLista<RetornaDadosVeiculoCliente>(sql, new
                {
                    Empresa = model.VEmpresa,
                    Revenda = model.VRevenda,
                    Pasta = model.PastaSelecao,
                    Selecao = model.Selecao,
                    parametroIn = arrayClientes
                });

                listaColunasTabelaVeiculos = new List<ListaColunasTabelaVeiculos>()
                {
                    new ListaColunasTabelaVeiculos() { Nome = "DesModelo", ColunaVisivel = true, NomeColuna = "Modelo" },
                    new ListaColunasTabelaVeiculos() { Nome = "DtaPrimeiraVenda", ColunaVisivel = true, NomeColuna = "Data da 1° Venda" },
                    new ListaColunasTabelaVeiculos() { Nome = "DtaVenda", ColunaVisivel = true, NomeColuna = "Data Venda" },
                    new ListaColunasTabelaVeiculos() { Nome = "Placa", ColunaVisivel = true, NomeColuna = "Placa" },
                    new ListaColunasTabelaVeiculos() { Nome = "Chassi", ColunaVisivel = true, NomeColuna = "Chassi" },
                    new ListaColunasTabelaVeiculos() { Nome = "NumeroNotaNfsaida", ColunaVisivel = true, NomeColuna = "Nota Fiscal" },
                    new ListaColunasTabelaVeiculos() { Nome = "Vendedor", ColunaVisivel = true, NomeColuna = "Vendedor" },
                    new ListaColunasTabelaVeiculos() { Nome = "Empresa", ColunaVisivel = true, NomeColuna = "Empresa" },
                    new ListaColunasTabelaVeiculos() { Nome = "DtaEntrega", ColunaVisivel = true, NomeColuna = "Data Entrega" },
                    new ListaColunasTabelaVeiculos() { Nome = "Nome", ColunaVisivel = true, NomeColuna = "Vendedor Ficha Seg." }
                };
            }

            // The list is also kept on dadosAgrupados, while PovoaCliente groups from the out
            // list.
            dadosAgrupados.DadosVeiculos = veiculosCliente;
        }

        /// <summary>
        /// Counts open contacts (SITUACAO 'A') per client; clients without open contacts get no
        /// row.
        /// </summary>
        private void RetornaTotalContatosClientes(string filtroCliente, DadosPovoaClientes dadosAgrupados)
        {
            string[] arrayClientes = null;

            string sql = "SELECT CLIENTE Cliente, COUNT(CONTATO) AS Total FROM CAC_CONTATO WHERE SITUACAO = 'A'";

            if (!string.IsNullOrEmpty(filtroCliente))
            {
                if (filtroCliente.Length < 100000)
                {
                    arrayClientes = filtroCliente.Split(',');
                    sql += " AND CLIENTE IN :parametroIn";
                }
            }

            sql += " GROUP BY CLIENTE";

            dadosAgrupados.DadosContatosAbertos = DbContext.ObterLista<RetornaConbtatosAbertos>(sql, new
            {
                parametroIn = arrayClientes
            });
        }

        /// <summary>
        /// Reads only the reference with SEQUENCIA 1 for each client.
        /// </summary>
        private void RetornaInformacoesFatClienteReferencia(string filtroCliente, out string sql, out List<RetornaReferenciaCliente> referenciasCliente)
        {
            // The ids are split before the length check, so the array is bound even when no IN
            // clause is added.
            var arrayClientes = filtroCliente.Split(',');

            sql = "SELECT CLIENTE Cliente, NOME Nome, DDD Ddd, TELEFONE Telefone, CONTATO Contato FROM FAT_CLIENTE_REFERENCIA WHERE SEQUENCIA = 1";

            if (!string.IsNullOrEmpty(filtroCliente))
            {
                if (filtroCliente.Length < 100000)
                {
                    sql += " AND CLIENTE IN :parametroIn ";
                }
            }

            referenciasCliente = DbContext.ObterLista<RetornaReferenciaCliente>(sql, new
            {
                parametroIn = arrayClientes
            });
        }

        /// <summary>
        /// Reads every contact row of the listed clients, whatever their EXCLUIDO value, with no
        /// length limit on the list.
        /// </summary>
        private void RetornaInformacoesFatClienteContato(DadosPovoaClientes dadosAgrupados, string filtroCliente, out string sql)
        {
            string[] arrayClientes = null;

            sql = "SELECT CLIENTE Cliente,\n" +
                  "\t\t\t\t\tNRO_CONTATO NroContato,\n" +
                  "\t\t\t\t\tNOME_CONTATO NomeContato,\n" +
                  "\t\t\t\t\tCARGO Cargo,\n" +
                  "\t\t\t\t\tDEPARTAMENTO Departamento,\n" +
                  "\t\t\t\t\tE_MAIL EMail,\n" +
                  "\t\t\t\t\tDDD_TELEFONE DddTelefone,\n" +
                  "\t\t\t\t\tTELEFONE Telefone,\n" +
                  "\t\t\t\t\tRAMAL Ramal,\n" +
                  "\t\t\t\t\tDDD_CELULAR DddCelular,\n" +
                  "\t\t\t\t\tCELULAR Celular,\n" +
                  "\t\t\t\t\tDTA_NASCIMENTO DtaNascimento,\n" +
                  "\t\t\t\t\tNIVEL_DECISAO NivelDecisao,\n" +
                  "\t\t\t\t\tORDEM Ordem,\n" +
                  "\t\t\t\t\tHOBBY Hobby,\n" +
                  "\t\t\t\t\tTIME_CONTATO TimeContato,\n" +
                  "\t\t\t\t\tEXCLUIDO Excluido,\n" +
                  "\t\t\t\t\tPAIS_CELULAR PaisCelular,\n" +
                  "\t\t\t\t\tSEXO Sexo,\n" +
                  "\t\t\t\t\tDTA_INCLUSAO DtaInclusao,\n" +
                  "\t\t\t\t\tDTA_ALTERACAO DtaAlteracao,\n" +
                  "\t\t\t\t\tFORMACAO_ACADEMICA FormacaoAcademica,\n" +
                  "\t\t\t\t\tCONTATO_OFICINA_MBCV ContatoOficina,\n" +
                  "\t\t\t\t\tCONTATO_VEICULO_MBCV ContatoVeiculo,\n" +
      	          "\t\t\t\t\tCONDUTOR Condutor\n" +
                  "\t\t\t\t\tFROM FAT_CLIENTE_CONTATO";

            if (!string.IsNullOrEmpty(filtroCliente))
            {
                arrayClientes = filtroCliente.Split(',');
                sql = sql + " WHERE CLIENTE IN :parametroIn";
            }

            dadosAgrupados.DadosClienteContato = DbContext.ObterLista<FatClienteContatoModel>(sql, new
            {
                parametroIn = arrayClientes
            });
        }

        /// <summary>
        /// Loads display data for jurídica and física clients, one query each. The address is built
        /// per database, Oracle with || and SQL Server with + and varchar casts. In both,
        /// ENDERECO_MALA 2 selects the cobrança address and any other value the entrega one; 'RUA',
        /// 'X' and an empty complement give 'RUA X-'. The fragment ends with a comma because it is
        /// spliced into the SELECT list.
        /// </summary>
        private void RetornaClientesPfEPj(string filtroClientePj, string filtroClientePf, ref string sql, DadosPovoaClientes dadosAgrupados)
        {
            string enderecoTipoVia;
            string[] arrayClientes = null;

            if (DbContext.IsOracle())
            {
                enderecoTipoVia = "CASE WHEN CL.ENDERECO_MALA = 2 THEN                  \n" +
                                  "                    COALESCE(CL.TIPOVIA_COBRANCA, '')||' '||        \n" +
                                  "                    COALESCE(CL.LOGRADOURO_COBRANCA, '')||'-'||      \n" +
                                  "                    COALESCE(CL.COMPLEMENTO_COBRANCA, '')               \n" +
                                  "                   ELSE                                                   \n" +
                                  "                    COALESCE(CL.TIPOVIA_ENTREGA, '')||' '||           \n" +
                                  "                    COALESCE(CL.LOGRADOURO_ENTREGA, '')||'-'||       \n" +
                                  "                    COALESCE(CL.COMPLEMENTO_ENTREGA, '') END Endereco,";
            }
            else
            {
                enderecoTipoVia = "CASE\n\t" +
                                  "WHEN CL.ENDERECO_MALA = 2 THEN COALESCE(CL.TIPOVIA_COBRANCA,\n\t" +
                                  "'')+ ' ' + COALESCE(CL.LOGRADOURO_COBRANCA,\n\t" +
                                  "'')+ cast('-' as varchar(1000))+ COALESCE(CL.COMPLEMENTO_COBRANCA,\n\t" +
                                  "'')\n\t" +
                                  "ELSE COALESCE(CL.TIPOVIA_ENTREGA,\n\t" +
                                  "'')+ ' ' + COALESCE(CL.LOGRADOURO_ENTREGA,\n\t" +
                                  "'')+ cast('-' as varchar(1000))+ cast (COALESCE(CL.COMPLEMENTO_ENTREGA,\n\t" +
                                  "'') as varchar(1000))\n" +
                                  "\t" +
                                  "END Endereco, ";
            }

            if (!string.IsNullOrEmpty(filtroClientePj))
            {
                sql = " select CL.DDD_TELEFONE DddTelefone,                                 \n" +
                             "                   CL.CLIENTE Cliente,                                            \n" +
                             "                   PJ.DTA_FUNDACAO DtaFundacao,                                       \n" +
                             "                   CL.TELEFONE Telefone,                                          \n" +
                             "                   CL.DDD_CELULAR DddCelular,                                        \n" +
                             "                   CL.CELULAR Celular,                                           \n" +
                             "                   " + enderecoTipoVia +
                             "\n" +
                             "                   CASE WHEN CL.ENDERECO_MALA = 2 THEN                    \n" +
                             "                     CL.BAIRRO_COBRANCA                                   \n" +
                             "                   ELSE                                                   \n" +
                             "                     CL.BAIRRO_ENTREGA END BAIRRO,                        \n" +
                             "                   CASE WHEN CL.ENDERECO_MALA = 2 THEN                    \n" +
                             "                     CL.CEP_COBRANCA                                      \n" +
                             "                   ELSE                                                   \n" +
                             "                     CL.CEP_ENTREGA END CEP,                              \n" +
                             "                   CASE WHEN CL.ENDERECO_MALA = 2 THEN                    \n" +
                             "                     CL.MUNICIPIO_COBRANCA                                \n" +
                             "                   ELSE                                                   \n" +
                             "                     CL.MUNICIPIO_ENTREGA END MUNICIPIO,                  \n" +
                             "                   CASE WHEN CL.ENDERECO_MALA = 2 THEN                    \n" +
                             "                     CL.UF_COBRANCA                                       \n" +
                             "                   ELSE                                                   \n" +
                             "                     CL.UF_ENTREGA END Uf,                                \n" +
                             "                   CL.E_MAIL_CASA EmailCasa,                                        \n" +
                             "                   CL.E_MAIL_TRABALHO EmailTrabalho,                                    \n" +
                             "                   PJ.CGC Cgc,                                                \n" +
                             "                   RA.DES_RAMO_ATIVIDADE DesRamoAtividade                                  \n" +
                             "                   from                  FAT_CLIENTE         CL           \n" +
                             "                   left outer join FAT_PESSOA_JURIDICA PJ                 \n" +
                             "                        on  CL.CLIENTE = PJ.CLIENTE                       \n" +
                             "                   left outer join CAC_RAMO_ATIVIDADE  RA                 \n" +
                             "                        on  PJ.RAMO_ATIVIDADE2 = RA.RAMO_ATIVIDADE ";

                // Lists of 100000 characters or more leave out the WHERE, so the query returns
                // every client.
                if (filtroClientePj.Length < 100000)
                {
                    arrayClientes = filtroClientePj.Split(',');

                    sql = sql + " where CL.CLIENTE IN :parametroIn ";
                }

                // The empty list is replaced at once by the query result.
                dadosAgrupados.ClientesJuridicos = new List<RetornaDadosCliente>();

                dadosAgrupados.ClientesJuridicos = DbContext.ObterLista<RetornaDadosCliente>(sql, new 
                { 
                    parametroIn = arrayClientes
                });
            }

            // Runs independently of the PJ block, so both can fill in the same call.
            if (!string.IsNullOrEmpty(filtroClientePf))
            {
                sql = " select \n" +
                                             "                            CL.DDD_TELEFONE DddTelefone,                                 \n" +
                                             "                            CL.CLIENTE Cliente,                                            \n" +
                                             "                            PF.DTA_NASCIMENTO DtaNascimento,                                       \n" +
                                             "                            CL.TELEFONE Telefone,                                          \n" +
                                             "                            CL.DDD_CELULAR DddCelular,                                        \n" +
                                             "                            CL.CELULAR Celular,                                           \n" +
                                             "                            " + enderecoTipoVia + "  \n" +
                                             "                            CASE WHEN CL.ENDERECO_MALA = 2 THEN                    \n" +
                                             "                                CL.BAIRRO_COBRANCA                                   \n" +
                                             "                            ELSE                                                   \n" +
                                             "                                CL.BAIRRO_ENTREGA END Bairro,                        \n" +
                                             "                            CASE WHEN CL.ENDERECO_MALA = 2 THEN                    \n" +
                                             "                                CL.CEP_COBRANCA                                      \n" +
                                             "                            ELSE                                                   \n" +
                                             "                                CL.CEP_ENTREGA END Cep,                              \n" +
                                             "                            CASE WHEN CL.ENDERECO_MALA = 2 THEN                    \n" +
                                             "                                CL.MUNICIPIO_COBRANCA                                \n" +
                                             "                            ELSE                                                   \n" +
                                             "                                CL.MUNICIPIO_ENTREGA END Municipio,                  \n" +
                                             "                            CASE WHEN CL.ENDERECO_MALA = 2 THEN                    \n" +
                                             "                                CL.UF_COBRANCA                                       \n" +
                                             "                            ELSE                                                   \n" +
                                             "                                CL.UF_ENTREGA END Uf,                                \n" +
                                             "                            CL.E_MAIL_CASA EmailCasa,                                        \n" +
                                             "                            CL.E_MAIL_TRABALHO EmailTrabalho,                                    \n" +
                                             "                            PF.CPF Cpf,                                                \n" +
                                             "                            PF.PROFISSAO Profissao                                  \n" +
                                             "                        from FAT_CLIENTE CL           \n" +
                                             "                        left outer join FAT_PESSOA_FISICA PF on CL.CLIENTE = PF.CLIENTE";

                if (filtroClientePf.Length < 100000)
                {
                    arrayClientes = filtroClientePf.Split(',');

                    sql = sql + " where CL.CLIENTE IN :parametroIn ";
                }

                dadosAgrupados.ClientesFisicos = new List<RetornaDadosCliente>();

                dadosAgrupados.ClientesFisicos = DbContext.ObterLista<RetornaDadosCliente>(sql, new 
                { 
                    parametroIn = arrayClientes
                });
            }
        }

        /// <summary>
        /// Creates the selection header only when no CAC_SELECAO row exists for this empresa,
        /// revenda, pasta and number; an existing one is left as it is.
        /// </summary>
        public void GravaSelecaoSimplificado(GravaSelecaoRequest request)
        {
            var registro = new CacSelecaoModulo().ObterRegistroCacSelecao(new CacSelecaoBaseModel
            {
                Empresa = request.Empresa,
                PastaSelecao = request.PastaSelecao,
                Selecao = request.Selecao,
                Revenda = request.Revenda
            });

            if (registro == null)
            {
                GravaNomeSelecao(request);
            }
        }

        /// <summary>
        /// Quotes in the description become spaces, so O'Neil becomes 'O Neil'. The header is
        /// written with today's date and carta and e-mail flags 'N', then GravaFiltroSelecao runs.
        /// Any exception from either call, including the NotImplementedException for other
        /// selection types, is rethrown as one BeltaroException with code 500.
        /// </summary>
        public void GravaNomeSelecao(GravaSelecaoRequest request)
        {
            if (request.DesSelecao.Contains('\''))
            {
                request.DesSelecao = request.DesSelecao.Replace("'", " ");
            }

            if (request.DesSelecao.Contains('\"'))
            {
                request.DesSelecao = request.DesSelecao.Replace("\"", " ");
            }

            try
            {
                new CacSelecaoModulo().CriaRegistroCacSelecao(new CacSelecaoModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    PastaSelecao = request.PastaSelecao,
                    Selecao = request.Selecao,
                    DesSelecao = request.DesSelecao,
                    TipoSelecao = request.TipoSelecao,
                    DtaSelecao = DateTime.Now.Date,
                    CartaEnviada = 'N',
                    EmailEnviado = 'N',
                    Usuario = request.Usuario,
                    PossibilidadeSms = request.PossibilidadeSms
                });
                // Runs inside the try, so its exceptions are wrapped too, after
                // CriaRegistroCacSelecao has already been called.
                GravaFiltroSelecao(request);
            }
            catch (Exception)
            {
                throw new BeltaroException("Erro ao gravar na tabela [CAC_SELECAO]", null, 500, "");
            }
        }

        /// <summary>
        /// Only client selections ('C') are handled; the other listed letters and any unknown
        /// letter throw NotImplementedException.
        /// </summary>
        public void GravaFiltroSelecao(GravaSelecaoRequest request)
        {
            switch (request.TipoSelecao)
            {
                case 'C':
                    GravaFiltroSel(request, "clientes");
                    break;
                case 'A':
                case 'D':
                case 'I':
                case 'L':
                case 'M':
                case 'O':
                case 'P':
                case 'Q':
                case 'R':
                case 'S':
                case 'T':
                case 'V':
                    throw new NotImplementedException($"Seleção para o tipo '{request.TipoSelecao}' não está implementada.");
                default:
                    throw new NotImplementedException($"Tipo de seleção '{request.TipoSelecao}' é inválido.");
            }
        }

        /// <summary>
        /// Looks up the selection by number alone and, when found, uses its stored empresa and
        /// revenda. It then deletes that selection's CAC_FILTRO_SEL rows for the given pasta.
        /// </summary>
        public void GravaFiltroSel(GravaSelecaoRequest request, string abaSelecionada)
        {
            int empresa = request.Empresa;
            int revenda = request.Revenda;
            var registro = new CacSelecaoModulo().ObterCacSelecaoPelaSelecao(new CacSelecaoBaseModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Selecao = request.Selecao
            });

            if (registro != null)
            {
                empresa = registro.Empresa;
                revenda = registro.Revenda;
            }

            new CacFiltroSelModulo().ExcluiFiltrosCacFiltroSel(empresa, revenda, request.PastaSelecao, request.Selecao);
        }

        /// <summary>
        /// Prepares the routing dialog. The user must be registered as a seller in the empresa and
        /// revenda, or error 2031 is thrown naming the user. Default contact type, subtype, traffic
        /// origin and contact form come from the oficina parameters, with the current month and
        /// today's date as dialog defaults.
        /// </summary>
        public InicializaDadosTelaEncaminhar InicializaTelaEncaminhar(InicializaEncaminharClientesRequest request)
        {
            var retorno = new InicializaDadosTelaEncaminhar();

            // Loaded before the seller check, but only read after it passes.
            var respParametros = new OfiParametroModulo().ObterRegistroOfiParametro(request.Empresa, request.Revenda);

            if (new FuncoesGeraisOficinaModulo().VendedorUsuario(request.Empresa, request.Revenda, request.Usuario) == 0)
            {
                throw new BeltaroException($"[Erro 2031] Usuário [{new GerUsuarioModulo().ObterNomeUsuario(request.Usuario)}] não está cadastrado como Vendedor na empresa [{request.Empresa}] e revenda [{request.Revenda}]. O cadastro deve ser feito em Faturamento > Cadastros > Vendedores > Cadastro Vendedores.");
            }

            retorno.TipoContato = respParametros.TipoContato;
            retorno.SubTipoContato = respParametros.SubTipoContato;
            // Convert.ToInt64 turns the stored parameter values into the dialog's long fields.
            retorno.OrigemTrafego = Convert.ToInt64(respParametros.OrigemTrafego);
            retorno.FormaContato = Convert.ToInt64(respParametros.FormaContato);
            retorno.SelMesAno = DateTime.Now;
            retorno.DataHoraAbertura = DateTime.Now.Date;

            return retorno;
        }

        /// <summary>
        /// Routing runs in this order: routing mode, request validation (which may move the opening
        /// date to today), contact parameters from the chosen client, then distribution over every
        /// grouped client. A validation error aborts before any contact is written.
        /// </summary>
        public string EncaminhaClientes(EncaminharClientesRequest request)
        {
            // Método de encaminhamento
            (int tipoEncaminhamento, string listaDepartamentos) = DeterminarParametrosEncaminhamento(request);

            ValidarRequisicao(request);

            // Parâmetros e tipos de contato
            (string origem, string chassi, int? tipoRevisaoServico, int tipoContato, int subTipoContato, int formaContato, int origemTrafego, (int ano, int mes) dataEnderecamento) = DefinirParametrosContato(request);

            // Descricao starts as null; ProcessaContatoSemCampanha sets it from
            // DescricaoContatoGerado for each client.
            DistribuiContatos(request, new DistribuiContatosClientesModel
            {
                Ano = dataEnderecamento.ano,
                Mes = dataEnderecamento.mes,
                DescricaoContatoGerado = request.DescricaoContatoGerado,
                Descricao = null,
                ListaDepartamentos = listaDepartamentos,
                TipoEncaminhamento = tipoEncaminhamento,
                EncaminharUltimoUsuario = request.EncaminharContato,
                TipoContato = tipoContato,
                SubTipoContato = subTipoContato,
                FormaContato = formaContato,
                OrigemTrafego = origemTrafego,
                Origem = origem,
                TipoRevisaoServico = tipoRevisaoServico,
                Chassi = chassi
            });

            return "Contatos encaminhados com sucesso.";
        }

        /// <summary>
        /// Applies only when EncaminharContato is set. Operator gives 0, Vendedor 1 and Ambos 2,
        /// checked in that order, and none set gives 0. The department list is passed on only when
        /// ConsistirDepartamento is set.
        /// </summary>
        private (int tipoEncaminhamento, string listaDepartamentos) DeterminarParametrosEncaminhamento(EncaminharClientesRequest request)
        {
            string listaDepartamentos = string.Empty;
            int tipoEncaminhamento = 0;

            if (request.EncaminharContato)
            {
                tipoEncaminhamento = request.Operator ? 0 : request.Vendedor ? 1 : request.Ambos ? 2 : 0;
                if (request.ConsistirDepartamento)
                {
                    listaDepartamentos = request.SelDeptoCampanha;
                }
            }

            return (tipoEncaminhamento, listaDepartamentos);
        }

        /// <summary>
        /// An opening date of today or earlier becomes today at midnight, so yesterday 15:00
        /// becomes today 00:00; a future date keeps its time. Period and questionnaire must be
        /// given together, and without a campaign a contact description is required.
        /// </summary>
        private void ValidarRequisicao(EncaminharClientesRequest request)
        {
            if (request.DataHoraAbertura.Date.CompareTo(DateTime.Now.Date) <= 0)
            {
                request.DataHoraAbertura = DateTime.Now.Date;
            }

            // RetornaListaVendedorCampanha repeats this check during distribution.
            if (string.IsNullOrEmpty(request.SelVendedorCampanha))
            {
                throw new BeltaroException("Selecione o vendedor para encaminhar o contato.");
            }

            if (!string.IsNullOrEmpty(request.PeriodoRespostaQues) && string.IsNullOrEmpty(request.QuestionarioResp))
            {
                throw new BeltaroException("Informar o questionário respondido no período.");
            }

            if (string.IsNullOrEmpty(request.PeriodoRespostaQues) && !string.IsNullOrEmpty(request.QuestionarioResp))
            {
                throw new BeltaroException("Informar o período para considerar o questionário.");
            }

            if (string.IsNullOrEmpty(request.SelCampanha) && string.IsNullOrEmpty(request.DescricaoContatoGerado))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "descrição do contato"));
            }
        }

        /// <summary>
        /// TipoContatoGerado 0 to 5 maps to origin O, P, V, R, G and C. O, V and R also take the
        /// chassi, and R the revision type, of ClienteSelecionado's row. Revision contacts need a
        /// selection of type S. Empty type, subtype, form and traffic strings stay 0 so parameter
        /// defaults apply later, and year and month are read from SelMesAno only for R and O.
        /// </summary>
        private (string origem, string chassi, int? tipoRevisaoServico, int tipoContato, int subTipoContato,
            int formaContato, int origemTrafego, (int ano, int mes) dataEnderecamento) DefinirParametrosContato(EncaminharClientesRequest request)

        {
            // Chassi and revision type come from the client picked on screen, not from each client
            // being routed.
            var cliente = request.DadosSelecaoClientesAgrupados.Find(x => x.Cliente == request.ClienteSelecionado);
            string origem = string.Empty,
                chassi = string.Empty;
            int? tipoRevisaoServico = null;

            int tipoContato = 0,
                subTipoContato = 0,
                formaContato = 0,
                origemTrafego = 0,
                ano = 0,
                mes = 0;

            switch (request.TipoContatoGerado)
            {
                case 0:
                    origem = "O";
                    chassi = cliente.DadosClientes.Chassi;
                    break;
                case 1:
                    origem = "P";
                    break;
                case 2:
                    origem = "V";
                    chassi = cliente.DadosClientes.Chassi;
                    break;
                case 3:
                    origem = "R";
                    tipoRevisaoServico = cliente.DadosClientes.TipoRevisaoServico;
                    chassi = cliente.DadosClientes.Chassi;
                    break;
                case 4:
                    origem = "G";
                    break;
                case 5:
                    origem = "C";
                    break;
            }

            if (origem == "R" && request.TipoSelecao != "S")
            {
                throw new BeltaroException("Para gerar contatos do tipo revisão utilize uma seleção gerada pela aba Serviços.");
            }

            if (!string.IsNullOrEmpty(request.SelTipoContato))
            {
                tipoContato = request.SelTipoContato.ToInt();
            }

            if (!string.IsNullOrEmpty(request.SelSubTipoContato))
            {
                subTipoContato = request.SelSubTipoContato.ToInt();
            }

            if (!string.IsNullOrEmpty(request.SelFormaContato))
            {
                formaContato = request.SelFormaContato.ToInt();
            }

            if (!string.IsNullOrEmpty(request.SelOrigemTrafego))
            {
                origemTrafego = request.SelOrigemTrafego.ToInt();
            }

            if (origem == "R" || origem == "O")
            {
                ano = request.SelMesAno.ToDateTime().Year;
                mes = request.SelMesAno.ToDateTime().Month;
            }

            return (origem, chassi, tipoRevisaoServico, tipoContato, subTipoContato, formaContato, origemTrafego, (ano, mes));
        }

        /// <summary>
        /// Writes contacts for every grouped client. Campaign, seller list, split flag and calendar
        /// are resolved once. Inside the loop each client gets its data source, pending-repair ids
        /// and an optional open-contact check, while i walks the seller list round-robin. Example:
        /// sellers [35, 40, 52] and four written contacts use 35, 40, 52 and 35.
        /// </summary>
        public void DistribuiContatos(EncaminharClientesRequest request, DistribuiContatosClientesModel model)
        {
            // Without a campaign code an empty CacCampanhaModel is used; GravaContatos branches on
            // request.Campanha, not on this object.
            var filtroCampanha = !string.IsNullOrEmpty(request.Campanha)
                ? new CacCampanhaModulo().ObterCampanha(request.Empresa, request.Campanha.ToInt())
                : new CacCampanhaModel();

            // Parsed once; every written contact takes its seller from this list by index i.
            var listaVendedoresCampanha = RetornaListaVendedorCampanha(request);

            // When the number-of-contacts parameter is on, the calendar from the opening date is
            // loaded once, and ValidaVendedorClienteEDtaContato later asks BuscaDataContato for a
            // date per seller.
            bool divideContatos = new CacParametroModulo().UtilizarNroContatos(request.Empresa, request.Revenda);

            var dtaCalendario = divideContatos
                ? new GerCalendario().RetornaTipoDataPeriodo(request.Empresa, request.Revenda, request.DataHoraAbertura.Date)
                : new List<DateTime>();

            bool gravaContato;

            // RetornaInformacoesPendencias overwrites these for every client, so nothing carries
            // over from the previous one.
            int? empresaReparoPendente = 0, revendaReparoPendente = 0;
            long? contatoReparoPendente = 0;
            int i = 0;

            foreach (var cliente in request.DadosSelecaoClientesAgrupados)
            {
                var dadosCliente = ValidaUtilizacaoReparoPendente(request, cliente);

                gravaContato = true;

                // For revision origin, each client's own row supplies the revision type, replacing
                // the value taken from the on-screen client.
                if (model.Origem == "R")
                {
                    model.TipoRevisaoServico = dadosCliente.TipoRevisaoServico;
                }

                RetornaInformacoesPendencias(model, ref empresaReparoPendente, ref revendaReparoPendente, ref contatoReparoPendente, cliente,
                    dadosCliente);

                // A skipped client does not advance i, so the next written contact goes to the
                // same seller.
                gravaContato = VerificaContatoAberto(request, model, gravaContato, dadosCliente);

                if (gravaContato)
                {
                    // The returned i is the next index to use; with campaign destination M it
                    // comes back unchanged.
                    i = GravaContatos(new GravaContatosRequest
                    {
                        DadosEncaminharClientes = request,
                        ContatosClientes = model,
                        DadosCampanha = filtroCampanha,
                        ListaVendedoresCampanha = listaVendedoresCampanha,
                        DivideContatos = divideContatos,
                        DtaCalendario = dtaCalendario,
                        EmpresaReparoPendente = empresaReparoPendente,
                        RevendaReparoPendente = revendaReparoPendente,
                        ContatoReparoPendente = contatoReparoPendente,
                        Cliente = cliente,
                        DadosCliente = dadosCliente,
                    }, i);
                }
            }
        }

        /// <summary>
        /// Resolves the seller and start date, then writes either campaign contacts or one contact
        /// without campaign. Without a campaign i always advances and wraps to 0 at the end of the
        /// list; with a campaign ProcessaContatosCampanha decides.
        /// </summary>
        private int GravaContatos(GravaContatosRequest request, int i)
        {
            ValidaVendedorClienteEDtaContato(request.DadosEncaminharClientes, request.ContatosClientes,
              out var dataInicialContato, out var vendedorCliente, new ValidaVendedorEClienteModel
              {
                  DivideContatos = request.DivideContatos,
                  DtaCalendario = request.DtaCalendario,
                  VendedorCampanha = request.ListaVendedoresCampanha[i],
                  Cliente = request.Cliente,
                  DadosCliente = request.DadosCliente
              });

            if (!string.IsNullOrEmpty(request.DadosEncaminharClientes.Campanha))
            {
              i = ProcessaContatosCampanha(request, i, dataInicialContato, vendedorCliente);
            }
            else
            {
                ProcessaContatoSemCampanha(request.DadosEncaminharClientes, request.ContatosClientes, request.DadosCliente, new ProcessaContatoCampanhaModel
                {
                    VendedorCliente = vendedorCliente,
                    VendedorCampanha = request.ListaVendedoresCampanha[i],
                    DataInicialContato = dataInicialContato,
                    Cliente = request.DadosCliente.Cliente,
                    EmpresaReparoPendente = request.EmpresaReparoPendente,
                    RevendaReparoPendente = request.RevendaReparoPendente,
                    ContatoReparoPendente = request.ContatoReparoPendente
                });

                i++;

                if (i == request.ListaVendedoresCampanha.Count)
                {
                    i = 0;
                }
            }

            return i;
        }

        /// <summary>
        /// Destination A or T writes a contact for the client's seller, or the rotating one, and
        /// advances i. Destination M or T writes a further contact for the logged-in user's seller
        /// code, so T gives two contacts per client and only A and T move the rotation.
        /// </summary>
        private int ProcessaContatosCampanha(GravaContatosRequest request, int i, DateTime dataInicialContato, int vendedorCliente)
        {
          if (request.DadosCampanha.Destino == 'A' || request.DadosCampanha.Destino == 'T')
          {
            ProcessaContatoComCampanha(request.DadosEncaminharClientes, request.ContatosClientes, request.DadosCliente, request.DadosCampanha, new ProcessaContatoCampanhaModel
            {
              VendedorCliente = vendedorCliente,
              VendedorCampanha = request.ListaVendedoresCampanha[i],
              DataInicialContato = dataInicialContato,
              Cliente = request.DadosCliente.Cliente,
              EmpresaReparoPendente = request.EmpresaReparoPendente,
              RevendaReparoPendente = request.RevendaReparoPendente,
              ContatoReparoPendente = request.ContatoReparoPendente
            });

            i++;

            if (i == request.ListaVendedoresCampanha.Count)
            {
              i = 0;
            }
          }

          if (request.DadosCampanha.Destino == 'M' || request.DadosCampanha.Destino == 'T')
          {
            // The seller here is the logged-in user's own seller code, not the rotating or client
            // seller; origin and description stay null so the campaign supplies them.
            var nroContato = GravaContatoCampanha(new SalvaContatoCampanhaModel
            {
              Empresa = request.DadosEncaminharClientes.Empresa,
              Revenda = request.DadosEncaminharClientes.Revenda,
              Cliente = request.DadosCliente.Cliente,
              Campanha = (long)request.DadosCampanha.Campanha,
              Vendedor = new FuncoesGeraisOficinaModulo().VendedorUsuario(request.DadosEncaminharClientes.Empresa,
                request.DadosEncaminharClientes.Revenda, request.DadosEncaminharClientes.Usuario),
              Descricao = null,
              Origem = null,
              TipoRevisaoServico = request.ContatosClientes.TipoRevisaoServico,
              Chassi = request.ContatosClientes.Chassi,
              TipoContato = request.ContatosClientes.TipoContato,
              SubTipoContato = request.ContatosClientes.SubTipoContato,
              AnoAgenda = request.ContatosClientes.Ano,
              MesAgenda = request.ContatosClientes.Mes,
              FormaContato = request.ContatosClientes.FormaContato,
              OrigemTrafego = request.ContatosClientes.OrigemTrafego,
              PeriodoRespostaQues = 0,
              QuestionarioResp = null,
              DtaInicialContato = dataInicialContato
            });

            // The -1 values used when there is no pending repair fail all three tests, so the link
            // is updated only for real ids.
            if (request.EmpresaReparoPendente > 0 || request.RevendaReparoPendente > 0 || request.ContatoReparoPendente > 0)
            {
              new CacContatoModulo().AtualizaContatoReparoPendente(request.DadosEncaminharClientes.Empresa,
                request.DadosEncaminharClientes.Revenda, nroContato, request.EmpresaReparoPendente, request.RevendaReparoPendente,
                request.ContatoReparoPendente);
            }
          }

          return i;
        }

        /// <summary>
        /// A repairs selection (R) without a campaign uses the client's pending-repair row; every
        /// other case uses the regular selection row.
        /// </summary>
        private static BuscaSelecaoClientesResult ValidaUtilizacaoReparoPendente(
            EncaminharClientesRequest request, DadosSelecaoClientesAgrupados cliente)
        {
            var dadosCliente = cliente.DadosClientes;

            if (string.IsNullOrEmpty(request.Campanha) && request.TipoSelecao == "R")
            {
                dadosCliente = cliente.DadosClientesReparospendentes;
            }

            return dadosCliente;
        }

        /// <summary>
        /// With VerificarContatoAberto on, the contact is skipped when RetornaContatoAberto returns
        /// null for this client, origin, chassi and contact types. With it off, every client is
        /// written.
        /// </summary>
        private static bool VerificaContatoAberto(EncaminharClientesRequest request, DistribuiContatosClientesModel model, bool gravaContato, BuscaSelecaoClientesResult dadosCliente)
        {
            if (request.VerificarContatoAberto)
            {
                if (new CacContatoModulo().RetornaContatoAberto(new RetornaContatoAbertoModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Cliente = dadosCliente.Cliente,
                    Origem = model.Origem.ToChar(),
                    TipoRevisaoServico = model.TipoRevisaoServico,
                    Chassi = model.Chassi,
                    TipoContato = model.TipoContato,
                    SubTipoContato = model.SubTipoContato,
                    FormaContato = model.FormaContato,
                    OrigemTrafego = model.OrigemTrafego
                }) == null)
                {
                    gravaContato = false;
                }
            }

            return gravaContato;
        }

        /// <summary>
        /// Each comma-separated entry is split on dots, and its third part, when it parses as an
        /// integer, is a seller code: '1.2.35,1.2.40' gives [35, 40]. Entries with fewer than three
        /// parts or a non-numeric third part are skipped.
        /// </summary>
        private static List<int> RetornaListaVendedorCampanha(EncaminharClientesRequest request)
        {
            string selVendedorCampanha = request.SelVendedorCampanha;
            var listaVendedoresCampanha = new List<int>();

            if (!string.IsNullOrEmpty(selVendedorCampanha))
            {
                foreach (string filial in selVendedorCampanha.Split(','))
                {
                    string[] linha = filial.Split('.');
                    if (linha.Length >= 3 && int.TryParse(linha[2], out int codigoVendedor))
                    {
                        listaVendedoresCampanha.Add(codigoVendedor);
                    }
                }
            }
            else
            {
                throw new BeltaroException("Selecione o vendedor para encaminhar o contato.");
            }

            return listaVendedoresCampanha;
        }

        /// <summary>
        /// NroContato 0 takes chassi and origin empresa and revenda from the client row, with
        /// contact number 0. Otherwise the first vehicle of this client decides, and with no
        /// vehicles the chassi is cleared and all three ids set to -1. model.Chassi is shared and
        /// rewritten for each client.
        /// </summary>
        private static void RetornaInformacoesPendencias(DistribuiContatosClientesModel model, ref int? empresaReparoPendente,
            ref int? revendaReparoPendente, ref long? contatoReparoPendente, DadosSelecaoClientesAgrupados cliente,
            BuscaSelecaoClientesResult dadosCliente)
        {
            if (dadosCliente.NroContato == 0)
            {
                SetInformacoesPendenciasCliente(dadosCliente, model, out empresaReparoPendente, out revendaReparoPendente,
                    out contatoReparoPendente);
            }
            else
            {
                if (cliente.DadosVeiculos == null)
                {
                    SetDefaultInformacoesPendencias(out empresaReparoPendente, out revendaReparoPendente, out contatoReparoPendente, model);
                }
                else
                {
                    // Only the first vehicle whose Cliente matches is used, and the method returns
                    // right after it.
                    foreach (var veiculo in cliente.DadosVeiculos)
                    {
                        if (veiculo.Cliente == cliente.Cliente)
                        {
                            SetInformacoesPendenciasVeiculo(veiculo, model, out empresaReparoPendente, out revendaReparoPendente,
                                out contatoReparoPendente);
                            return;
                        }
                    }

                    SetDefaultInformacoesPendencias(out empresaReparoPendente, out revendaReparoPendente, out contatoReparoPendente, model);
                }
            }
        }

        /// <summary>
        /// -1 marks 'no pending repair' for the &gt; 0 tests in the contact writers.
        /// </summary>
        private static void SetDefaultInformacoesPendencias(out int? empresaReparoPendente, out int? revendaReparoPendente, out long? contatoReparoPendente,
          DistribuiContatosClientesModel model)
        {
            model.Chassi = string.Empty;
            contatoReparoPendente = -1;
            empresaReparoPendente = -1;
            revendaReparoPendente = -1;
        }

        private static void SetInformacoesPendenciasCliente(BuscaSelecaoClientesResult dadosCliente, DistribuiContatosClientesModel model,
            out int? empresaReparoPendente, out int? revendaReparoPendente, out long? contatoReparoPendente)
        {
            model.Chassi = dadosCliente.Chassi;
            contatoReparoPendente = dadosCliente.NroContato;
            empresaReparoPendente = dadosCliente.EmpresaOrigem;
            revendaReparoPendente = dadosCliente.RevendaOrigem;
        }

        private static void SetInformacoesPendenciasVeiculo(RetornaDadosVeiculoCliente veiculo, DistribuiContatosClientesModel model, out int? empresaReparoPendente,
            out int? revendaReparoPendente, out long? contatoReparoPendente)
        {
            model.Chassi = veiculo.Chassi;

            // Only a positive ContatoReparoPend links the vehicle's repair; otherwise all three
            // ids are -1.
            if (veiculo.ContatoReparoPend > 0)
            {
                contatoReparoPendente = veiculo.ContatoReparoPend;
                empresaReparoPendente = veiculo.Empresa;
                revendaReparoPendente = veiculo.Revenda;
            }
            else
            {
                contatoReparoPendente = -1;
                empresaReparoPendente = -1;
                revendaReparoPendente = -1;
            }
        }

        /// <summary>
        /// BuscaVendedorCliente picks the seller from the routing options. A value of 0 or less
        /// means no client seller, and then the rotating seller is used for the date lookup.
        /// </summary>
        private static void ValidaVendedorClienteEDtaContato(EncaminharClientesRequest request, DistribuiContatosClientesModel model,
            out DateTime dataInicialContato, out int vendedorCliente, ValidaVendedorEClienteModel modelValidaCliente)
        {
            DateTime? dataInicio = null;
            vendedorCliente = new FatVendedorModulo().BuscaVendedorCliente(new BuscaVendedorClienteModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Cliente = modelValidaCliente.DadosCliente.Cliente,
                SelVendedorCampanha = request.SelVendedorCampanha,
                EncaminharContatoUsuario = model.EncaminharUltimoUsuario,
                DadosFatClienteVendedor = modelValidaCliente.Cliente.DadosFatClienteVendedor,
                TipoEncaminhamento = model.TipoEncaminhamento,
                PrioridadeEncaminhamento = request.PrioridadeEncaminhamento,
                ListaDepartamentos = model.ListaDepartamentos
            });

            if (modelValidaCliente.DivideContatos)
            {
                if (vendedorCliente > 0)
                {
                    dataInicio = new FatVendedorModulo().BuscaDataContato(request.Empresa, request.Revenda, vendedorCliente, request.DataHoraAbertura,
                        modelValidaCliente.DtaCalendario);
                }
                else
                {
                    dataInicio = new FatVendedorModulo().BuscaDataContato(request.Empresa, request.Revenda,
                        modelValidaCliente.VendedorCampanha, request.DataHoraAbertura, modelValidaCliente.DtaCalendario);
                }
            }

            // A null or DateTime.MinValue result falls back to the opening date.
            if (dataInicio.HasValue && dataInicio > DateTime.MinValue)
            {
                dataInicialContato = dataInicio.Value;
            }
            else
            {
                dataInicialContato = request.DataHoraAbertura;
            }
        }

        /// <summary>
        /// Creates one open CAC_CONTATO and returns its number. The start date defaults to now or
        /// the given date, and a found campaign may then replace origin, description and start
        /// date. Per-origin parameters fill any type fields left at 0, and the seller's daily quota
        /// may push the date to later business days. RENNOTIA revendas also get the
        /// marketing-action flag and timestamp.
        /// </summary>
        public long GravaContatoCampanha(SalvaContatoCampanhaModel model)
        {
            int usuario = 0, departamento = 0;

            var formaContato = model.FormaContato;
            var tipoContato = model.TipoContato;
            var subTipoContato = model.SubTipoContato;
            var origemTrafego = model.OrigemTrafego;

            var dataInicio = DateTime.Now;

            // Read from the revenda record for the RENNOTIA flags set at the end.
            var marca = new GerRevendaModulo(model.Empresa, model.Revenda).Marca;

            if (model.DtaInicialContato.HasValue)
            {
                dataInicio = model.DtaInicialContato.Value;
            }

            VerificaDepartamentoEUsuarioNovoContato(model, out usuario, out departamento);

            // Must run before the ValidaTiposContatos* calls, since it can set model.Origem from
            // the campaign type.
            dataInicio = ObtemDadosCampanhaNovoContato(model, dataInicio);

            ValidaTiposContatosPecas(model, ref formaContato, ref tipoContato, ref subTipoContato, ref origemTrafego);

            ValidaTiposContatosOficina(model, ref formaContato, ref tipoContato, ref subTipoContato, ref origemTrafego);

            ValidaTiposContatosCon(model, ref formaContato, ref tipoContato, ref subTipoContato, ref origemTrafego);

            ValidaTiposContatosSegmento(model, ref formaContato, ref tipoContato, ref subTipoContato, ref origemTrafego);

            // The quota check runs only when a seller code is set.
            if (model.Vendedor > 0)
            {
                dataInicio = VeirifcaDataAgendaVendedor(model, dataInicio);
            }

            // Next CONTATO number for this empresa and revenda; it is both the row key and the
            // return value.
            var nroContato = new FuncoesGerais().BuscaProximoNumero(model.Empresa, model.Revenda, "CAC_CONTATO", "CONTATO", 1, "");

            new CacContatoModulo().CriaRegistroCacContato(new CacContatoModel
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = nroContato,
                DtaContato = dataInicio,
                Situacao = 'A',
                DesContato = model.Descricao,
                AtivoPassivo = 'A',
                Departamento = departamento,
                TipoContato = tipoContato,
                SubTipoContato = subTipoContato,
                UsuarioAbriu = usuario,
                UsuarioEncaminhadoOriginal = usuario,
                UsuarioEncaminhado = usuario,
                Cliente = model.Cliente,
                FormaContato = formaContato,
                FormaCadastro = 'A',
                AnoAgendamento = model.AnoAgenda,
                MesAgendamento = model.MesAgenda,
                OrigemTrafego = origemTrafego,
                Origem = model.Origem.ToChar(),
                TipoRevisaoServico = model.TipoRevisaoServico,
                Chassi = model.Chassi,
                Campanha = model.Campanha,
                RennotiaAcaoMkt = marca == "RENNOTIA" ? 'S' : null,
                RennotiaDtaAcaoMkt = marca == "RENNOTIA" ? DateTime.Now : null
            });

            return nroContato;
        }

        /// <summary>
        /// A TipoRevisaoServico of exactly 0 uses the seller's delivery user and department. Any
        /// other value, including null, uses the seller's linked user and that user's department.
        /// Without a match both stay 0.
        /// </summary>
        private static void VerificaDepartamentoEUsuarioNovoContato(SalvaContatoCampanhaModel model, out int usuario, out int departamento)
        {
            usuario = 0;
            departamento = 0;
          
            if (model.TipoRevisaoServico == 0)
            {
                var usuarioDepartamento = new FatVendedorModulo().RetornaDadosVendedorIniciarEntrega(model.Empresa, model.Revenda, model.Vendedor);

                if (usuarioDepartamento != null)
                {
                    usuario = usuarioDepartamento.Usuario;
                    departamento = usuarioDepartamento.Departamento;
                }
            }
            else
            {
                var fatUsuarioVendedor = new FatVendedorModulo().ObterUsuarioVendedor(model.Empresa, model.Revenda, model.Vendedor);

                if (fatUsuarioVendedor != null)
                {
                    usuario = fatUsuarioVendedor.Usuario ?? 0;
                }

                departamento = new FatVendedorModulo().ObterDepartamento(model.Empresa, model.Revenda, usuario);
            }
        }

        /// <summary>
        /// Reads the seller's user and daily contact quota. While that user already has as many
        /// contacts on the date for this origin, the date moves to the next business day. Example:
        /// quota 20 with 20 contacts on Monday moves to Tuesday, and so on until a day has room. A
        /// quota of 0, or no data, leaves the date unchanged.
        /// </summary>
        private static DateTime VeirifcaDataAgendaVendedor(SalvaContatoCampanhaModel model, DateTime dataInicio)
        {
            int usuario;
            int qtdContatosFimDoDia;
            var usuarioContato = new FatVendedorModulo().ObterUsuarioENroContatosPorVendedor(model.Empresa, model.Revenda, model.Vendedor);

            if (usuarioContato != null)
            {
                usuario = usuarioContato.Usuario ?? 0;
                qtdContatosFimDoDia = usuarioContato.NroContatos ?? 0;

                int qtdAssociado = new CacContatoModulo().BuscaQtdContatos(usuario, dataInicio, model.Empresa, model.Revenda, model.Origem);

                if (qtdContatosFimDoDia > 0)
                {
                    while (qtdAssociado >= qtdContatosFimDoDia)
                    {
                        dataInicio = new GerCalendario().BuscaProximoDiaUtil(dataInicio, model.Empresa, model.Revenda);

                        qtdAssociado = new CacContatoModulo().BuscaQtdContatos(usuario, dataInicio, model.Empresa, model.Revenda, model.Origem);
                    }
                }
            }

            return dataInicio;
        }

        /// <summary>
        /// A null Campanha looks up campaign 0. A found campaign makes its type the origin, its
        /// name the description and its validity start the contact date, overriding any date passed
        /// in.
        /// </summary>
        private static DateTime ObtemDadosCampanhaNovoContato(SalvaContatoCampanhaModel model, DateTime dataInicio)
        {
            var campanha = new CacCampanhaModulo().ObterCampanha(model.Empresa, (int)model.Campanha.GetValueOrDefault());

            if (campanha != null)
            {
                model.Origem = campanha.Tipo.ToString();
                model.Descricao = campanha.DesCampanha;
                dataInicio = campanha.Dta_Validade_Ini;
            }

            return dataInicio;
        }

        /// <summary>
        /// For peças origin, each of the four values left at 0 in the model is taken from the peças
        /// parameters; values already set are kept.
        /// </summary>
        private static void ValidaTiposContatosPecas(SalvaContatoCampanhaModel model, ref int formaContato, ref int tipoContato, ref int subTipoContato, ref int origemTrafego)
        {
            if (model.Origem == "P")
            {
                var conf = new PecParametroModulo().GetParametrosNovoContato(model.Empresa, model.Revenda);

                if (conf != null)
                {
                    // Each field is filled on its own: a model with TipoContato 4 and FormaContato
                    // 0 keeps 4 and takes the parameter's FormaContato.
                    if (model.FormaContato == 0)
                    {
                        formaContato = conf.FormaContato.Value;
                    }

                    if (model.TipoContato == 0)
                    {
                        tipoContato = (int)conf.TipoContato.Value;
                    }

                    if (model.SubTipoContato == 0)
                    {
                        subTipoContato = (int)conf.SubtipoContato.Value;
                    }

                    if (model.OrigemTrafego == 0)
                    {
                        origemTrafego = conf.OrigemTrafego.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Oficina and revision origins take their defaults from the oficina parameters; every
        /// other origin has its agenda year and month reset to 0.
        /// </summary>
        private static void ValidaTiposContatosOficina(SalvaContatoCampanhaModel model, ref int formaContato, ref int tipoContato, ref int subTipoContato, ref int origemTrafego)
        {
            if (model.Origem == "O" || model.Origem == "R")
            {
                var conf = new OfiParametroModulo().ObterRegistroOfiParametro(model.Empresa, model.Revenda);

                if (conf != null)
                {
                    RetornaTiposContatosOficina(model, ref formaContato, ref tipoContato, ref subTipoContato, ref origemTrafego, conf);
                }
            }
            else
            {
                model.AnoAgenda = 0;
                model.MesAgenda = 0;
            }
        }

        private static void RetornaTiposContatosOficina(SalvaContatoCampanhaModel model, ref int formaContato, ref int tipoContato,
          ref int subTipoContato, ref int origemTrafego, OfiParametroCompletoModel parametrosOficina)
        {
            if (model.FormaContato == 0)
            {
                formaContato = parametrosOficina.FormaContato;
            }

            if (model.TipoContato == 0)
            {
                tipoContato = (int)parametrosOficina.TipoContato;
            }

            if (model.SubTipoContato == 0)
            {
                subTipoContato = (int)parametrosOficina.SubTipoContato;
            }

            if (model.OrigemTrafego == 0)
            {
                origemTrafego = parametrosOficina.OrigemTrafego;
            }
        }

        /// <summary>
        /// Origin C takes its defaults from the CAC parameters' *Con fields, and origin G below
        /// from the *Seg fields.
        /// </summary>
        private static void ValidaTiposContatosCon(SalvaContatoCampanhaModel model, ref int formaContato, ref int tipoContato, ref int subTipoContato, ref int origemTrafego)
        {
            if (model.Origem == "C")
            {
                var conf = new CacParametroModulo().GetParametrosNovoContato(model.Empresa, model.Revenda);

                if (conf != null)
                {
                    if (model.FormaContato == 0)
                    {
                        formaContato = conf.FormaContatoCon.Value;
                    }

                    if (model.TipoContato == 0)
                    {
                        tipoContato = (int)conf.TipoContatoCon.Value;
                    }

                    if (model.SubTipoContato == 0)
                    {
                        subTipoContato = (int)conf.SubTipoContatoCon.Value;
                    }

                    if (model.OrigemTrafego == 0)
                    {
                        origemTrafego = conf.OrigemTrafegoCon.Value;
                    }
                }
            }
        }

        private static void ValidaTiposContatosSegmento(SalvaContatoCampanhaModel model, ref int formaContato, ref int tipoContato, ref int subTipoContato, ref int origemTrafego)
        {
            if (model.Origem == "G")
            {
                var conf = new CacParametroModulo().GetParametrosNovoContatoSeg(model.Empresa, model.Revenda);

                if (conf != null)
                {
                    if (model.FormaContato == 0)
                    {
                        formaContato = conf.FormaContatoSeg.Value;
                    }

                    if (model.TipoContato == 0)
                    {
                        tipoContato = (int)conf.TipoContatoSeg.Value;
                    }

                    if (model.SubTipoContato == 0)
                    {
                        subTipoContato = (int)conf.SubTipoContatoSeg.Value;
                    }

                    if (model.OrigemTrafego == 0)
                    {
                        origemTrafego = conf.OrigemTrafegoSeg.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Writes one contact without campaign. The description restarts from
        /// DescricaoContatoGerado on each call, so revision text does not build up across clients;
        /// for origin R the revision type's description is appended. The client's own seller is
        /// used when known, otherwise the rotating one.
        /// </summary>
        public void ProcessaContatoSemCampanha(EncaminharClientesRequest request, DistribuiContatosClientesModel model, BuscaSelecaoClientesResult dadosCliente,
          ProcessaContatoCampanhaModel dadosNovoContato)
        {
          model.Descricao = model.DescricaoContatoGerado;

          if (model.Origem == "R")
          {
            // A null revision type is looked up as 0.
            model.Descricao += new OfiRevisaoServicoModulo().BuscaDescricaoTipoRevisao(model.TipoRevisaoServico ?? default(int));
          }

          RetornaEmpresaRevendaContatoNovo(request, model, dadosCliente, dadosNovoContato, out var empresa, out var revenda);

          if (dadosNovoContato.VendedorCliente > 0)
          {
            var contato = GravaContatoCampanha(new SalvaContatoCampanhaModel
            {
              Empresa = empresa,
              Revenda = revenda,
              Cliente = dadosNovoContato.Cliente,
              Campanha = null,
              Vendedor = dadosNovoContato.VendedorCliente,
              Descricao = model.Descricao,
              Origem = model.Origem,
              TipoRevisaoServico = model.TipoRevisaoServico,
              Chassi = model.Chassi,
              TipoContato = model.TipoContato,
              SubTipoContato = model.SubTipoContato,
              AnoAgenda = model.Ano,
              MesAgenda = model.Mes,
              FormaContato = model.FormaContato,
              OrigemTrafego = model.OrigemTrafego,
              PeriodoRespostaQues = 0,
              QuestionarioResp = null,
              DtaInicialContato = dadosNovoContato.DataInicialContato
            });

            // The repair link is written with the request's empresa and revenda, whichever empresa
            // and revenda the contact was created in.
            if (dadosNovoContato.EmpresaReparoPendente > 0 ||
                dadosNovoContato.RevendaReparoPendente > 0 ||
                dadosNovoContato.ContatoReparoPendente > 0)
            {
                new CacContatoModulo().AtualizaContatoReparoPendente(request.Empresa, request.Revenda, contato,
                    dadosNovoContato.EmpresaReparoPendente, dadosNovoContato.RevendaReparoPendente, dadosNovoContato.ContatoReparoPendente);
            }
          }
          else
          {
            var contato = GravaContatoCampanha(new SalvaContatoCampanhaModel
            {
              Empresa = empresa,
              Revenda = revenda,
              Cliente = dadosNovoContato.Cliente,
              Campanha = null,
              Vendedor = dadosNovoContato.VendedorCampanha,
              Descricao = model.Descricao,
              Origem = model.Origem,
              TipoRevisaoServico = model.TipoRevisaoServico,
              Chassi = model.Chassi,
              TipoContato = model.TipoContato,
              SubTipoContato = model.SubTipoContato,
              AnoAgenda = model.Ano,
              MesAgenda = model.Mes,
              FormaContato = model.FormaContato,
              OrigemTrafego = model.OrigemTrafego,
              PeriodoRespostaQues = 0,
              QuestionarioResp = null,
              DtaInicialContato = dadosNovoContato.DataInicialContato
            });

            if (dadosNovoContato.EmpresaReparoPendente > 0 ||
                dadosNovoContato.RevendaReparoPendente > 0 ||
                dadosNovoContato.ContatoReparoPendente > 0)
            {
              new CacContatoModulo().AtualizaContatoReparoPendente(request.Empresa, request.Revenda, contato,
                  dadosNovoContato.EmpresaReparoPendente, dadosNovoContato.RevendaReparoPendente, dadosNovoContato.ContatoReparoPendente);
            }
          }
        }

        /// <summary>
        /// Revision contacts with a revision type, a known origin empresa and revenda and no client
        /// seller are created in that origin empresa and revenda; all others use the request's.
        /// </summary>
        private static void RetornaEmpresaRevendaContatoNovo(EncaminharClientesRequest request, DistribuiContatosClientesModel model, BuscaSelecaoClientesResult dadosCliente, ProcessaContatoCampanhaModel dadosNovoContato, out int empresa, out int revenda)
        {
            if (model.Origem == "R" && model.TipoRevisaoServico > 0 && dadosCliente.EmpresaOrigem > 0 && dadosCliente.RevendaOrigem > 0 && dadosNovoContato.VendedorCliente == 0)
            {
                empresa = (int)dadosCliente.EmpresaOrigem;
                revenda = (int)dadosCliente.RevendaOrigem;
            }
            else
            {
                empresa = request.Empresa;
                revenda = request.Revenda;
            }
        }

        /// <summary>
        /// Campaign contacts are always created in the request's empresa and revenda with null
        /// origin and description, which GravaContatoCampanha fills from the campaign. The two
        /// branches differ only in the seller: the client's when known, otherwise the rotating one.
        /// </summary>
        public void ProcessaContatoComCampanha(EncaminharClientesRequest request, DistribuiContatosClientesModel model, BuscaSelecaoClientesResult dadosCliente, CacCampanhaModel dadosCampanha, ProcessaContatoCampanhaModel dadosNovoContato)
        {
            if (dadosNovoContato.VendedorCliente > 0)
            {
                long contato = GravaContatoCampanha(new SalvaContatoCampanhaModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Cliente = dadosCliente.Cliente,
                    Campanha = (long)dadosCampanha.Campanha,
                    Vendedor = dadosNovoContato.VendedorCliente,
                    Descricao = null,
                    Origem = null,
                    TipoRevisaoServico = model.TipoRevisaoServico,
                    Chassi = model.Chassi,
                    TipoContato = model.TipoContato,
                    SubTipoContato = model.SubTipoContato,
                    AnoAgenda = model.Ano,
                    MesAgenda = model.Mes,
                    FormaContato = model.FormaContato,
                    OrigemTrafego = model.OrigemTrafego,
                    PeriodoRespostaQues = 0,
                    QuestionarioResp = null,
                    DtaInicialContato = dadosNovoContato.DataInicialContato
                });

                if (dadosNovoContato.EmpresaReparoPendente > 0 ||
                    dadosNovoContato.RevendaReparoPendente > 0 ||
                    dadosNovoContato.ContatoReparoPendente > 0)
                {
                    new CacContatoModulo().AtualizaContatoReparoPendente(request.Empresa, request.Revenda, contato,
                        dadosNovoContato.EmpresaReparoPendente, dadosNovoContato.RevendaReparoPendente, dadosNovoContato.ContatoReparoPendente);
                }
            }
            else
            {
                long contato = GravaContatoCampanha(new SalvaContatoCampanhaModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Cliente = dadosCliente.Cliente,
                    Campanha = (long)dadosCampanha.Campanha,
                    Vendedor = dadosNovoContato.VendedorCampanha,
                    Descricao = null,
                    Origem = null,
                    TipoRevisaoServico = model.TipoRevisaoServico,
                    Chassi = model.Chassi,
                    TipoContato = model.TipoContato,
                    SubTipoContato = model.SubTipoContato,
                    AnoAgenda = model.Ano,
                    MesAgenda = model.Mes,
                    FormaContato = model.FormaContato,
                    OrigemTrafego = model.OrigemTrafego,
                    PeriodoRespostaQues = 0,
                    QuestionarioResp = null,
                    DtaInicialContato = dadosNovoContato.DataInicialContato
                });

                if (dadosNovoContato.EmpresaReparoPendente > 0 ||
                    dadosNovoContato.RevendaReparoPendente > 0 ||
                    dadosNovoContato.ContatoReparoPendente > 0)
                {
                    new CacContatoModulo().AtualizaContatoReparoPendente(request.Empresa, request.Revenda, contato,
                        dadosNovoContato.EmpresaReparoPendente, dadosNovoContato.RevendaReparoPendente, dadosNovoContato.ContatoReparoPendente);
                }
            }
        }
    }
}
