/*
 * Adds and edits parts on workshop service visits: it changes the mechanic on a part already on a
 * work order, inserts a requested part into a visit's request, fills requested-part records from
 * items picked on the parts selection screen, and routes kit insertion by origin code. Each public
 * method runs all its checks first and writes only afterwards. Writes happen inside a transaction,
 * and a change and its side effects (log line, stock movement, counter update) commit or roll back
 * together. InserirPecaAtendimentoOfi uses a transaction passed in by the caller, or opens its own
 * and commits it only in that case. The request's BrirazoPeca counter provides each new part's
 * line number.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Net;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        #region Propriedades

        #endregion

        #region métodos

        /// <summary>
        /// Before writing anything, it checks that a new mechanic was given, checks permission for
        /// function 324, finds the part by NroLancamento among the work order's parts and confirms
        /// that the work order still accepts changes. If the new mechanic equals the current one,
        /// nothing is written, but the same success message is still returned.
        /// </summary>
        public string AlterarMecanicoPeca(AlterarMecanicoPecaRequest request)
        {
            OfiPecaOS peca;

            if (request.MecanicoNovo == null)
                throw new BeltaroException("Informe o novo mecânico!", null, (int)HttpStatusCode.PreconditionFailed);
            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 324))
            {
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", 324), null, (int)HttpStatusCode.PreconditionFailed);
            }

            // The parts module is rebuilt on the shared DbContext, so the update below runs on the
            // connection that owns the transaction.
            ofiPecaOSModulo = new OfiPecaOSModulo(DbContext);

            OfiOrdemServicoModulo ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            // Find returns null when no part on this work order and contact has the requested
            // NroLancamento, and the next check then rejects the request.
            peca = ofiOrdemServicoModulo.RetornaOfiPecasOs(request.Empresa, request.Revenda, request.NroOs, request.Contato)
                .Find(x => x.NroLancamento == request.NroLancamento);
            if (peca == null)
            {
                throw new BeltaroException("Peça não encontrado!", null, (int)HttpStatusCode.PreconditionFailed);
            }
            // The check uses the work order number and service type stored on the part, not the
            // ones in the request.
            if (!ofiOrdemServicoModulo.LiberaManutencao(request.Empresa, request.Revenda, peca.NroOs, peca.TipoServicoOs.ToString()))
            {
                throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.", null,
                    (int)HttpStatusCode.PreconditionFailed);
            }
            ValidaEncerrarOsPorSolicitacaoScania(request.Empresa, request.Revenda, request.NroOs, peca.NroSolicitacao,
                "Peça");
            if (request.MecanicoNovo != peca.Mecanico)
            {
                var transaction = DbContext.IniciaTransacao();

                try
                {
                    ofiPecaOSModulo.AtualizaMecanicoPeca(peca.Empresa, peca.Revenda, peca.NroOs, peca.NroLancamento, request.MecanicoNovo, transaction);
                    FuncoesGeraisOficinaModulo funcoes = new FuncoesGeraisOficinaModulo(DbContext);
                    // The part was read before the update, so peca.Mecanico still holds the old
                    // mechanic, and the log records both old and new values.
                    string sql = funcoes.SQLLogLancamento(
                        request.Empresa,
                        request.Revenda,
                        request.Usuario,
                        "P",
                        peca.Contato.ToString(),
                        peca.NroLancamento.ToString(),
                        peca.DesItemEstoque,
                        peca.NroSolicitacao.ToString(),
                        "",
                        peca.Mecanico.ToString(),
                        request.MecanicoNovo.ToString(),
                        request.NroOs.ToString(),
                        "M",
                        transaction
                    );

                    // The log statement runs in the same transaction as the update, so a failure
                    // in either leaves no change behind.
                    DbContext.Execute(sql, new { }, transaction);
                    DbContext.CommitTransaction(transaction);
                }
                catch (Exception)
                {
                    DbContext.RollbackTransaction(transaction);
                    // A bare throw keeps the original exception and its stack trace after the
                    // rollback.
                    throw;
                }
            }
            return string.Format("{0} alterado com sucesso!", "Peça");
        }

        /// <summary>
        /// Runs the checks in this order: the request exists, the kit exists (if one is given), the
        /// stock item exists, permission 97 (when the request has a quote), no work order is open
        /// yet, a quote release exists (when required), and the mechanic exists. Only after that
        /// does it move stock and insert the line. It returns the inserted model, whose
        /// NroLancamento is the line number it was given.
        /// </summary>
        public OfiPecaSolicitadaModel InserirPecaAtendimentoOfi(OfiPecaSolicitadaInsereModel peca, DbTransaction dbTransaction = null, bool usaOrcamento = false, int? codigoOrigem = null)
        {
            OfiSolicitacaoResultModel ofiSolicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(peca.Empresa, peca.Revenda, peca.Contato, peca.NroSolicitacao, dbTransaction);
            if (ofiSolicitacao == null)
                throw new BeltaroException("Solicitação não encontrada.", null, (int)HttpStatusCode.PreconditionFailed);
            
            PecItemEstoqueDadosReferenciaNaSelecaoModel itemDadosIdentificacao;
            string sTipoDesconto;
            int? mecanico, situacao;
            bool transactionLocal;

             // A null Kit skips this lookup, so parts outside a kit need no kit record.
             if (peca.Kit != null && (pecKitModulo.GetPecKit(peca.Empresa, peca.Kit.GetValueOrDefault(), dbTransaction) == null))
                throw new BeltaroException("Kit não cadastrado.", null, (int)HttpStatusCode.PreconditionFailed);

            itemDadosIdentificacao = pecItemEstoqueModulo.ObtemDadosIdentificacaoDoItem(peca.Empresa, peca.ItemEstoque, dbTransaction);
            if (itemDadosIdentificacao == null)
                throw new BeltaroException("Item não encontrado", null, (int)HttpStatusCode.PreconditionFailed);

            // Permission 97 is required only when the request already carries a quote number.
            // Requests without a quote skip it.
            if (ofiSolicitacao.NroOrcamento.HasValue &&
                !funcoesGerais.PermissaoFuncao(peca.Usuario, 97, transaction: null))
                throw new BeltaroException("Usuário não possui permissão para incluir itens em uma solicitação já orçada. Função (97).", null, (int)HttpStatusCode.PreconditionFailed);
            
           

            // With or without a quote, the visit must not yet have a work order number above zero.
            // A null number passes.
            if (ofiOrdemServicoModulo.ObterNroOs(peca.Empresa, peca.Revenda, peca.Contato, dbTransaction) > 0)
            {
                throw new BeltaroException("Ordem de Serviço já aberta", null, (int)HttpStatusCode.PreconditionFailed);
            }

            // A null TipoDesconto is stored as "N". Any value that is given is stored unchanged.
            sTipoDesconto = "N";
            if (peca.TipoDesconto != null)
                sTipoDesconto = peca.TipoDesconto;

            // This applies only when the parameter for the request's service type blocks
            // unapproved quotes. With no quote on the request, GetValueOrDefault passes quote 0 to
            // the release lookup.
            if (moduloOfiParametro.bloquearOrcamentoNaoAprovado(peca.Empresa, peca.Revenda, ofiSolicitacao.TipoServicoOs.GetValueOrDefault(), dbTransaction))
            {
                //valida se existe uma liberação de orçamento
                if (!ofiOrcamentoModulo.obterLiberacaoOrcamentoServico(peca.Empresa, peca.Revenda, (int)(long)peca.Contato, (int)ofiSolicitacao.NroOrcamento.GetValueOrDefault(), 0, "P", transaction:dbTransaction))
                {
                    throw new BeltaroException(string.Format("Esta solicitação possui um orçamento aprovado.\r\nInclusões ou alterações de itens devem ser feitas através do orçamento [{0}].", (int)ofiSolicitacao.NroOrcamento.GetValueOrDefault()), null, (int)HttpStatusCode.PreconditionFailed);
                }
            }

            // An explicit mechanic must exist. Otherwise the mechanic linked to the user is used,
            // and that value may itself be null.
            mecanico = peca.Mecanico;
            if (peca.Mecanico != null)
            {
                if (!ofiMecanicoModulo.ExisteRegistro(peca.Empresa, peca.Revenda, peca.Mecanico.GetValueOrDefault(),
                    transaction: dbTransaction))
                {
                    throw new BeltaroException("Mecânico não encontrado.", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
            else
            {
                mecanico = ofiMecanicoModulo.MecanicoUsuario(peca.Empresa, peca.Revenda, peca.Usuario, dbTransaction);
            }

            situacao = (int)eSituacaoPecaOfi.Solicitada;

            transactionLocal = false;
            // The transactionLocal flag records who owns the transaction. A caller-supplied
            // transaction is never committed or rolled back here.
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                transactionLocal = true;
            }

            try
            {
                double saldoAtual;
                // Stock is moved for every origin except OficinaAgendamento and Repair. A null
                // codigoOrigem equals neither value, so stock is moved in that case too.
                if (!(codigoOrigem == (int)OrigemAtendimento.OficinaAgendamento || codigoOrigem == (int)OrigemAtendimento.Repair))
                {
                    // The quantity goes from "DISPONIVEL" to "OFICINA" first, and the returned
                    // balance is compared with the request. For example, asking for 5 with a
                    // returned balance of 3 throws. In a local transaction, the catch block then
                    // rolls back the movement.
                    saldoAtual = movimentaItemModulo.MovimentaItem(peca.Empresa, peca.Revenda, peca.ItemEstoque, "DISPONIVEL", "OFICINA", peca.Quantidade.ToDouble(), null, dbTransaction);
                    if(saldoAtual < peca.Quantidade.ToDouble())
                    {
                        throw new BeltaroParametrosRequestInvalidos($"Item Estoque [{itemDadosIdentificacao.ItemEstoquePublico}] com quantidade solicitada [{peca.Quantidade}] \nmaior do que a quantidade disponível [{saldoAtual}].");
                    }
                    // A second movement with the same quantity, from "ORCADA" to "OFICINA", runs
                    // only after the availability check has passed.
                    saldoAtual = movimentaItemModulo.MovimentaItem(peca.Empresa, peca.Revenda, peca.ItemEstoque, "ORCADA", "OFICINA", peca.Quantidade.ToDouble(), null, dbTransaction);
                }
                

                // The new line takes BrirazoPeca as its line number, ValAjustado 0, the date
                // without its time part, and the public item code left-padded with zeros to 14
                // characters, so "1234" becomes "00000000001234".
                OfiPecaSolicitadaModel pecaSolicitada = new OfiPecaSolicitadaModel()
                {
                    Empresa = peca.Empresa,
                    Revenda = peca.Revenda,
                    Contato = peca.Contato,
                    NroSolicitacao = peca.NroSolicitacao,
                    NroLancamento = ofiSolicitacao.BrirazoPeca,
                    RevendaEstoque = peca.Revenda,
                    Situacao = situacao,
                    ItemEstoque = peca.ItemEstoque,
                    Quantidade = peca.Quantidade,
                    ValUnitario = peca.ValUnitario,
                    ValAjustado = 0,
                    ValDesconto = peca.ValDesconto,
                    PerDesconto = peca.PerDesconto,
                    TipoDesconto = sTipoDesconto,
                    DtaSolicitacao = DateTime.Now.Date,
                    ItemEstoquePubPaf = itemDadosIdentificacao.ItemEstoquePublico.PadLeft(14, '0'),
                    ItemRecon = 'N',
                    Kit = peca.Kit,
                    Mecanico  = mecanico
                };

                ofiPecaSolicitadaModulo.InserirOfiPecaSolicitada(pecaSolicitada, dbTransaction);
                // The line number comes from BrirazoPeca before the increment. Inserting the line
                // and saving the advanced counter in the same transaction keeps the next insert
                // from reusing the number.
                ofiSolicitacao.BrirazoPeca++;
                ofiSolicitacaoModulo.AlteraRegistroOfiSolicitacao(ofiSolicitacao, dbTransaction);

                if (transactionLocal)
                {
                    DbContext.CommitTransaction(null);
                }

                // The returned model carries the assigned line number; the counter on
                // ofiSolicitacao has already moved past it.
                return pecaSolicitada;
            }
            catch (Exception)
            {
                if (transactionLocal)
                {
                    // The rollback runs only for a transaction opened here. In every case the
                    // exception is rethrown to the caller.
                    DbContext.RollbackTransaction(null);                    
                }
                throw;
            }
        }

        #region Métodos Atualiza Peça Solicitada a partir de uma peça Selecionada na Selecao de Pecas da Oficina

        /// <summary>
        /// Builds the key for a part picked in the selection screen. A missing request number
        /// defaults to 1, and contato.Value throws if the contact is null.
        /// </summary>
        private DadosPecaSolicitadaModel CriarDadosPecaSolicitada(SelPecaPaiInsereNaSelecaoModel peca)
        {
            var dadosPecaSolicitada = new DadosPecaSolicitadaModel()
            {
                Empresa = peca.dadosOrigem.configuracaoOrigem.Empresa,
                Revenda = peca.dadosOrigem.configuracaoOrigem.Revenda,
                Contato = peca.contato.Value,
                Solicitacao = peca.dadosDoItem.NroSolicitacao.GetValueOrDefault(1),
                NroLancamento = peca.dadosDoItem.ContadorItem
            };

            return dadosPecaSolicitada;
        }


        /// <summary>
        /// Copies quantity, price, discounts, mechanic, description and approval from the selected
        /// item onto an existing requested-part record. The situacao argument decides how much of
        /// the quantity counts as allocated.
        /// </summary>
        private void DefineValoresPecaSolicitada(OfiPecaSolicitadaModel ofiPecaSolicitada, SelPecaPaiInsereNaSelecaoModel peca, int situacao, IDbTransaction transaction = null)
        {
            
            ofiPecaSolicitada.Quantidade = (decimal)peca.dadosDoItem.Quantidade;
            // Allocated quantity is 0 for any situation below 2 or for direct sale, and the full
            // quantity otherwise. For example, situacao 1 gives 0, and a higher non-direct-sale
            // situation with quantity 4 gives 4.
            ofiPecaSolicitada.QtdAlocada = situacao < 2 || situacao == (int)eSituacaoPecaOfi.VendaDireta ? 0 : (decimal)peca.dadosDoItem.Quantidade;
            // When ObterValorUnitario is true, the price is looked up from the item, the request's
            // service type and the valuation. Otherwise the unit value sent with the item is used.
            if (peca.ObterValorUnitario == true)
                ofiPecaSolicitada.ValUnitario = funcoesGeraisOficinaApplicationModulo.BuscaPrecoPeca(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.ItemEstoque.Value, ofiSolicitacaoModulo.ObterTipoServicoOs(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, ofiPecaSolicitada.NroSolicitacao), peca.valorizacao, transaction: transaction);
            else
                ofiPecaSolicitada.ValUnitario = (decimal)peca.dadosDoItem.ValorUnitario;
            // The discount value is the item discount plus the promo discount, with a null promo
            // counted as 0. So 10 plus null gives 10.
            ofiPecaSolicitada.ValDesconto = (decimal)(peca.dadosDoItem.Desconto + peca.dadosDoItem.DescontoBeltaroPromo.GetValueOrDefault(0));
            // The total discount percentage is used when present. Otherwise the plain discount
            // percentage is used.
            decimal PercentualDesconto = (decimal)(peca.detalhesDesconto.descontoPercentualTotal ?? peca.detalhesDesconto.descontoPercentual);
            ofiPecaSolicitada.PerDesconto = PercentualDesconto;
            ofiPecaSolicitada.Mecanico = peca.Mecanico;
            ofiPecaSolicitada.Descricao = peca?.dadosDoItem?.ItemCoringa;
            ofiPecaSolicitada.Aprovacao = peca?.dadosDoItem?.Aprovacao;
        }

        /// <summary>
        /// Loads the requested part by company, branch, contact, request and line number, and
        /// throws error 2656 when that line does not exist in the visit.
        /// </summary>
        private OfiPecaSolicitadaModel ObterOfiPecaSolicitadaValida(DadosPecaSolicitadaModel dadosPeca, IDbTransaction dbTransaction = null)
        {
            OfiPecaSolicitadaModel pecaSolicitada = ofiPecaSolicitadaModulo.ObterOfiPecaSolicitada(dadosPeca.Empresa, dadosPeca.Revenda, (long)dadosPeca.Contato, dadosPeca.Solicitacao, dadosPeca.NroLancamento.Value, dbTransaction);
            if (pecaSolicitada == null)
            {
                throw new BeltaroParametrosRequestInvalidos($"[Erro 2656] Lançamento [{dadosPeca.NroLancamento}] não encontrado no atendimento [{dadosPeca.Contato}].");
            }

            return pecaSolicitada;
        }

        /// <summary>
        /// Each failed check adds a message to one list instead of throwing at once. The list is
        /// then passed to RaiseBeltaroException with status 412. Zero or negative numbers count as
        /// not provided, and the quantity check runs only when ValidaQuantidade is true.
        /// </summary>
        private void ValidarKit(ManutencaoAtendimentoKit Kit, bool ValidaQuantidade = true)
        {
            var exceptions = new ExceptionList();
            if (Kit.Empresa <= 0)
                exceptions.AddMessage("Empresa não informada.");
            if (Kit.Revenda <= 0)
                exceptions.AddMessage("Revenda não informada.");
            if (Kit.Contato <= 0)
                exceptions.AddMessage("Contato não informado.");
            if (Kit.NroSolicitacao <= 0)
                exceptions.AddMessage("Número da solicitação não informado.");
            if (Kit.Kit <= 0)
                exceptions.AddMessage("Código do Kit não informado.");
            if (Kit.CodigoOrigem <= 0)
                exceptions.AddMessage("Código de origem não informado.");
            if(ValidaQuantidade)
            {
                if (Kit.Quantidade.GetValueOrDefault(0) <= 0)
                    exceptions.AddMessage("Quantidade não informada.");
            }
            if (string.IsNullOrEmpty(Kit.TipoServicoOS))
                exceptions.AddMessage("Tipo de Serviço da OS não informado.");

            exceptions.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Validates the kit, including its quantity, and then picks the handler by origin code.
        /// The four workshop origins go to InserirKitAtendimentoOfi and the three AutoShop origins
        /// go to AutoShopInserirKit, both receiving the caller's transaction and module. Any other
        /// code is rejected.
        /// </summary>
        public void InserirKit(ManutencaoAtendimentoKit Kit, DbTransaction dbTransaction = null, IFuncoesGeraisOficinaApplicationModulo oficina = null)
        {
            ValidarKit(Kit);

            if (Kit.CodigoOrigem == (int)OrigemAtendimento.Oficina || Kit.CodigoOrigem == (int)OrigemAtendimento.OficinaAgendamento ||
                Kit.CodigoOrigem == (int)OrigemAtendimento.Repair || Kit.CodigoOrigem == (int)OrigemAtendimento.OficinaDadosComplementares)
            {
                InserirKitAtendimentoOfi(Kit, dbTransaction, oficina);
            }
            else if (Kit.CodigoOrigem == (int)OrigemAtendimento.AutoShopSelecaoPecas || Kit.CodigoOrigem == (int)OrigemAtendimento.AutoShopServicos ||
                     Kit.CodigoOrigem == (int)OrigemAtendimento.AutoShopAgendamento)
            {
                AutoShopInserirKit(Kit, dbTransaction, oficina);
            }
            else
            {
                throw new BeltaroParametrosRequestInvalidos("Sistema não está preparado para incluão de Kit com o código de origem informado.");
            }
        }

        #endregion Métodos Atualiza Peça Solicitada a partir de uma peça Selecionada na Selecao de Pecas da Oficina

        #endregion
    }
}
