/*
 * Handles workshop scheduling details for one dealership request. It saves edited request details,
 * repricing services and parts when the service type changes, reads and writes the technical
 * details, and fills the scheduling screen when a plate or chassis is entered. Both write paths
 * open a DbContext transaction and commit only after every step succeeds. On any exception they
 * roll back and rethrow a BeltaroException that carries only the message. The plate and chassis
 * handlers share one flow: read the dealership brand, look up the vehicle through
 * RetornaConsultaValidada, copy brand-specific fields from ValidaCamposVw, then add the passage
 * warning and recall data.
 */
using MelveLin.DTO.Interfaces.Fabrica.Scania;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AgendamentoModulo : BaseModulo
    {
        /// <summary>
        /// Saves edited workshop details of one request in a single transaction. If the work-order
        /// service type changed, every requested service and part is repriced first. If a non-empty
        /// original description was changed at an SCA dealership, an event is queued through
        /// modulo. The new details are written last, then committed. A null request, or a service
        /// type whose text form is empty, does nothing at all.
        /// </summary>
        public void ConfirmaDetalhesOficina(DTO.Models.Oficina.ConfirmaDetalhesOficina request, IScaOsEnviarService modulo = null)
        {
            // Module objects are created on each call and share no state; the work below is tied
            // together only by the transaction passed to each method.
            MelveLin.Oficina.Modulo.OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo = new MelveLin.Oficina.Modulo.OfiServicoSolicitadoModulo();
            MelveLin.Oficina.Modulo.OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo = new MelveLin.Oficina.Modulo.OfiPecaSolicitadaModulo();
            MelveLin.Oficina.Modulo.OfiSolicitacaoModulo ofiSolicitacaoModulo = new MelveLin.Oficina.Modulo.OfiSolicitacaoModulo();
            MelveLin.Geral.Modulos.GerRevendaModulo gerRevendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo();
            MelveLin.Oficina.Modulo.OfiAtendimentoModulo ofiAtendimentoModulo = new MelveLin.Oficina.Modulo.OfiAtendimentoModulo();
            FuncoesGeraisOficinaApplicationModulo funcoesGeraisOficinaApplicationModulo = new FuncoesGeraisOficinaApplicationModulo(null);

            if (request != null)
            {
                if (!string.IsNullOrEmpty(request.DadosAlterados.TipoServicoOs.ToString()))
                {
                    // Repricing below runs only when the service type for the work order actually
                    // changed. The changed details are saved either way.
                    var tipoServicoAlterado = request.DadosAlterados.TipoServicoOs != request.DadosOriginais.TipoServicoOs;
                    {
                        // Every read and write below gets this transaction, so a failure at any
                        // step undoes the repricing, the queued event and the detail change
                        // together.
                        var transaction = DbContext.IniciaTransacao();
                        try
                        {
                            if (tipoServicoAlterado)
                            {
                                // Loads the requested services, the requested parts and the price
                                // policy of the attendance's chassis; the new service type is
                                // converted to the workshop enum once, before both loops.
                                var ofiServicoSolicitacoAtendimentoModel = ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);
                                var conPecaSolicitadaModels = ofiPecaSolicitadaModulo.ConPecaSolicitada(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);
                                var atendimentoChassiPoliticaPrecoResult = ofiAtendimentoModulo.ObterAtendimentoChassiPoliticaPreco(request.Empresa, request.Revenda, request.Contato, transaction);
                                var tipoServicoOficinaEnum = funcoesGeraisOficinaApplicationModulo.RetornaNumTipoServicoOficina(request.DadosAlterados.TipoServicoOs);
                                foreach (var item in ofiServicoSolicitacoAtendimentoModel)
                                {
                                    // Each service is priced with BuscaPrecoServico from its
                                    // service code, the new service type and the attendance price
                                    // policy; the price is cast to double and stored on the same
                                    // launch number.
                                    var valor = funcoesGeraisOficinaApplicationModulo.BuscaPrecoServico(request.Empresa, request.Revenda, (int)item.Servico, (Utils.Enums.TipoServicoOficinaEnum)tipoServicoOficinaEnum, null, false, null, atendimentoChassiPoliticaPrecoResult.PoliticaPreco, transaction);
                                    ofiServicoSolicitadoModulo.AtualizarValorOfiServicoSolicitado(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, item.NroLancamento, (double)valor, transaction);
                                }

                                foreach (var item in conPecaSolicitadaModels)
                                {
                                    // Parts are priced by stock item and the new service type,
                                    // without the price policy. The existing discount value and
                                    // percentage are written back unchanged, with a missing one
                                    // stored as 0.
                                    var valor = funcoesGeraisOficinaApplicationModulo.BuscaPrecoPeca(request.Empresa, request.Revenda, (int)item.ItemEstoque, tipoServicoOficinaEnum, null, null, null, null, null, null, 0, null, null, false, null, null, null, null, 0, null, transaction);
                                    ofiPecaSolicitadaModulo.AlterarValores(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, item.NroLancamento, valor, (decimal)item.ValDesconto.GetValueOrDefault(), (decimal)item.PerDesconto.GetValueOrDefault(), (System.Data.Common.DbTransaction)transaction);
                                }
                            }

                            // The factory queue is fed only when an original description exists
                            // and differs from the edited one; an empty original never triggers
                            // it, even when a new description is typed.
                            if (!string.IsNullOrEmpty(request.DadosOriginais.DesSolicitacao) && request.DadosOriginais.DesSolicitacao != request.DadosAlterados.DesSolicitacao)
                            {
                                // ObterMarca is called without the transaction, and only the exact
                                // brand code "SCA" queues the event.
                                if (gerRevendaModulo.ObterMarca(request.Empresa, request.Revenda) == "SCA")
                                {
                                    // The event carries the request key, no work-order number,
                                    // launch or item, action 0 and the event char 'R'. It is
                                    // written inside the open transaction, so a later rollback
                                    // removes it too.
                                    modulo.GravaFilaOSEnviar(new DTO.Requests.Fabrica.Scania.ScaOsEnviarRequest
                                    {
                                        Empresa = request.Empresa,
                                        Revenda = request.Revenda,
                                        Contato = request.Contato,
                                        NroOs = null,
                                        Acao = 0,
                                        NroSolicitacao = request.NroSolicitacao,
                                        NroLancamento = null,
                                        Evento = "R"[0],
                                        DesItemEstoque = null,
                                        ItemEstoquePub = null,
                                        Quantidade = 0,
                                    }, transaction);
                                }
                            }

                            // Every edited field is copied from DadosAlterados, including ones
                            // equal to the original, so the stored request ends up matching the
                            // edited details.
                            var alteraDadosDetalhesOficina = new DTO.Models.Oficina.AlteraDadosDetalhesOficina
                            {
                                Empresa = request.Empresa,
                                Revenda = request.Revenda,
                                Contato = request.Contato,
                                NroSolicitacao = request.NroSolicitacao,
                                TipoServico = request.DadosAlterados.TipoServico,
                                DescTipoServico = request.DadosAlterados.DescTipoServico,
                                CategoriaServico = request.DadosAlterados.CategoriaServico,
                                DesCategoriaServico = request.DadosAlterados.DesCategoriaServico,
                                TipoServicoOs = request.DadosAlterados.TipoServicoOs,
                                DesSolicitacao = request.DadosAlterados.DesSolicitacao,
                                DesObservacao = request.DadosAlterados.DesObservacao,
                                Situacao = request.DadosAlterados.Situacao
                            };

                            ofiSolicitacaoModulo.AlteraDetalhesOficina(alteraDadosDetalhesOficina, transaction);
                            DbContext.FazCommit(transaction);
                        }
                        catch (System.Exception excecao)
                        {
                            // The transaction is rolled back first. Then only the message is kept
                            // in the rethrown BeltaroException, so the original exception type and
                            // stack trace do not reach the caller.
                            DbContext.FazRollback(transaction);
                            throw new ExceptionManager.BeltaroException(excecao.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Technical details of one request: the service type, the five technical-assistance codes,
        /// the five causing parts (with descriptions), the failure code and who caused the problem.
        /// An unknown request gives an empty model with only its key filled.
        /// </summary>
        public DTO.Models.Oficina.RetornaDetalhesOficinaTecnica DetalhesOficinaTecnica(int empresa, int revenda, int nroSolicitacao, long contato)
        {
            var modSolicitacao = new MelveLin.Oficina.Modulo.OfiSolicitacaoModulo();
            var modTipoServico = new MelveLin.Oficina.Modulo.OfiTipoServicoModulo();

            var modelo = new DTO.Models.Oficina.RetornaDetalhesOficinaTecnica
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                NroSolicitacao = nroSolicitacao
            };

            // Read without a transaction; when no request matches, the caller gets the key-only
            // model built above.
            var oficina = modSolicitacao.ObterOfiSolicitacao(empresa, revenda, contato, nroSolicitacao);
            if (oficina == null)
                return modelo;

            // Causing parts are resolved to code and description through the stock catalogue;
            // slots that cannot be resolved keep their default values.
            var pecasCausadoras = RetornaPecasCausadoras(oficina, empresa);
            modelo.SelPecaCausadora1 = pecasCausadoras.SelPecaCausadora1;
            modelo.DescPecaCausadora1 = pecasCausadoras.DescPecaCausadora1;
            modelo.SelPecaCausadora2 = pecasCausadoras.SelPecaCausadora2;
            modelo.DescPecaCausadora2 = pecasCausadoras.DescPecaCausadora2;
            modelo.SelPecaCausadora3 = pecasCausadoras.SelPecaCausadora3;
            modelo.DescPecaCausadora3 = pecasCausadoras.DescPecaCausadora3;
            modelo.SelPecaCausadora4 = pecasCausadoras.SelPecaCausadora4;
            modelo.DescPecaCausadora4 = pecasCausadoras.DescPecaCausadora4;
            modelo.SelPecaCausadora5 = pecasCausadoras.SelPecaCausadora5;
            modelo.DescPecaCausadora5 = pecasCausadoras.DescPecaCausadora5;

            modelo.NroOrcamento = oficina.NroOrcamento;
            modelo.TipoServico = oficina.TipoServico;
            // The service type code is kept, and its description is looked up separately for the
            // same company and dealership.
            modelo.DesTipoServico = modTipoServico.RetornaDesTipoServico(empresa, revenda, oficina.TipoServico);
            // TipoSolicitacao is filled from the work-order service type, not from TipoServico.
            modelo.TipoSolicitacao = oficina.TipoServicoOs;
            modelo.Situacao = oficina.Situacao;
            modelo.AssistenciaTecnica1 = oficina.AssistTecnica1;
            modelo.AssistenciaTecnica2 = oficina.AssistTecnica2;
            modelo.AssistenciaTecnica3 = oficina.AssistTecnica3;
            modelo.AssistenciaTecnica4 = oficina.AssistTecnica4;
            modelo.AssistenciaTecnica5 = oficina.AssistTecnica5;
            modelo.CodFalha = oficina.CodFalha;
            modelo.CausadorProblema = oficina.CausadorProblema;

            return modelo;
        }

        /// <summary>
        /// Fills up to five causing-part slots. For each slot N, a stored ItemEstoqueCausadorN
        /// whose text form is blank after trimming is skipped. Otherwise it is looked up by
        /// company, and SelPecaCausadoraN and DescPecaCausadoraN receive the catalogue item and its
        /// description. A lookup returning null leaves that slot empty, so slot 3 can be filled
        /// while slot 2 stays empty.
        /// </summary>
        private DTO.Models.Oficina.DadosPecaCausadoraModel RetornaPecasCausadoras(DTO.Models.Oficina.OfiSolicitacaoResultModel dadosOfiSolicitacao, int empresa, System.Data.IDbTransaction transaction = null)
        {
            var pecItemEstoqueModulo = new MelveLin.Pecas.Modulos.PecItemEstoqueModulo();
            var dadosPecaCausadora = new DTO.Models.Oficina.DadosPecaCausadoraModel();

            // Slots 2 to 5 below repeat this pattern; each slot is handled on its own and does not
            // depend on the others.
            if (!string.IsNullOrEmpty(dadosOfiSolicitacao.ItemEstoqueCausador1.ToString().Trim()))
            {
                var itemEstoqueDescricao = pecItemEstoqueModulo.RetornaItemEstoqueDescricao(empresa, dadosOfiSolicitacao.ItemEstoqueCausador1, transaction);
                if (itemEstoqueDescricao != null)
                {
                    dadosPecaCausadora.SelPecaCausadora1 = itemEstoqueDescricao.ItemEstoque;
                    dadosPecaCausadora.DescPecaCausadora1 = itemEstoqueDescricao.DesItemEstoque;
                }
            }
            if (!string.IsNullOrEmpty(dadosOfiSolicitacao.ItemEstoqueCausador2.ToString().Trim()))
            {
                var itemEstoqueDescricao = pecItemEstoqueModulo.RetornaItemEstoqueDescricao(empresa, dadosOfiSolicitacao.ItemEstoqueCausador2, transaction);
                if (itemEstoqueDescricao != null)
                {
                    dadosPecaCausadora.SelPecaCausadora2 = itemEstoqueDescricao.ItemEstoque;
                    dadosPecaCausadora.DescPecaCausadora2 = itemEstoqueDescricao.DesItemEstoque;
                }
            }
            if (!string.IsNullOrEmpty(dadosOfiSolicitacao.ItemEstoqueCausador3.ToString().Trim()))
            {
                var itemEstoqueDescricao = pecItemEstoqueModulo.RetornaItemEstoqueDescricao(empresa, dadosOfiSolicitacao.ItemEstoqueCausador3, transaction);
                if (itemEstoqueDescricao != null)
                {
                    dadosPecaCausadora.SelPecaCausadora3 = itemEstoqueDescricao.ItemEstoque;
                    dadosPecaCausadora.DescPecaCausadora3 = itemEstoqueDescricao.DesItemEstoque;
                }
            }
            if (!string.IsNullOrEmpty(dadosOfiSolicitacao.ItemEstoqueCausador4.ToString().Trim()))
            {
                var itemEstoqueDescricao = pecItemEstoqueModulo.RetornaItemEstoqueDescricao(empresa, dadosOfiSolicitacao.ItemEstoqueCausador4, transaction);
                if (itemEstoqueDescricao != null)
                {
                    dadosPecaCausadora.SelPecaCausadora4 = itemEstoqueDescricao.ItemEstoque;
                    dadosPecaCausadora.DescPecaCausadora4 = itemEstoqueDescricao.DesItemEstoque;
                }
            }
            if (!string.IsNullOrEmpty(dadosOfiSolicitacao.ItemEstoqueCausador5.ToString().Trim()))
            {
                var itemEstoqueDescricao = pecItemEstoqueModulo.RetornaItemEstoqueDescricao(empresa, dadosOfiSolicitacao.ItemEstoqueCausador5, transaction);
                if (itemEstoqueDescricao != null)
                {
                    dadosPecaCausadora.SelPecaCausadora5 = itemEstoqueDescricao.ItemEstoque;
                    dadosPecaCausadora.DescPecaCausadora5 = itemEstoqueDescricao.DesItemEstoque;
                }
            }

            return dadosPecaCausadora;
        }

        /// <summary>
        /// Writes the technical details in one transaction: ehUpdate true changes the existing
        /// data, false inserts new data. The matching confirmation text is returned only after the
        /// commit. On failure the transaction is rolled back and a BeltaroException with just the
        /// message is thrown, so no text is returned.
        /// </summary>
        public string ExecucaoDetalhesOficinaTecnica(DTO.Models.Oficina.RetornaDetalhesOficinaTecnica request, bool ehUpdate)
        {
            MelveLin.Oficina.Modulo.OfiSolicitacaoModulo ofiSolicitacaoModulo = new MelveLin.Oficina.Modulo.OfiSolicitacaoModulo();
            string mensagem = "";
            var transaction = DbContext.IniciaTransacao();
            try
            {
                if (ehUpdate)
                {
                    ofiSolicitacaoModulo.AlteraDadosOfiSolicitacaoDetalhesOficina(request, transaction);
                    mensagem = "Dados alterados com sucesso.";
                }
                else
                {
                    ofiSolicitacaoModulo.InsereDadosOfiSolicitacaoDetalhesOficina(request, transaction);
                    mensagem = "Dados inseridos com sucesso.";
                }
                DbContext.FazCommit(transaction);
            }
            catch (System.Exception excecao)
            {
                DbContext.FazRollback(transaction);
                throw new ExceptionManager.BeltaroException(excecao.Message);
            }
            return mensagem;
        }

        /// <summary>
        /// Fills the scheduling screen after a plate is entered. The dealership brand is read first
        /// because the vehicle lookup, the VW fields and the recall rule all depend on it.
        /// </summary>
        public DTO.Models.Oficina.PlacaChassiChangeAgendaResult PlacaChangeAgenda(DTO.Models.Oficina.PlacaChassiChangeAgendaRequest request)
        {
            var gerRevendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo(DbContext);
            var revendaResult = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda);
            // Every part of the result is created empty up front, so the early returns below still
            // return sub-objects that are not null.
            var result = new DTO.Models.Oficina.PlacaChassiChangeAgendaResult();
            result.Dados = new DTO.Models.Oficina.ObterVeiculoChassiResult();
            result.AvisoPassagem = new DTO.Models.Faturamento.AvisoPassagemModel();
            result.ControleInputVisiveis = new DTO.Models.Faturamento.ControleTelaTrocaVeiculos();
            result.MostraRecall = new DTO.Models.Oficina.MostraRecallModel();

            // For a previous appointment nothing is looked up and the empty result is returned as
            // is.
            if (request.AgendamentoAnterior)
            {
                return result;
            }

            // A real plate goes to the vehicle lookup; an empty plate or the placeholder "S/P"
            // goes to the chassis field handling instead.
            if (!string.IsNullOrEmpty(request.Placa) && request.Placa != "S/P")
            {
                var veiculoChassiResult = RetornaConsultaValidada(request, revendaResult.Marca);

                // A lookup with no model leaves Dados empty, but the method still continues to the
                // passage warning and recall below.
                if ((veiculoChassiResult != null) && (!string.IsNullOrEmpty(veiculoChassiResult.Modelo)))
                {
                    // When model validation fails, the method returns at once with empty Dados and
                    // no warning or recall, before anything is copied into the result.
                    if (!ValidaModeloVeiculo(request.Empresa, veiculoChassiResult.Modelo, veiculoChassiResult.Chassi, veiculoChassiResult.Cor, veiculoChassiResult.Categoria, request.PerguntaSimNaoValidaModelo))
                    {
                        return result;
                    }
                    result.Dados = veiculoChassiResult;

                    // Only the two visibility flags, the vehicle type and the fuel description are
                    // copied from ValidaCamposVw; the other values it sets are not copied.
                    var retornoCampos = ValidaCamposVw(revendaResult.Marca, request.Usuario);
                    result.ControleInputVisiveis.BotaoClassificaCondicaoVisivel = retornoCampos.ControleInputVisiveis.BotaoClassificaCondicaoVisivel;
                    result.ControleInputVisiveis.RadioGrupoManutencaoVwVisivel = retornoCampos.ControleInputVisiveis.RadioGrupoManutencaoVwVisivel;
                    result.Dados.TipoVeiculo = retornoCampos.Dados.TipoVeiculo;
                    result.Dados.DesCombustivel = retornoCampos.Dados.DesCombustivel;
                }
            }
            else
            {
                var retornoCampos = ValidaCamposChassi(request);
                result.Dados = retornoCampos.Dados;
                result.ControleInputVisiveis = retornoCampos.ControleInputVisiveis;
            }

            // A missing client is passed as 0.
            result.AvisoPassagem = AvisoPassagemSelrozo(request.Empresa, request.Revenda, request.Cliente ?? 0);          

            result.MostraRecall = ValidaMostraRecall(request, revendaResult.Marca);

            // Reads the model from Dados, so an empty model, for example from a lookup with no
            // match, keeps the tab hidden.
            result.ControleInputVisiveis.TabSolicitacoesRennotiaServiceMeasureVisible = ValidaCampoRennotiaServiceMeasure(request, result.Dados.Modelo);

            return result;
        }

        /// <summary>
        /// Runs TestaAgenda only for an internal call with a client. A null chamadaExterna counts
        /// as false and a null cliente as 0. So cliente 15 with chamadaExterna null is tested,
        /// while cliente null or chamadaExterna true skips the test.
        /// </summary>
        private void VerificaSeTestaAgenda(DTO.Models.Oficina.PlacaChassiChangeAgendaRequest request, int? cliente, bool? chamadaExterna = false)
        {
            if (!(chamadaExterna ?? false) && (cliente ?? 0) > 0)
            {
                TestaAgenda(request);
            }
        }

        /// <summary>
        /// Maps the VW maintenance group to the radio index: 1 gives 'C' and any other value gives
        /// 'A'. For example, null becomes 0 and therefore 'A'.
        /// </summary>
        private char ValidaIndexGrupoManutencaoVw(int? grupoManutencao)
        {
            return (grupoManutencao ?? 0) == 1 ? 'C' : 'A';
        }

        /// <summary>
        /// The tab is visible only when all three hold: there is a model, the dealership uses
        /// Xentry, and the model's family brand is "RENNOTIA" or "SMT".
        /// </summary>
        private bool ValidaCampoRennotiaServiceMeasure(DTO.Models.Oficina.PlacaChassiChangeAgendaRequest request, string modelo)
        {
            bool tabSolicitacoesRennotiaServiceMeasureVisible = false;
            // Without a model the Xentry setting is never read.
            if (!string.IsNullOrEmpty(modelo))
            {
                var rennoTiaParametroModulo = new MelveLin.Fabrica.RENNOTIA.Modulo.RENNOTIAParametroModulo();
                if (rennoTiaParametroModulo.UtilizaXentry(request.Empresa, request.Revenda))
                {
                    var visibilidade = false;
                    var veiFamiliaModulo = new MelveLin.Veiculo.Modulo.VeiFamiliaModulo();
                    // The brand comes from the model's family and is compared exactly, so case
                    // matters.
                    var marcaXentry = veiFamiliaModulo.RetornaMarcaXentryFamilia(request.Empresa, modelo);
                    
                    if (marcaXentry == "RENNOTIA" || marcaXentry == "SMT")
                    {
                        visibilidade = true;
                    };
                    tabSolicitacoesRennotiaServiceMeasureVisible = visibilidade;
                }
            }
            return tabSolicitacoesRennotiaServiceMeasureVisible;
        }

        /// <summary>
        /// Menu 70100 always loads recalls. For RALRETOR, CHRY and JEEP they are loaded only when they
        /// have not been shown yet. Otherwise the model stays empty.
        /// </summary>
        private DTO.Models.Oficina.MostraRecallModel ValidaMostraRecall(DTO.Models.Oficina.PlacaChassiChangeAgendaRequest request, string marca)
        {
            // Starts empty, so a request that matches neither rule below gets an empty model.
            DTO.Models.Oficina.MostraRecallModel mostraRecall = new DTO.Models.Oficina.MostraRecallModel();

            if (request.UltimoMenuChamado == 70100)
            {
                mostraRecall = MostraRecall(request.Empresa, request.Revenda, request.Chassi); 
            }

            // Checked after the menu rule. When both rules apply, MostraRecall runs a second time
            // and that result replaces the first.
            if (marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP")
            {
                if (!request.JaMostrouRecall)
                {
                    mostraRecall = MostraRecall(request.Empresa, request.Revenda, request.Chassi);
                }
            }
            return mostraRecall;
        }

        /// <summary>
        /// Tries up to three vehicle queries in order and keeps the first result that is not null.
        /// The second query runs only when the first finds nothing and the client code is above 0.
        /// The third runs only for a TOYO dealership, using client and plate without the chassis.
        /// The result can still be null, for example for a plate with no client at a non-TOYO
        /// dealership that the first query does not find.
        /// </summary>
        private DTO.Models.Oficina.ObterVeiculoChassiResult RetornaConsultaValidada(DTO.Models.Oficina.PlacaChassiChangeAgendaRequest request, string marca)
        {
            var ofiFichaSeguimentoModulo = new MelveLin.Oficina.Modulo.OfiFichaSeguimentoModulo();
            var veiculoChassiResult = ofiFichaSeguimentoModulo.MontaSqlPlacaChassiChangeUm(request.Empresa, request.Cliente, request.Placa, request.Chassi, marca, false);
            if (veiculoChassiResult == null)
            {
                if ((request.Cliente ?? 0) > 0)
                {
                    veiculoChassiResult = ofiFichaSeguimentoModulo.MontaSqlPlacaChassiChangeDois(request.Empresa, request.Cliente, request.Placa, request.Chassi, marca, false);
                }
            }

            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "TOYO"))
            {
                if ((veiculoChassiResult == null))
                {
                    veiculoChassiResult = ofiFichaSeguimentoModulo.MontaSqlPlacaChassiChangeTres(request.Empresa, request.Cliente, request.Placa);
                }
            }
            return veiculoChassiResult;
        }

        /// <summary>
        /// Turns the one-letter vehicle type into its label: "P", "C" and "T" become PASSEIO,
        /// COMERCIAL and TAXI. Any other code, null included, gives an empty string.
        /// </summary>
        private string RetornaTipoVeiculoValidado(string tipoVeiculo)
        {
            string tipo = "";
            switch (tipoVeiculo)
            {
                case "P":
                    tipo = "PASSEIO";
                    break;
                case "C":
                    tipo = "COMERCIAL";
                    break;
                case "T":
                    tipo = "TAXI";
                    break;
                default:
                    break;
            }

            return tipo;
        }

        /// <summary>
        /// Gets the fuel description for the one-character code from the fuel module, passing the
        /// code as a string.
        /// </summary>
        private string RetornaDesCombustivelValidada(char combustivel)
        {
            if (!string.IsNullOrEmpty(combustivel.ToString()))
            {
                var veiCombustivelModulo = new MelveLin.Veiculo.Modulo.VeiCombustivelModulo();
                return veiCombustivelModulo.GetDesCombustivel(combustivel.ToString());
            }
            else
            {
                return combustivel.ToString();
            }

        }

        /// <summary>
        /// Fills the scheduling screen after a chassis is entered. It follows the same steps as
        /// PlacaChangeAgenda but is keyed on the chassis, has no model validation or Rennotia tab,
        /// and ends with brand-specific chassis checks.
        /// </summary>
        public DTO.Models.Oficina.PlacaChassiChangeAgendaResult ChassiChangeAgenda(DTO.Models.Oficina.PlacaChassiChangeAgendaRequest request)
        {
            var ofiFichaSeguimentoModulo = new MelveLin.Oficina.Modulo.OfiFichaSeguimentoModulo();
            var toyVeiculoRestricaoGarantiaModulo = new MelveLin.Fabrica.Selrozo.Modulos.ToyVeiculoRestricaoGarantiaModulo();
            var gerRevendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo(DbContext);
            var revendaResult = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda);
            var result = new DTO.Models.Oficina.PlacaChassiChangeAgendaResult();
            result.Dados = new DTO.Models.Oficina.ObterVeiculoChassiResult();
            result.AvisoPassagem = new DTO.Models.Faturamento.AvisoPassagemModel();
            result.ControleInputVisiveis = new DTO.Models.Faturamento.ControleTelaTrocaVeiculos();
            result.MostraRecall = new DTO.Models.Oficina.MostraRecallModel();
            if (request.AgendamentoAnterior)
            {
                return result;
            }
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                // The lookup result is stored even when it is null; the VW fields are applied only
                // to a vehicle that was found.
                var consultaResult = RetornaConsultaValidada(request, revendaResult.Marca);

                result.Dados = consultaResult;
                if (result.Dados != null)
                {
                    var retornoCampos = ValidaCamposVw(revendaResult.Marca, request.Usuario);
                    result.ControleInputVisiveis.BotaoClassificaCondicaoVisivel = retornoCampos.ControleInputVisiveis.BotaoClassificaCondicaoVisivel;
                    result.ControleInputVisiveis.RadioGrupoManutencaoVwVisivel = retornoCampos.ControleInputVisiveis.RadioGrupoManutencaoVwVisivel;
                    result.Dados.TipoVeiculo = retornoCampos.Dados.TipoVeiculo;
                    result.Dados.DesCombustivel = retornoCampos.Dados.DesCombustivel;
                }
            }
            else 
            {
                var retorno = ValidaCamposChassi(request);
                result.Dados = retorno.Dados;
                result.ControleInputVisiveis = retorno.ControleInputVisiveis;

                // In this branch the chassis is always empty, so the method returns here. The
                // passage warning, recall and chassis checks below are reached only when a chassis
                // was given.
                if (string.IsNullOrEmpty(request.Chassi))
                {
                    return result;
                }
            }

            result.AvisoPassagem = AvisoPassagemSelrozo(request.Empresa, request.Revenda, request.Cliente ?? 0);

            result.MostraRecall = ValidaMostraRecall(request, revendaResult.Marca);

            // The Renault check, the vehicle warranty-restriction check and the PPS check run
            // last, after the result is complete, each with the request's chassis and, for the
            // first two, the dealership brand.
            ofiFichaSeguimentoModulo.ValidaRenaultChassiChange(revendaResult.Marca, request.Chassi);
            toyVeiculoRestricaoGarantiaModulo.ValidaRestricaoChassiChange(request.Chassi, revendaResult.Marca);
            ValidaChassiPps(request);

            return result;
        }

        /// <summary>
        /// Validação para campos especificos da marca VW
        /// </summary>
        private DTO.Models.Oficina.PlacaChassiChangeAgendaResult ValidaCamposVw(string marca, int usuario)
        {
            // Starts from a new vehicle model; the maintenance group, type and fuel values used
            // below are read from that model.
            DTO.Models.Oficina.PlacaChassiChangeAgendaResult result = new DTO.Models.Oficina.PlacaChassiChangeAgendaResult();
            result.Dados = new DTO.Models.Oficina.ObterVeiculoChassiResult();
            result.ControleInputVisiveis = new DTO.Models.Faturamento.ControleTelaTrocaVeiculos();
            // Both visibility flags are set to false for every brand; only the enabled state and
            // the index depend on VW.
            result.ControleInputVisiveis.BotaoClassificaCondicaoVisivel = false;
            result.ControleInputVisiveis.RadioGrupoManutencaoVwVisivel = false;

            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "VW"))
            {
                // VW only: the button is enabled by the user's permission for function 716, and
                // the radio index comes from the maintenance group through
                // ValidaIndexGrupoManutencaoVw.
                result.ControleInputVisiveis.BotaoClassificaCondicaoHabilitado = new MelveLin.Geral.FuncoesGerais().PermissaoFuncao(usuario, 716);
                result.ControleInputVisiveis.RadioGrupoManutencaoVwIndex = ValidaIndexGrupoManutencaoVw(result.Dados.GrupoManutencao);
            }

            // Runs for every brand: the type code becomes its label and the fuel code becomes its
            // description.
            result.Dados.TipoVeiculo = RetornaTipoVeiculoValidado(result.Dados.TipoVeiculo);
            result.Dados.DesCombustivel = RetornaDesCombustivelValidada(result.Dados.Combustivel);

            return result;
        }
    }
}
