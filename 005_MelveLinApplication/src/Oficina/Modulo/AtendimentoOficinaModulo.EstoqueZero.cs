/*
 * Adds a part to a workshop attendance when stock may not cover the requested quantity. The
 * shortfall can be sent to purchase provisioning, to simplified transfers, or to a partial
 * zero-stock line. Each of these paths inserts a line into the telesales cart through
 * TelAtendimentoModulo.IncluirPecaCarrinho under the caller's DbTransaction. Where the remaining
 * line keeps a smaller quantity, it then lowers dadosDoItem.Quantidade and recomputes the
 * discount. ValidaContatoOpenTransaction opens a transaction only when none was passed and records
 * that in iniciouTransacao, so CommitAtualizaDadosSelecionados and RoolbackOrExcluiItem commit or
 * roll back only what this flow owns.
 */
using MelveLin.Application.Ecommerce;
using MelveLin.Application.BeltaroPromo;
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.Application.Televendas.Modulos;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Results;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Compartilhado;
using MelveLin.Pecas.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// Leaves the model untouched unless QuantidadeProvidencia is positive. If provisioning
        /// equals the whole requested quantity, it only sets situacao through the ref parameter and
        /// returns, with no cart insert. Otherwise only the provisioned part goes to the cart and
        /// the line keeps the rest. Example: Quantidade 5 and QuantidadeProvidencia 2 put 2 in the
        /// cart, leave Quantidade 3, and reset provisioning to 0.
        /// </summary>
        private SelPecaPaiInsereNaSelecaoModel ProvidenciaCompra(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, ref int situacao, DbTransaction dbTransaction)
        {
            // A null QuantidadeProvidencia makes this lifted comparison false, so a request
            // without provisioning falls straight through to the return.
            if (selPecaPaiInsereNaSelecao.QuantidadeProvidencia > 0)
            {
                // Toda a quantidade solicitada será providenciada pela compra.
                if (selPecaPaiInsereNaSelecao.QuantidadeProvidencia.Value == selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade)
                {
                    // The caller reads situacao after the call, and AtualizaEcommerce skips its
                    // update when it holds Providencia.
                    situacao = (int)EnumSitucaoITOfi.Providencia;
                    return selPecaPaiInsereNaSelecao;
                }

                // The cart request carries only the provisioned amount, cast to int so any
                // fractional part is truncated. It keeps the line's current discount percentage
                // and sets QuantidadeProvidencia so the cart side knows the quantity is for
                // provisioning.
                var parametroProvidenciaCompra = new TelItemCarrinhoRequest
                {
                    Empresa = selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Empresa,
                    Revenda = selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Revenda,
                    Contato = selPecaPaiInsereNaSelecao.contato.Value,
                    ItemEstoque = selPecaPaiInsereNaSelecao.dadosDoItem.ItemEstoque,
                    Quantidade = (int)selPecaPaiInsereNaSelecao.QuantidadeProvidencia,
                    CodigoOrigem = selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.CodigoOrigem,
                    PerDesconto = (decimal)selPecaPaiInsereNaSelecao.detalhesDesconto.descontoPercentual,
                    ItemNovoMovEst = true,
                    QuantidadeProvidencia = selPecaPaiInsereNaSelecao.QuantidadeProvidencia
                };

                // Adiciona a peça na tabela do carrinho para que a procedure do Estoque realize a movimentação e a compra necessária.
                try
                {
                    // The module is built on the same DbContext and given dbTransaction
                    // explicitly, so the cart insert commits or rolls back together with the rest
                    // of the part insertion.
                    TelAtendimentoModulo telAtendimentoModulo = new TelAtendimentoModulo(DbContext);
                    telAtendimentoModulo.IncluirPecaCarrinho(parametroProvidenciaCompra, null, dbTransaction);     // O parametro skipRetificarItensAlocados, está como false para fazer a conferencia dos itens PAs da peça, caso tiver, realizará o ARQ(Aqruivo) de movimentação dos itens PA em que são desmembrados.
                }
                catch (Exception exErro)
                {
                    // The serialized request is logged before rethrowing so the failing parameters
                    // can be inspected. The log call is not awaited, so it does not hold up the
                    // exception.
                    SisLogSingleton.GravarLogAsync(new SisLogBaseModel
                    {
                        Descricao = "ProvidenciaCompra erro ao incluir peça no carrinho: " + JsonConvert.SerializeObject(parametroProvidenciaCompra),
                        Processo = EnumListaProcessos.ASPNETCore,
                        Operacao = 5
                    }, EnumListaSeveridades.Error);
                    // A bare throw keeps the original exception and stack trace, letting the
                    // caller's rollback and compensation path run as for any other failure.
                    throw;
                }

                // Atulizar a quantidade solicitada com a quantidade da Providência de compra e recalcular o desconto caso necessário.  
                selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade = selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade - selPecaPaiInsereNaSelecao.QuantidadeProvidencia.GetValueOrDefault();
                // Zeroing the provisioning stops later steps from sending the same quantity to the
                // cart a second time.
                selPecaPaiInsereNaSelecao.QuantidadeProvidencia = 0;
                // Only a positive remaining quantity is repriced; the discount and price must
                // reflect the reduced quantity, not the original one.
                if (selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade > 0)
                {

                    // With a percentage discount the price is rebuilt through
                    // AlteraPrecoPorDesconto and the updated model returned by it replaces the
                    // current one. Without a discount only the discount details are recalculated.
                    if (selPecaPaiInsereNaSelecao.detalhesDesconto.descontoPercentual > 0)
                        selPecaPaiInsereNaSelecao = selPecaPaiSelectionModulo.AlteraPrecoPorDesconto(selPecaPaiInsereNaSelecao, null, selPecaPaiInsereNaSelecao.detalhesDesconto.descontoPercentual, true, dbTransaction: dbTransaction);
                    else
                        selPecaPaiInsereNaSelecao.detalhesDesconto = selPecaPaiSelectionModulo.CalculaDetalhesDesconto(selPecaPaiInsereNaSelecao, dbTransaction);
                }
            }

            // The same instance is returned in every branch, modified in place when provisioning
            // applied.
            return selPecaPaiInsereNaSelecao;
        }

        /// <summary>
        /// For every transfer with a positive QtdTransferencia, appends it to the model's
        /// TransferenciaSimplificada list, adds its amount to the ref accumulator qtdTransf and
        /// inserts one cart line carrying that transfer. The accumulator is not reset here, so it
        /// adds on to whatever the caller passed. Example: transfers 2, 0 and 3 with qtdTransf 0
        /// give two cart inserts and qtdTransf 5. dadosDoItem.Quantidade is not changed here.
        /// </summary>
        private SelPecaPaiInsereNaSelecaoModel TrasnferenciaSimplificadaIncluirItem(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, List<RevendaTransfSimplificadaModel> itensTransf, ref double qtdTransf, DbTransaction dbTransaction)
        {
            foreach (var itemTransf in itensTransf)
            {
                // Transfers with zero or negative quantity are skipped entirely: not recorded on
                // the model, not counted and not sent to the cart.
                if (itemTransf.QtdTransferencia > 0)
                {
                    // TransferenciaSimplificada on the model must already be an instantiated list,
                    // since items are added to it directly.
                    selPecaPaiInsereNaSelecao.TransferenciaSimplificada.Add(itemTransf);
                    // Acumular na quantidade solicitada
                    qtdTransf += itemTransf.QtdTransferencia;

                    // Adiciona a peça na tabela do carrinho para que a procedure do Estoque realize a movimentação para o carrinho e a compra necessária.
                    var parametroProvidenciaCompra = new TelItemCarrinhoRequest
                    {
                        Empresa = selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Empresa,
                        Revenda = selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Revenda,
                        Contato = selPecaPaiInsereNaSelecao.contato.Value,
                        ItemEstoque = selPecaPaiInsereNaSelecao.dadosDoItem.ItemEstoque,
                        Quantidade = (int)itemTransf.QtdTransferencia,
                        CodigoOrigem = selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.CodigoOrigem,
                        PerDesconto = (decimal)selPecaPaiInsereNaSelecao.detalhesDesconto.descontoPercentual,
                        TransferenciaSimplificada = itemTransf,
                        ItemNovoMovEst = true
                    };
                    // Each transfer is inserted on its own. If a later one fails, earlier inserts
                    // stay in the transaction until the caller rolls it back.
                    try
                    {
                        TelAtendimentoModulo telAtendimentoModulo = new TelAtendimentoModulo(DbContext);
                        // Uses the same transaction as the other inserts so all transfers of this
                        // part are committed or discarded together.
                        telAtendimentoModulo.IncluirPecaCarrinho(parametroProvidenciaCompra, null, dbTransaction);     // O parametro skipRetificarItensAlocados, está como false para fazer a conferencia dos itens PAs da peça, caso tiver, realizará o ARQ(Aqruivo) de movimentação dos itens PA em que são desmembrados.
                    }
                    catch (Exception exErro)
                    {
                        // The log entry names this method and carries the serialized request of
                        // the transfer that failed before the exception is rethrown.
                        SisLogSingleton.GravarLogAsync(new SisLogBaseModel
                        {
                            Descricao = "TrasnferenciaSimplificadaIncluirItem erro ao incluir peça no carrinho: " + JsonConvert.SerializeObject(parametroProvidenciaCompra),
                            Processo = EnumListaProcessos.ASPNETCore,
                            Operacao = (int)EnumOperacoesLog.Peca
                        }, EnumListaSeveridades.Error);
                        throw;
                    }
                }
            }
            // The model is returned with its transfer list extended; the total transferred amount
            // reaches the caller only through qtdTransf.
            return selPecaPaiInsereNaSelecao;
        }

        /// <summary>
        /// Refreshes the e-commerce date of the item and its kit for any situation except
        /// Providencia, that is, except when the whole requested quantity went to purchase
        /// provisioning.
        /// </summary>
        private void AtualizaEcommerce(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, DbTransaction dbTransaction, int situacao, DadosPecaSolicitadaModel dadosPeca)
        {
            if (situacao != (int)EnumSitucaoITOfi.Providencia)
            {
                estoqueEcommerceModulo.AtualizaDataEcommerceItensKit(dadosPeca.Empresa, dadosPeca.Revenda, selPecaPaiInsereNaSelecao.dadosDoItem.ItemEstoque, selPecaPaiInsereNaSelecao.dadosDoItem.Kit, dbTransaction);
            }
        }

        /// <summary>
        /// The contact is checked before any transaction is opened, so a missing contact fails with
        /// status 412 and leaves nothing to roll back. Both the transaction and the flag are ref,
        /// so the caller receives the new transaction. A transaction passed in by the caller is
        /// left as it is and the flag is not touched.
        /// </summary>
        private void ValidaContatoOpenTransaction(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, ref DbTransaction dbTransaction, ref bool iniciouTransacao)
        {
            if (!selPecaPaiInsereNaSelecao.contato.HasValue)
                throw new BeltaroException("Falha ao identificar o número do contato na requisição", null, 412);

            if (dbTransaction is null)
            {
                // Setting iniciouTransacao right after opening is what later lets commit or
                // rollback act only on a transaction this flow started.
                dbTransaction = DbContext.BeginTrasaction();
                iniciouTransacao = true;
            }
        }

        /// <summary>
        /// Commits only a transaction this flow opened. The selection refresh runs after the commit
        /// and receives no transaction. It runs only when a price-policy change was allowed and
        /// confirmed with "S".
        /// </summary>
        private void CommitAtualizaDadosSelecionados(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, bool iniciouTransacao)
        {
            if (iniciouTransacao)
                DbContext.CommitTransaction();

            if (selPecaPaiInsereNaSelecao.PermiteAlterarPoliticaPreco.GetValueOrDefault(false) && selPecaPaiInsereNaSelecao.ConfirmaAlteracaoPoliticaPreco == "S")
            {
                // The selection order is read from dadosOrigem so AtualizaDadosSelecionados
                // refreshes the selection of this same origin.
                var ordemSelecao = selPecaPaiSelectionModulo.ObtemOrdemSelecao(selPecaPaiInsereNaSelecao.dadosOrigem);
                selPecaPaiSelectionModulo.AtualizaDadosSelecionados(selPecaPaiInsereNaSelecao.dadosOrigem, ordemSelecao);
            }
        }

        /// <summary>
        /// Maps the attendance status to the starting situation of the new item: Pendente gives
        /// Pendente, while Trabalhando and Providenciando both give Estoque. Any other status
        /// throws, naming the contact and the status description.
        /// </summary>
        private static int VerificaSituacao(ManutencaoAtendimentoResult mntAtendimento)
        {
            return mntAtendimento.Situacao switch
            {
                (int)EnumSitucaoOfiSolicitacao.Pendente => (int)EnumSitucaoITOfi.Pendente,
                (int)EnumSitucaoOfiSolicitacao.Trabalhando => (int)EnumSitucaoITOfi.Estoque,
                (int)EnumSitucaoOfiSolicitacao.Providenciando => (int)EnumSitucaoITOfi.Estoque,
                _ => throw new BeltaroParametrosRequestInvalidos($"Situação do atendimento [{mntAtendimento.Contato}] ({mntAtendimento.DescricaoSituacao}) não permite inserção de peças")
            };
        }

        /// <summary>
        /// When the attendance has a budget (NroOrcamento above 0; a null number fails the
        /// comparison), the solicitation is mirrored into that budget. When the promotion feature
        /// is active for the company, a promotion record for the part is then created and the
        /// promotion option adjusted, both in the same transaction.
        /// </summary>
        private void EspelhaOrcamentoAlteraOpcaoBeltaroPromo(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, DbTransaction dbTransaction,
           DadosPecaSolicitadaModel dadosPeca, OfiSolicitacaoResultModel ofiSolicitacao, OfiPecaSolicitadaModel ofiPecaSolicitada, int? nroOs, int? nroLancamentoOs = null)
        {
            // Verifica se há um orçamento para o atendimento Retira caso haja.
            if (ofiSolicitacao.NroOrcamento > 0)
            {
                var ofiOrcamentoModulo = new OfiOrcamentoModulo(DbContext);
                ofiOrcamentoModulo.EspelhaSolicitacaoParaOrcamento(ofiSolicitacao.Empresa, ofiSolicitacao.Revenda, ofiSolicitacao.Contato, ofiSolicitacao.NroOrcamento.Value, dbTransaction);
            }
            // The promotion check is independent of the budget check, so a part can update the
            // promotion with or without a budget.
            if (BeltaroPromoUtils.BeltaroPromoAtivo(dadosPeca.Empresa))
            {
                norvinoPromoPecaModulo.CriaRegistroNorvinoPromoPeca(ofiPecaSolicitada, selPecaPaiInsereNaSelecao, nroOs, nroLancamentoOs, dbTransaction);
                beltaroPromoMotorAlteraOpcaoModulo.AlteraOpcaoBeltaroPromo(selPecaPaiInsereNaSelecao, nroOs, dbTransaction);
            }
        }

        /// <summary>
        /// Adds the part to the open service order only when an order number exists and the insert
        /// is not zero-stock, not a simplified transfer and not purchase provisioning. In those
        /// cases the part does not go on the order here.
        /// </summary>
        private void ValidacaoParaIncluirPecaOS(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, DbTransaction dbTransaction, InseriPecaParametrosAdicionais parametrosAdicionais, OfiPecaSolicitadaModel ofiPecaSolicitada, int? nroOs, int? codigoOrigem)
        {
            if (nroOs is not null &&
                !parametrosAdicionais.EstoqueZero &&
                parametrosAdicionais.TransferenciaSimplificada is null &&
                !parametrosAdicionais.ItemProvidenciaCompra)
            {
                // When the requested part has no mechanic and the origin code is not 20, the
                // company and resale default mechanic is used. In every other case the part's own
                // mechanic is copied as is, even if it is null.
                if (ofiPecaSolicitada.Mecanico == null && codigoOrigem.GetValueOrDefault(0) != 20)
                    selPecaPaiInsereNaSelecao.Mecanico = ofiParametroModulo.ObterMecanicoPadraoAutoshop(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Usuario, dbTransaction);
                else
                    selPecaPaiInsereNaSelecao.Mecanico = ofiPecaSolicitada.Mecanico;

                // The cast on nroOs is safe because the enclosing condition has already excluded
                // null.
                ordemServicoModulo.IncluiPeca(ofiPecaSolicitada, selPecaPaiInsereNaSelecao, (int)nroOs, dbTransaction);
            }
        }

        /// <summary>
        /// Without EstoqueZero, the full quantity must be available or the request is rejected, and
        /// a successful check marks the insert as moving stock. With EstoqueZero, the work goes to
        /// InserirPecaOrcamentoEstZero, which may split the line. Example: disponivel 3 and
        /// Quantidade 5 throw when EstoqueZero is false; when it is true, they split into 3 on the
        /// line and 2 in the cart.
        /// </summary>
        private SelPecaPaiInsereNaSelecaoModel EstoqueZeroIncluirItem(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, InseriPecaParametrosAdicionais parametrosAdicionais, double disponivel, ref bool movEstoque,
            DbTransaction dbTransaction = null)
        {
            if (!parametrosAdicionais.EstoqueZero)
            {
                // Verifica pela disponibilidade para prosseguir com a inserção da peça caso seja solicitado com estoque zero =false
                if (disponivel < selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade)
                {
                    // The public item code is looked up only so the error message can show a code
                    // the user recognizes instead of the internal ItemEstoque.
                    PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();
                    string cdPecaCarc = pecItemEstoqueModulo.ObtemItemEstoquePub(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Empresa, selPecaPaiInsereNaSelecao.dadosDoItem.ItemEstoque, null);
                    throw new BeltaroParametrosRequestInvalidos($"Item Estoque [{cdPecaCarc}] com quantidade solicitada [{selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade}] maior do que a quantidade disponível [{disponivel}].");
                }
                // movEstoque is ref, so the caller learns that stock must be moved for the full
                // requested quantity.
                movEstoque = true;
            }
            else
            {
                // Realiza a inserção da peça parcial caso o parametro seja falso, respeitando saldo zerado.
                selPecaPaiInsereNaSelecao = InserirPecaOrcamentoEstZero(selPecaPaiInsereNaSelecao, disponivel, ref movEstoque, parametrosAdicionais.ItemNovoMovEst, dbTransaction);
            }


            return selPecaPaiInsereNaSelecao;
        }

        /// <summary>
        /// The solicitation is checked before the stock item, so when both are missing the reported
        /// error is the missing solicitation.
        /// </summary>
        private static void ValidaSolicitacaoItemEstoque(OfiSolicitacaoResultModel ofiSolicitacao, PecItemEstoqueDadosReferenciaNaSelecaoModel itemEstoque)
        {
            if (ofiSolicitacao is null)
                throw new BeltaroException("Solicitacao não encontrada.");

            if (itemEstoque is null)
                throw new BeltaroException("ItemEstoque não encontrado.");
        }

        /// <summary>
        /// Rolls back only a transaction this flow opened. When verificaSelecao is set, it then
        /// removes the selected item as a compensating step, identified by the selection order and
        /// ContadorItem. That removal receives no transaction, so it is not undone by the rollback
        /// above.
        /// </summary>
        private void RoolbackOrExcluiItem(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, bool verificaSelecao, bool iniciouTransacao)
        {
            if (iniciouTransacao)
                DbContext.RollbackTransaction();

            if (verificaSelecao)
            {
                // caso tenha acontecido algum erro após o inicio da verificação, realiza a remoção do item de seleção como um compensador
                var ordemSelecao = selPecaPaiSelectionModulo.ObtemOrdemSelecao(selPecaPaiInsereNaSelecao.dadosOrigem);
                selPecaPaiSelectionModulo.ExcluiItemSelecionado(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem, ordemSelecao, (int)selPecaPaiInsereNaSelecao.dadosDoItem.ContadorItem);
            }
        }

        /// <summary>
        /// Realiza a inserção da peça na tabela do carrinho, respeitando o disponível do estoque (peça parcial caso for necessário) para aparecer no atendimento corretamente
        /// Obs: método usado somente quando a solicitação permite estoque zero.
        /// </summary>
        /// <param name="selPecaPaiInsereNaSelecao">Objeto principal contendo informações do item (Peça sendo Solicitada).</param>
        /// <param name="disponivel">Quantidade disponível no estoque.</param>
        /// <param name="movEstoque">Referência, realizará a movimentação no estoque caso for true, caso for false, não realiza.</param>
        /// <param name="itemNovoMovEst">Identifica se o item já foi inserido no carrinho anteriormente</param>
        /// <returns></returns>
        private SelPecaPaiInsereNaSelecaoModel InserirPecaOrcamentoEstZero(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, double disponivel, ref bool movEstoque, bool itemNovoMovEst = false, DbTransaction dbTransaction = null)
        {
            // Example: qtSolicitada 5, disponivel 3 and itemNovoMovEst false lower the line to 3,
            // put 2 in the cart with origin OrcInsereParcial, reprice the line and leave
            // movEstoque true. With disponivel 0 or itemNovoMovEst true there is no split, the
            // full quantity stays on the line and movEstoque ends false.
            double qtSolicitada = selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade;

            // Inserir parcial caso não seja o primeiro PA do item e o estoque não tenha disponibilidades suficientes.
            if (qtSolicitada > disponivel && disponivel > 0 && !itemNovoMovEst)
            {
                selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade = disponivel;
                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // neighbour, instead of truncating. So a shortfall of 2.5 is sent as 2 and 3.5 as
                // 4.
                int qtdParcial = System.Convert.ToInt32(qtSolicitada - disponivel);

                // The percentage is read before repricing so the cart line keeps the same discount
                // the line had when it was requested.
                double percentualDesconto = selPecaPaiInsereNaSelecao.detalhesDesconto.descontoPercentual;

                var parametroProvidenciaCompra = new TelItemCarrinhoRequest
                {
                    Empresa = selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Empresa,
                    Revenda = selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Revenda,
                    Contato = selPecaPaiInsereNaSelecao.contato.Value,
                    ItemEstoque = selPecaPaiInsereNaSelecao.dadosDoItem.ItemEstoque,
                    Quantidade = qtdParcial,
                    CodigoOrigem = (int)EnumOrigemPecaSelecao.OrcInsereParcial,
                    PerDesconto = (decimal)percentualDesconto,
                    ItemNovoMovEst = true,
                    Usuario = selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Usuario
                };

                try
                {
                    TelAtendimentoModulo telAtendimentoModulo = new TelAtendimentoModulo(DbContext);
                    telAtendimentoModulo.IncluirPecaCarrinho(parametroProvidenciaCompra, null, dbTransaction);     // O parametro skipRetificarItensAlocados, está como false para fazer a conferencia dos itens PAs da peça, caso tiver, realizará o ARQ(Aqruivo) de movimentação dos itens PA em que são desmembrados.
                }
                catch (Exception exErro)
                {
                    // The log entry carries the serialized partial request and this method's name
                    // before the exception is rethrown to the caller.
                    SisLogSingleton.GravarLogAsync(new SisLogBaseModel
                    {
                        Descricao = "InserirPecaOrcamentoEstZero erro ao incluir peça no carrinho: " + JsonConvert.SerializeObject(parametroProvidenciaCompra),
                        Processo = EnumListaProcessos.ASPNETCore,
                        Operacao = (int)EnumOperacoesLog.Orcamento
                    }, EnumListaSeveridades.Error);
                    throw;
                }

                // The remaining line now has the smaller quantity, so its price or discount
                // details are recalculated the same way ProvidenciaCompra does.
                if (selPecaPaiInsereNaSelecao.detalhesDesconto.descontoPercentual > 0)
                    selPecaPaiInsereNaSelecao = selPecaPaiSelectionModulo.AlteraPrecoPorDesconto(selPecaPaiInsereNaSelecao, null, selPecaPaiInsereNaSelecao.detalhesDesconto.descontoPercentual, true, dbTransaction: dbTransaction);
                else
                    selPecaPaiInsereNaSelecao.detalhesDesconto = selPecaPaiSelectionModulo.CalculaDetalhesDesconto(selPecaPaiInsereNaSelecao, dbTransaction: dbTransaction);

                // The final value is set by the check below, which in this branch also gives true.
                movEstoque = true;
            }

            // Stock is moved only when something is available and the item is not flagged
            // itemNovoMovEst. Example: disponivel 0 leaves movEstoque false even when the quantity
            // was requested.
            if (disponivel > 0 && !itemNovoMovEst)
                movEstoque = true;
            else
                movEstoque = false;

            return selPecaPaiInsereNaSelecao;
        }

        /// <summary>
        /// Atualiza a Politica de Preço e Salva os dados nas tabelas central e de faturamento.
        /// </summary>
        /// <param name="selPecaPaiInsereNaSelecao">Model principal de seleção da peça.</param>
        /// <param name="ofiSolicitacao">Model da solicitação do atendimento, aqui será atualizado a Política de Preço.</param>
        /// <param name="dbTransaction"></param>
        /// <param name="pecParametro">Módulo de parâmetro de peça.</param>
        /// <exception cref="BeltaroException.BeltaroException">Dispara Warning para usuário confirmar a alteração da política de preço do atendimento..</exception>
        private void AlteraPoliticaPrecoAtendimento(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, OfiSolicitacaoResultModel ofiSolicitacao, DbTransaction dbTransaction = null, IPecParametroModulo pecParametro = null)
        {
            // Runs only when a policy change is allowed and a policy was sent. An attendance
            // without a policy adopts the requested one. A different policy needs confirmation: a
            // blank answer throws with a yes/no dialog, any answer other than "S" is rejected, and
            // "S" saves the change. An equal policy does nothing.
            if (selPecaPaiInsereNaSelecao.PermiteAlterarPoliticaPreco.GetValueOrDefault(false) &&
                selPecaPaiInsereNaSelecao.PoliticaDePreco != null)
            {
                if (ofiSolicitacao.PoliticaPrecoPeca == null)
                {
                    // Only the in-memory solicitation is updated in this branch; nothing is saved
                    // here.
                    ofiSolicitacao.PoliticaPrecoPeca = selPecaPaiInsereNaSelecao.PoliticaDePreco;
                }
                else if (ofiSolicitacao.PoliticaPrecoPeca != selPecaPaiInsereNaSelecao.PoliticaDePreco)
                {
                    if (string.IsNullOrWhiteSpace(selPecaPaiInsereNaSelecao.ConfirmaAlteracaoPoliticaPreco))
                    {
                        SelPecaPaiModulo selPecaPaiModulo = new SelPecaPaiModulo();
                        // The description lookup is null-safe at each step. If the policy is not
                        // found, the question shows nothing after the dash.
                        var descricaoPolitica = selPecaPaiModulo
                                .SelecionaPoliticaPreco(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem, ofiSolicitacao.Contato, null)?.PoliticasDePreco
                            ?.Find(x => x.CodigoPolitica == selPecaPaiInsereNaSelecao.PoliticaDePreco)?.DescricaoPoliticaPreco;

                        // throw new BeltaroException - Mensagem informando para o usuário e popula uma model de confirmação automático em cima do Exception 
                        var dialogConfigSM = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Deseja alterar a política de preços do atendimento para [{selPecaPaiInsereNaSelecao.PoliticaDePreco}-{descricaoPolitica}]. {Environment.NewLine}" +
                       $"IMPORTANTE essa ação irá alterar o preço e zerar os descontos dos itens já selecionados.");

                        // The dialog travels with the exception so the client can ask the user and
                        // resend the request with ConfirmaAlteracaoPoliticaPreco filled in.
                        throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogConfigSM);
                    }
                    else if (selPecaPaiInsereNaSelecao.ConfirmaAlteracaoPoliticaPreco != "S")
                    {
                        throw new BeltaroParametrosRequestInvalidos("Usuário não confirmou a alteração da política.");
                    }

                    // realiza a atualização da politica de preço na Oficina e FATT caso haja a confirmação do usuario.
                    ofiSolicitacao.PoliticaPrecoPeca = (int)selPecaPaiInsereNaSelecao.PoliticaDePreco;
                    // The change request is sent already marked as confirmed, since the user's "S"
                    // was checked above.
                    OfiSolicitacaoPoliticaPrecoModel ofiSolicitacaoPoliticaPreco = new OfiSolicitacaoPoliticaPrecoModel
                    {
                        Empresa = ofiSolicitacao.Empresa,
                        Revenda = ofiSolicitacao.Revenda,
                        Contato = ofiSolicitacao.Contato,
                        NovaPoliticaPreco = (int)selPecaPaiInsereNaSelecao.PoliticaDePreco,
                        NroSolicitacao = ofiSolicitacao.NroSolicitacao,
                        Usuario = selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Usuario,
                        ConfirmaAlteracao = "S"
                    };
                    // pecParametro may be null and is passed on unchanged to the save routine.
                    AlterarPoliticaPrecoPecaAutoshop(ofiSolicitacaoPoliticaPreco, pecParametro, dbTransaction);
                }
            }
        }
        /// <summary>
        /// Changes the quantity of a part already requested. It is refused while a service order is
        /// open, unless novaTransferencia is set. For items in Estoque whose rounded allocated and
        /// requested quantities differ, the difference is moved from ORCADA to OFICINA. Example:
        /// allocated 2 and requested 5 need 3 available and move 3; going from 5 to 2 moves -3 with
        /// no availability check.
        /// </summary>
        public void AtualizarPeca(SelPecaPaiInsereNaSelecaoModel peca, DbTransaction transaction = null, bool novaTransferencia = false)
        {
            var dadosPeca = CriarDadosPecaSolicitada(peca);
            var ofiPecaSolicitada = ObterOfiPecaSolicitadaValida(dadosPeca, transaction);
            // The order number is read inside the same transaction, so an order opened earlier in
            // it is also seen.
            var nroOs = ordemServicoModulo.ObterNroOs(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, transaction);
            if (nroOs is not null && !novaTransferencia)
                throw new BeltaroParametrosRequestInvalidos("Atendimento possui O.S. aberta. Não é possível alterar quantidade. Efetue inclusão ou exclusão");

            // Both quantities are rounded to three decimals so floating-point residue does not
            // count as a real difference.
            decimal qtdSolicitadaArredondado = ((decimal)peca.dadosDoItem.Quantidade).Arredonda(3);
            decimal qtdAlocadaArredondado = (ofiPecaSolicitada.QtdAlocada ?? 0).Arredonda(3);
            if (ofiPecaSolicitada.Situacao.GetValueOrDefault(0) == (int)EnumSitucaoITOfi.Estoque && qtdAlocadaArredondado != qtdSolicitadaArredondado)
            {
                // Devido ao comando BELTARO consumir a reserva do orçamento em vez de solicitado,
                // é preciso verificar o estoque para incremento do orçado caso haja aumento na solicitação
                if (qtdSolicitadaArredondado > qtdAlocadaArredondado)
                {
                    // Called with quantity 0; its return value is used as the quantity available
                    // to move to the workshop.
                    var disponivel = (decimal)movimentaItemModulo.MovimentaItem(peca.dadosOrigem.configuracaoOrigem.Empresa,
                                            peca.dadosOrigem.configuracaoOrigem.Revenda,
                                            peca.dadosDoItem.ItemEstoque,
                                           EnumOrigemMovimentaItem.Disponivel.GetDescription(),
                                           EnumDestinoMovimentaItem.Oficina.GetDescription(),
                                           0, null, transaction);

                    // Only the increase must fit in what is available, not the full requested
                    // quantity.
                    if (disponivel.Arredonda(3) < (qtdSolicitadaArredondado - qtdAlocadaArredondado))
                    {
                        var pecSelecaoModulo = new PecItemEstoqueModulo();
                        var cdPecaCarc = pecSelecaoModulo.ObtemItemEstoquePub(
                            peca.dadosOrigem.configuracaoOrigem.Empresa, peca.dadosDoItem.ItemEstoque);

                        throw new BeltaroParametrosRequestInvalidos($"Item Estoque [{cdPecaCarc}] " +
                            $"com quantidade solicitada [{(qtdSolicitadaArredondado - qtdAlocadaArredondado)}] maior " +
                            $"do que a quantidade disponível [{disponivel}].");
                    }
                }

                // The signed difference is sent as is, so a decrease in quantity passes a negative
                // amount to the same movement.
                movimentaItemModulo.MovimentaItem(peca.dadosOrigem.configuracaoOrigem.Empresa,
                                            peca.dadosOrigem.configuracaoOrigem.Revenda,
                                            peca.dadosDoItem.ItemEstoque,
                                            "ORCADA", //origem
                                            "OFICINA", // destino
                                            (double)(qtdSolicitadaArredondado - qtdAlocadaArredondado),
                                            dataProcessamento: null, transacaoEmUso: transaction);
            }

            // A null Situacao is passed as 0.
            DefineValoresPecaSolicitada(ofiPecaSolicitada, peca, ofiPecaSolicitada.Situacao ?? 0, transaction);
            // The approval state is read again from the selection item identified by ContadorItem,
            // within the transaction, so the saved part reflects the current approval.
            ofiPecaSolicitada.Aprovacao = selPecaPaiSelectionModulo.ObterAprovacaoPendente(
                                            peca.dadosOrigem.configuracaoOrigem,
                                            selPecaPaiSelectionModulo.ObtemOrdemSelecao(peca.dadosOrigem, transaction),
                                            (int)peca.dadosDoItem.ContadorItem, transaction);
            // The solicitation, its budget copy, the promotion record and the promotion option are
            // updated in that order under one transaction.
            ofiPecaSolicitadaModulo.AlteraOfiPecaSolicitada(ofiPecaSolicitada, transaction);
            ofiPecaOrcamentoModulo.AlteraOfiPecaOrcamento(ofiPecaSolicitada, transaction);
            norvinoPromoPecaModulo.AlteraRegistroNorvinoPromoPeca(ofiPecaSolicitada, peca, transaction);
            beltaroPromoMotorAlteraOpcaoModulo.AlteraOpcaoBeltaroPromo(ofiPecaSolicitada, peca, transaction);
        }

        /// <summary>
        /// Builds a one-element list identifying this part by company, resale and contact from
        /// parametrosSelecao, plus the item's ContadorItem and NroSolicitacao.
        /// </summary>
        public List<OfiSolicitacaoRequestModel> ObterPecaSolicitacao(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao)
        {
            return new List<OfiSolicitacaoRequestModel>
            {
                new OfiSolicitacaoRequestModel{
                    Empresa = selPecaPaiInsereNaSelecao.dadosOrigem.parametrosSelecao.Empresa,
                    Revenda = selPecaPaiInsereNaSelecao.dadosOrigem.parametrosSelecao.Revenda,
                    Contato = (long)selPecaPaiInsereNaSelecao.dadosOrigem.parametrosSelecao.Contato,
                    NroLancamento = selPecaPaiInsereNaSelecao.dadosDoItem.ContadorItem,
                    NroSolicitacao = selPecaPaiInsereNaSelecao.dadosDoItem.NroSolicitacao
                }
            };
        }
    }
}
