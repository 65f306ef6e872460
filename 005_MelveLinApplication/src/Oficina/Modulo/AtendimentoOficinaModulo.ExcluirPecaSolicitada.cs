/*
 * Recalculates service prices on a workshop request and deletes requested parts from it.
 * AtualizarValorServicoPorSolicitacao reads the brand, service type, OS number and price policy.
 * It then prices each requested service that a kit did not already price, saves the value and
 * discount, and copies them to the OS when one exists. ExcluirOfiPecaSolicitada deletes a single
 * part: it rejects the call until confirmation is given, checks permissions and blocking states,
 * and then logs, deletes and tidies up related records. ExcluirPecaPorSolicitacao runs that
 * single-part deletion over every part of a request. Each method opens its own transaction only
 * when the caller passes none, and commits or rolls back only a transaction it opened.
 */
namespace MelveLin.Application.Oficina.Modulo
{
    using System;
    using System.Collections.Generic;

    using MelveLin.DTO.Enums;
    using MelveLin.DTO.Interfaces.Oficina;
    using MelveLin.DTO.Interfaces.Pecas;
    using MelveLin.DTO.Models.Geral;
    using MelveLin.DTO.Models.IntegracaoContabil;
    using MelveLin.DTO.Models.Mobile;
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.DTO.Models.Pecas;
    using MelveLin.DTO.Models.VeiculoCompartilhado;
    using MelveLin.ExceptionManager;
    using MelveLin.Infra.Extensions;
    using MelveLin.Infra.Modulos;
    using MelveLin.Oficina.Modulo;
    using MelveLin.Pecas.Compartilhado.Modulos;
    using MelveLin.Pecas.Modulos;
    using MelveLin.Utils.CNPComponentes;
    using MelveLin.Utils.Enums;
    using MelveLin.Utils.Extensions;

    using RestSharp.Extensions;

    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// Reprices the requested services of one request. The lookups up to the price policy run
        /// on the caller's transaction, or on none, before any transaction is opened here.
        /// </summary>
        public void AtualizarValorServicoPorSolicitacao(int empresa, int revenda, long contato, int nroSolicitacao, string tipoServico, System.Data.Common.DbTransaction dbTransaction = null, MelveLin.DTO.Interfaces.IPecKitModulo peckit = null, int? codigoPoliticaPrecoServico = null)
        {
            var marca = MelveLin.Geral.Modulos.GerMarcaModulo.ObterMarca(empresa, revenda);
            var tipoMarca = MelveLin.Geral.Modulos.GerRevendaModulo.BuscaGerRevenda(empresa, revenda, "TIPO_MARCA");

            OfiTipoServicoModulo ofiTipoServicoModulo = new OfiTipoServicoModulo(this.DbContext);
            TipoServicoOficinaEnum ofiTipoServicoOs = ofiTipoServicoModulo.GetOfiTipoServicoOs(empresa, revenda, tipoServico, dbTransaction);

            var nroOS = this.ofiAtendimentoModulo.BuscaNroOSAtendimento(empresa, revenda, contato, dbTransaction);
            var politicaPreco = this.ofiAtendimentoModulo.ObterPoliticaPreco(empresa, revenda, contato, dbTransaction);

            // Records whether this method owns the transaction, so a caller's transaction is never
            // committed or rolled back here.
            bool criarTransacao = false;

            decimal valorServico = 0;
            double valorDesconto = 0;
            var codigoServicoServico = 0;

            if (dbTransaction == null)
            {
                dbTransaction = this.DbContext.BeginTrasaction();
                criarTransacao = true;
            }

            try
            {
                // The contact's price policy is read once and used to price every service in the
                // loop.
                OfiPoliticaPrecoModel politicaPrecoModel = ofiPoliticaPrecoModulo.GetOfiPoliticaPreco(empresa, revenda, politicaPreco, dbTransaction);

                List<OfiServicoSolicitadoModel> sol = this.ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorContato(empresa, revenda, contato, nroSolicitacao, false, dbTransaction);

                bool podeCalcularNovamente = false;
                bool servicoJaCalculado = false;
                // servicoJaCalculado is reset on each pass, so a kit result for one service never
                // skips the next service.
                foreach (OfiServicoSolicitadoModel s in sol)
                {
                    servicoJaCalculado = false;
                    // Services that belong to a kit are first offered to the kit module. A true
                    // result means the kit priced the service, and all steps below are skipped for
                    // it. peckit is dereferenced here, so it must be supplied whenever a service
                    // has Kit above zero.
                    if (s.Kit > 0)
                    {
                        servicoJaCalculado = peckit.CalculaPrecoServico(s.Empresa, s.Kit.GetValueOrDefault(), null);
                    }

                    if (!servicoJaCalculado)
                    {
                        // The code is reset from each service on every pass, so a -1 set for an
                        // earlier service does not carry over.
                        codigoServicoServico = s.Servico;
                        // The service price policy on the request is only rewritten for brand
                        // "RENNOTIA" with revenda TIPO_MARCA "C"; other brands price with the contact's
                        // policy alone.
                        if (CNPMarcas.VerificaMarca(marca, "RENNOTIA") && tipoMarca == "C")
                        {
                            // An explicit codigoPoliticaPrecoServico above zero takes priority
                            // and is the policy written to the request.
                            if (codigoPoliticaPrecoServico > 0)
                            {
                                ofiSolicitacaoModulo.AtualizarPoliticaPrecoServico(s.Empresa, s.Revenda, s.Contato, s.NroSolicitacao, codigoPoliticaPrecoServico.Value, dbTransaction);
                            }
                            else if (ofiTipoServicoOs.ObterDescricao() == "G" || ofiTipoServicoOs.ObterDescricao() == "R")
                            {
                                // Runs only for service types whose description is G or R, and
                                // only when no explicit policy code was given.
                                var ofiTipoServicoPoliticaPrecoRENNOTIA = ofiTipoServicoModulo.ObterPoliticaPrecoTipoServicoRENNOTIA(empresa, revenda, tipoServico, null);
                                if (ofiTipoServicoPoliticaPrecoRENNOTIA.PoliticaPrecoServicos > 0)
                                {
                                    // Passing -1 instead of the service code when the RENNOTIA service
                                    // type has its own service price policy; BuscaPrecoServico
                                    // then receives -1 rather than the requested service.
                                    codigoServicoServico = -1;
                                    ofiSolicitacaoModulo.AtualizarPoliticaPrecoServico(s.Empresa, s.Revenda, s.Contato, s.NroSolicitacao, ofiTipoServicoPoliticaPrecoRENNOTIA.PoliticaPrecoServicos, dbTransaction);
                                }
                            }
                        }

                        // The price comes from the service code (or -1), the service type and the
                        // contact's policy. This happens after any policy rewrite above has been
                        // written in the same transaction.
                        valorServico = new FuncoesGeraisOficinaModulo(this.DbContext).BuscaPrecoServico(empresa, revenda, codigoServicoServico, ofiTipoServicoOs, null, false, politicaPrecoModel, politicaPrecoModel.PoliticaPreco, dbTransaction);
                        // Both are reset per service, so the OS update below never receives a
                        // discount or recalculation flag left over from a previous service.
                        podeCalcularNovamente = false;
                        valorDesconto = 0;

                        // Stores the unit value on the requested service before the discount
                        // fields are adjusted and saved separately.
                        this.ofiServicoSolicitadoModulo.AtualizarValorOfiServicoSolicitado(s.Empresa, s.Revenda, s.Contato, s.NroSolicitacao, s.NroLancamento, valorServico.ToDouble(), dbTransaction);

                        // For type I, every discount on the service is cleared, the discount type
                        // is set to G, and the OS update is told it may recalculate.
                        if (ofiTipoServicoOs.ObterDescricao() == "I")
                        {
                            s.ValDesconto = 0;
                            s.PerDesconto = 0;
                            s.TipoDesconto = 'G';

                            podeCalcularNovamente = true;
                        }
                        else if (s.PerDesconto > 0)
                        {
                            // The discount is value × quantity × percentage / 100, rounded to two
                            // decimals. When there is no percentage, the service keeps its
                            // existing ValDesconto, but 0 is still passed to the OS update.
                            valorDesconto = Math.Round((valorServico.ToDouble() * s.Quantidade) * (s.PerDesconto.GetValueOrDefault() / 100), 2);
                            s.ValDesconto = valorDesconto;
                        }
                        this.ofiServicoSolicitadoModulo.AlteraValoresDesconto(s, dbTransaction);
                        // Only contacts that already have an OS above zero get the value and
                        // discount copied to the matching OS service.
                        if (nroOS > 0)
                        {
                            this.ofiServicoOSModulo.AtualizarValorPeloIdAtendimento(s.Empresa, s.Revenda, s.Contato, s.NroSolicitacao, s.NroLancamento, valorServico.ToDouble(), dbTransaction, valorDesconto, podeCalcularNovamente);
                        }
                    }
                }

                if (criarTransacao)
                {
                    this.DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (criarTransacao)
                {
                    this.DbContext.RollbackTransaction();
                }
                // Rethrows after any rollback, so the caller still sees the original failure.
                throw;
            }

        }

        /// <summary>
        /// Deletes one requested part. Every validation runs before a transaction is opened, so a
        /// rejected deletion writes nothing.
        /// </summary>
        public void ExcluirOfiPecaSolicitada(OfiPecaSolicitadaExcModel registro, System.Data.IDbTransaction dbTransaction = null, IPecItemEstoqueModulo pecItemEstoqueModulo = null, ISelPecaPaiSelectionModulo selPecaPaiSelectionModulo = null, bool verificaSelecao = false)
        {
            // Without a ConfirmaExclusao value, the call ends with code 208 and a yes/no dialog.
            // Deletion proceeds only on a call where the field is filled.
            if (string.IsNullOrEmpty(registro.ConfirmaExclusao))
            {
                var configConfDialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Excluir este registro?");
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", configConfDialogo);
            }

            MelveLin.Geral.FuncoesGerais gerais = new MelveLin.Geral.FuncoesGerais(this.DbContext);

            // Function 551 is required for any part deletion.
            if (!gerais.PermissaoFuncao(registro.Usuario, 551, dbTransaction))
            {
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", "551"), null, 412, "", null);
            }

            var ofiSolicitacao = this.ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, dbTransaction);

            // A request linked to a budget also needs function 97, because the part being removed
            // is a budgeted item.
            if (ofiSolicitacao.NroOrcamento != null)
            {
                if (!gerais.PermissaoFuncao(registro.Usuario, 97, dbTransaction))
                {
                    throw new BeltaroException("Usuário não possui permissão para excluir item orçado. Função (97).", null, 412, "", null);
                }
            }

            // Only the key fields are filled, which is enough to look up the part's current state.
            // Contato is narrowed to int for this model.
            var pecaSolicitadaAlterar = new OfiPecaSolicitadaAltModel()
            {
                Empresa = registro.Empresa,
                Revenda = registro.Revenda,
                Contato = (int)registro.Contato,
                NroSolicitacao = registro.NroSolicitacao,
                NroLancamento = registro.NroLancamento,
            };

            // Loads the part's current record, passing the request's OS number when there is one,
            // so its Situacao, Kit and ItemEstoque can drive the checks below.
            OfiPecaSolicitadaModel pecaSolicitadaModel = VerificaOfiPeca(pecaSolicitadaAlterar, ofiSolicitacao.NroOS?.ToInt(), dbTransaction);

            if (pecaSolicitadaModel.Situacao > 4)//Peças pertence ao kit contratual e não foi faturado, o kit e só será faturado(Situacao 5) na liberação do crédito ou recebimento de peças, e só o kit sai do estoque
            {
                throw new BeltaroException("A peça selecionada pertence ao kit contratado, remova o kit completo.", null, 412, "", null);
            }
            else if (pecaSolicitadaModel.Situacao == 2)
            {
                // Situation 2 blocks the deletion only when the contact already has an OS above
                // zero. In that case the part must be removed through OS maintenance instead.
                var nroOS = this.ofiOrdemServicoModulo.ObterNroOs(registro.Empresa, registro.Revenda, registro.Contato, dbTransaction);
                if (nroOS > 0)
                {
                    throw new BeltaroException($"Não é possível realizar a exclusão da peça, pois a mesma está orçada na Ordem de Serviço [{nroOS}]. Efetue a exclusão da peça em Oficina - Ordem de Serviço - Manutenção", null, 412, "", null);
                }
            }

            if (pecaSolicitadaModel.Kit != null)
            {
                // A part from a kit cannot be deleted while a contract revision entry exists for
                // this item, contact, request and kit.
                if (this.ofiContratoRevisaoPecaModulo.ExisteRegistro(registro.Empresa, registro.Revenda, pecaSolicitadaModel.ItemEstoque.GetValueOrDefault(), (int)registro.Contato, registro.NroSolicitacao, pecaSolicitadaModel.Kit.GetValueOrDefault(), dbTransaction))
                {
                    throw new BeltaroException("A solicitação já possui serviço(s) programado(s). Para realizar a exclusão é necessário excluir primeiro a programação da oficina.", null, 412, "", null);
                }
            }

            OfiPecaPendenteModulo ofiPecaPendenteModulo = new OfiPecaPendenteModulo(this.DbContext);
            // The pending-part table is checked twice, with status 0 and then status 5. Any value
            // returned identifies the revenda item and blocks the deletion with a message specific
            // to that status.
            var revendaPeca = ofiPecaPendenteModulo.ObterItemPorStatusProvidencia(registro.Empresa, registro.Revenda, registro.Contato, pecaSolicitadaModel.ItemEstoque.GetValueOrDefault(), "0", dbTransaction);

            if (revendaPeca.HasValue())
            {
                throw new BeltaroException($"Existe Providência de Compra para o item [{revendaPeca}], não é possível excluir do atendimento.", null, 412, "", null);
            }

            revendaPeca = ofiPecaPendenteModulo.ObterItemPorStatusProvidencia(registro.Empresa, registro.Revenda, registro.Contato, pecaSolicitadaModel.ItemEstoque.GetValueOrDefault(), "5", dbTransaction);

            if (revendaPeca.HasValue())
            {
                throw new BeltaroException($"Não é possível excluir o item [{revendaPeca}], pois ele já foi recebido na revenda. É necessário ir até o programa de Requisição de Peças Pendentes e liberar a peça, então será possível excluir esse ítem.", null, 412, "", null);
            }

            // The item description is read outside the transaction for use in the log.
            // pecItemEstoqueModulo is dereferenced here, so callers must pass it even though it
            // defaults to null.
            var numeroPeca = pecItemEstoqueModulo.ObterDescricaoItem(registro.Empresa, pecaSolicitadaModel.ItemEstoque.GetValueOrDefault(), null);

            bool criarTransacao = false;
            if (dbTransaction == null)
            {
                dbTransaction = this.DbContext.BeginTrasaction();
                criarTransacao = true;
            }

            try
            {
                // Builds the deletion log statement from the part description and the request
                // text. It runs in the same transaction, so the log entry disappears if the
                // deletion later rolls back.
                var consultaLogLancamento = new FuncoesGeraisOficinaModulo(this.DbContext).SQLLogLancamento(registro.Empresa, registro.Revenda, registro.Usuario, "P", registro.Contato.ToString(), registro.NroLancamento.ToString(),
                                        numeroPeca, registro.NroSolicitacao.ToString(), ofiSolicitacao.DesSolicitacao, "", "", "", "E", dbTransaction);

                this.DbContext.Execute(consultaLogLancamento, new { }, dbTransaction, true, false);

                // The exclusion record is inserted only on the normal path. Deletions made from
                // the parts selection skip it and instead remove the selected item further down.
                if (!verificaSelecao)
                {
                    this.ofiPecaSolicitadaExclModulo.Insere(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, registro.NroLancamento, dbTransaction);
                }

                MelveLin.DTO.Models.Oficina.OfiPecaSolicitadaModel ofiPecaSolicitadaModel = new MelveLin.DTO.Models.Oficina.OfiPecaSolicitadaModel()
                {
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Contato = registro.Contato,
                    NroSolicitacao = registro.NroSolicitacao,
                    NroLancamento = registro.NroLancamento
                };

                // Deletes the part by its key fields alone, after the log and the exclusion record
                // are written.
                this.ofiPecaSolicitadaModulo.ExcluiOfiPecaSolicitada(ofiPecaSolicitadaModel, dbTransaction);

                // Saves the request object read at the start, inside the same transaction as the
                // part removal.
                this.ofiSolicitacaoModulo.AlteraRegistroOfiSolicitacao(ofiSolicitacao, dbTransaction);

                OfiOrcamentoModulo ofiOrcamentoModulo = new OfiOrcamentoModulo(this.DbContext);
                // Only a request whose budget number is above zero has its budget checked for
                // remaining items after the part is gone.
                if (ofiSolicitacao.NroOrcamento > 0)
                {
                    ofiOrcamentoModulo.VerificarSeOrcamentoPossuiItens(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, dbTransaction);
                }

                if (verificaSelecao)
                {
                    // Builds the origin and selection parameters that identify this request's
                    // parts selection, so the selection order can be found and the entry matching
                    // NroLancamento removed. selPecaPaiSelectionModulo must be supplied whenever
                    // verificaSelecao is true.
                    var configuracoesSelecao = new SelPecaPaiConfiguraOrigemModel();

                    configuracoesSelecao.configuracaoOrigem = new IdentificadorBaseAtendimentoModel();
                    configuracoesSelecao.configuracaoOrigem.Empresa = registro.Empresa;
                    configuracoesSelecao.configuracaoOrigem.Revenda = registro.Revenda;
                    configuracoesSelecao.configuracaoOrigem.Usuario = registro.Usuario;
                    configuracoesSelecao.configuracaoOrigem.CodigoOrigem = registro.CodigoOrigem;

                    configuracoesSelecao.parametrosSelecao = new ParametrosSelecaoPecasModel();
                    configuracoesSelecao.parametrosSelecao.Empresa = registro.Empresa;
                    configuracoesSelecao.parametrosSelecao.Revenda = registro.Revenda;
                    configuracoesSelecao.parametrosSelecao.Contato = registro.Contato;
                    configuracoesSelecao.parametrosSelecao.Solicitacao = registro.NroSolicitacao;

                    int ordem = selPecaPaiSelectionModulo.ObtemOrdemSelecao(configuracoesSelecao);

                    selPecaPaiSelectionModulo.ExcluiItemSelecionado(configuracoesSelecao.configuracaoOrigem, ordem, registro.NroLancamento);
                }


                if (criarTransacao)
                {
                    this.DbContext.CommitTransaction(dbTransaction);
                }
            }
            catch (Exception)
            {
                if (criarTransacao)
                {
                    this.DbContext.RollbackTransaction(dbTransaction);
                }
                // Any failure after the transaction opens undoes the log, exclusion record and
                // deletion together when this method owns the transaction.
                throw;
            }
        }

        /// <summary>
        /// Deletes every requested part of one request, asking for confirmation once for the whole
        /// batch.
        /// </summary>
        public void ExcluirPecaPorSolicitacao(OfiPecaSolicitadaExcModel registro, System.Data.IDbTransaction dbTransaction = null, IPecItemEstoqueModulo pecItemEstoqueModulo = null)
        {
            if (string.IsNullOrEmpty(registro.ConfirmaExclusao))
            {
                var configConfDialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Deseja excluir todas as peças desta solicitação?");
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", configConfDialogo);
            }

            var ofiSolicitacao = this.ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, dbTransaction);

            // A missing request is rejected before any transaction opens.
            if (ofiSolicitacao == null)
            {
                throw new BeltaroException("Solicitação não encontrada.", null, 412, "", null);
            }

            bool criarTransacao = false;

            if (dbTransaction == null)
            {
                dbTransaction = this.DbContext.BeginTrasaction();
                criarTransacao = true;
            }

            {
                try
                {
                    // Each part goes through ExcluirOfiPecaSolicitada with confirmation preset to
                    // S and the shared transaction, so the single-part method opens no transaction
                    // of its own but still applies all its checks per part. The first part that
                    // fails throws, and when this method owns the transaction, parts already
                    // deleted are rolled back. A request with no parts commits without changes.
                    foreach (var item in this.ofiPecaSolicitadaModulo.ObterOfiPecaSolicitada(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, dbTransaction: dbTransaction))
                    {
                        var registroExcl = new OfiPecaSolicitadaExcModel()
                        {
                            Empresa = item.Empresa,
                            Revenda = item.Revenda,
                            Contato = item.Contato,
                            NroSolicitacao = item.NroSolicitacao,
                            NroLancamento = item.NroLancamento,
                            Usuario = registro.Usuario,
                            ConfirmaExclusao = "S"
                        };

                        // verificaSelecao is false here, so each part gets an exclusion record and
                        // no selection entry is touched.
                        this.ExcluirOfiPecaSolicitada(registroExcl, dbTransaction, pecItemEstoqueModulo, null, false);
                    }

                    if (criarTransacao)
                    {
                        this.DbContext.CommitTransaction();
                    }
                }
                catch (Exception)
                {
                    if (criarTransacao)
                    {
                        this.DbContext.RollbackTransaction();
                    }
                    throw;
                }
            }
        }
    }
}
