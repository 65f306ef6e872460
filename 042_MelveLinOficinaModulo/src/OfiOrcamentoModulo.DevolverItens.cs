/*
 * Handles returning and updating pending parts on workshop quotes, recording each change against
 * stock movement, counter-sale rows and two back-order flows. The public entry points
 * DevolverItens, AtualizarItensAutomaticamente and AtualizarItens first require a confirmation
 * round trip, then open a transaction through DbContext. They send each item down a path chosen by
 * StatusProvidencia and by whether the item came from a service order or a counter sale.
 * PedidoPartnet and PedidoCumpas share the same request shape and are called in that order
 * wherever both run. Each then closes the related contact at status 8.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrcamentoModulo : BaseModulo
    {
        /// <summary>
        /// Looks up the back-order line for this contact and item and then either cancels it or
        /// reduces its quantity. After that it deletes the counter-sale order data and closes the
        /// contact. The lookup only runs when RetornaPedidoPartnet returns null or empty, and that
        /// value is what gets passed on to ObtemCumPartnet and AtualizaSituacaoItem.
        /// </summary>
        public void PedidoPartnet(PedidoPartnetRequest request, IPecPecaBalcaoModulo moduloPeca, ICacContatoModulo moduloCacContato, IDbTransaction transaction = null)
        {
            double? novaQteBO = 0;

            string pedidoPartnet = ofiAtendimentoModulo.RetornaPedidoPartnet(request.Empresa, request.Revenda, request.Contato, transaction);
            if (string.IsNullOrEmpty(pedidoPartnet))
            {
                var cumPartnet = cumPartnetModulo.ObtemCumPartnet(request.Empresa, request.Revenda, pedidoPartnet, request.ItemEstoque, transaction);

                // Nothing is deleted or closed unless a back-order line was found.
                if (cumPartnet != null)
                {
                    // A cancel only changes the line's situation to "L" and leaves its quantity as
                    // it is.
                    if (request.Cancelar)
                    {
                        cumPartnetModulo.AtualizaSituacaoItem(request.Empresa, request.Revenda, pedidoPartnet, request.ItemEstoque, "L", transaction);
                    }
                    else
                    {
                        // A missing QuantidadeBo counts as 0. For example, a back order of 10 with
                        // a request of 3 gives 7, and a null back order with a request of 3 gives
                        // -3.
                        novaQteBO = cumPartnet.QuantidadeBo.GetValueOrDefault(0) - request.Quantidade;
                        // The false flag marks this as the Partnet flow. PedidoCumpas passes true
                        // for the same call.
                        AtualizaPedidoCum(cumPartnet, false, novaQteBO, request.Quantidade, transaction);
                    }

                    moduloPeca.DeletaDadosPartnetPecPecaBalcao(request.Empresa, request.Revenda, request.Contato, request.ItemEstoque, transaction);

                    // The contact number goes in as a string, and the situation is set to 8.
                    ofiAtendimentoModulo.AlteraSituacao(request.Empresa, request.Revenda, 8, request.Contato.ToString(), transaction);
                    moduloCacContato.FecharContato(request.Empresa, request.Revenda, request.Contato, false, null);
                }
            }
        }

        /// <summary>
        /// Does the same steps as PedidoPartnet but reads and updates the Cumpas back-order line
        /// through cumCumpasModulo. It tells AtualizaPedidoCum to use the Cumpas variant.
        /// </summary>
        public void PedidoCumpas(PedidoPartnetRequest request, IPecPecaBalcaoModulo moduloPeca, ICacContatoModulo moduloCacContato, IDbTransaction transaction = null)
        {
            double? novaQteBO = 0;

            string pedidoPartnet = ofiAtendimentoModulo.RetornaPedidoCumpas(request.Empresa, request.Revenda, request.Contato, transaction);
            if (string.IsNullOrEmpty(pedidoPartnet))
            {
                var cumPartnet = cumCumpasModulo.ObtemCumCumpas(request.Empresa, request.Revenda, pedidoPartnet, request.ItemEstoque, transaction);

                if (cumPartnet != null)
                {
                    if (request.Cancelar)
                    {
                        cumCumpasModulo.AtualizaSituacaoItem(request.Empresa, request.Revenda, pedidoPartnet, request.ItemEstoque, "L", transaction);
                    }
                    else
                    {
                        novaQteBO = cumPartnet.QuantidadeBo.GetValueOrDefault(0) - request.Quantidade;
                        AtualizaPedidoCum(cumPartnet, true, novaQteBO, request.Quantidade, transaction);
                    }

                    moduloPeca.DeletaDadosPartnetPecPecaBalcao(request.Empresa, request.Revenda, request.Contato, request.ItemEstoque, transaction);

                    ofiAtendimentoModulo.AlteraSituacao(request.Empresa, request.Revenda, 8, request.Contato.ToString(), transaction);
                    // Unlike PedidoPartnet, no fifth argument is given here, so the parameter's
                    // default applies.
                    moduloCacContato.FecharContato(request.Empresa, request.Revenda, request.Contato, false);
                }
            }
        }

        /// <summary>
        /// Returns false only when the committed stock movement reports a negative result. Every
        /// other case returns true, including when the item is not committed or its committed
        /// quantity compares below the requested one.
        /// </summary>
        private bool MovimentaItemComprometido(MovimentaItemComprometido request, IPecPecaBalcaoModulo moduloPeca, ICacContatoModulo moduloCacContato, IDbTransaction transaction = null)
        {
            // Both conditions must hold: committing is enabled, and CompareValue, given a 0.005
            // tolerance, ranks QtdComprometida at or above Quantidade.
            if (request.ComprometeItem && CNPUtils.CompareValue(request.QtdComprometida, request.Quantidade, 0.005) >= 0)
            {
                if (movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, request.ItemEstoque, "COMPROMETIDA",
                   "BALCAO", (double)request.Quantidade * -1, null, null) < 0)
                {
                    return false;
                }
                else
                {
                    // Cancelar is true, so both order flows below only set their line's situation
                    // and do not recompute back-order quantities.
                    var pedidoPartnetRequest = new PedidoPartnetRequest()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        ItemEstoque = request.ItemEstoque,
                        Quantidade = (double)request.Quantidade,
                        Cancelar = true
                    };
                    PedidoPartnet(pedidoPartnetRequest, moduloPeca, moduloCacContato, transaction);
                    PedidoCumpas(pedidoPartnetRequest, moduloPeca, moduloCacContato, transaction);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns items in a batch with one transaction per item, so a failure on one item rolls
        /// back only that item and the loop goes on. The returned list holds one error message per
        /// failed item and is empty when all succeeded.
        /// </summary>
        private List<string> DevolverAutomaticamenteAuxiliar(List<PecasPendentesOrcamentoRetornoModel> request, char novaGarantiaRenault, bool comprometeItem, IPecPecaBalcaoModulo moduloPecaBalcao, ICacContatoModulo moduloCacContato)
        {
            bool operacaoSucesso = true;
            var listMensagem = new List<string>();

            foreach (var i in request)
            {
                // The flag is reset for each item so that an earlier failure does not roll back
                // later items.
                operacaoSucesso = true;
                var transaction = DbContext.IniciaTransacao();

                try
                {
                    // Only statuses '5' and '6' are handled here. Items with any other status
                    // commit an empty transaction and produce no message.
                    if (i.StatusProvidencia == '5' ||
                        i.StatusProvidencia == '6')
                    {
                        var tipoPedidoRenaultEstoque = RetornaTipoPedidoRenaultEstoque(i.Empresa, i.Revenda, i.Contato, i.ItemEstoque, novaGarantiaRenault);

                        // RetornaQuantidadePecaPendente's result decides both whether the
                        // provision row is updated and whether the transaction commits.
                        operacaoSucesso = RetornaQuantidadePecaPendente(i, comprometeItem, moduloPecaBalcao, moduloCacContato, tipoPedidoRenaultEstoque.TipoPedidoRenault, transaction);

                        if (operacaoSucesso)
                        {
                            // The same timestamp source is used for both the conclusion date and
                            // the last-change date, and the provision status is set to 8.
                            var atualizaDataEProvidencia = new AtualizaDataProvidenciaQuantidade
                            {
                                Empresa = i.Empresa,
                                Revenda = i.Revenda,
                                Contato = i.Contato,
                                ItemEstoque = i.ItemEstoque,
                                Contador = i.Contador,
                                DtaConclusao = DateTime.Now,
                                DtaUltAlt = DateTime.Now,
                                StatusProvidencia = 8,
                            };
                            new OfiPecaPendenteModulo(DbContext).AtualizaDataEProvidencia(atualizaDataEProvidencia, false, transaction);
                        }
                    }

                    if (operacaoSucesso)
                    {
                        DbContext.FazCommit(transaction);
                    }
                    else
                    {
                        DbContext.FazRollback(transaction);
                        listMensagem.Add(string.Format("Erro ao devolver item {0}", i.ItemEstoquePub));
                    }
                }
                catch
                {
                    DbContext.FazRollback(transaction);
                    listMensagem.Add(string.Format("Erro ao devolver item {0}", i.ItemEstoquePub));
                }
            }
            return listMensagem;
        }

        /// <summary>
        /// Returns a single item inside one transaction, following the same steps as the batch
        /// path. It also accepts status '9'. The list it returns has at most one message.
        /// </summary>
        private List<string> DevolverItemUnicoAuxiliar(PecasPendentesOrcamentoRetornoModel request, char novaGarantiaRenault, bool comprometeItem, IPecPecaBalcaoModulo moduloPecaBalcao, ICacContatoModulo moduloCacContato)
        {
            bool operacaoSucesso = true;
            var listMensagem = new List<string>();
            var transaction = DbContext.IniciaTransacao();

            try
            {
                if (request.StatusProvidencia == '5' ||
                    request.StatusProvidencia == '6' ||
                    request.StatusProvidencia == '9')
                {
                    var tipoPedidoRenaultEstoque = RetornaTipoPedidoRenaultEstoque(request.Empresa, request.Revenda, request.Contato, request.ItemEstoque, novaGarantiaRenault);

                    operacaoSucesso = RetornaQuantidadePecaPendente(request, comprometeItem, moduloPecaBalcao, moduloCacContato, tipoPedidoRenaultEstoque.TipoPedidoRenault, transaction);

                    if (operacaoSucesso)
                    {
                        var atualizaDataEProvidencia = new AtualizaDataProvidenciaQuantidade
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = request.Contato,
                            ItemEstoque = request.ItemEstoque,
                            Contador = request.Contador,
                            DtaConclusao = DateTime.Now,
                            DtaUltAlt = DateTime.Now,
                            StatusProvidencia = 8
                        };

                        new OfiPecaPendenteModulo(DbContext).AtualizaDataEProvidencia(atualizaDataEProvidencia, false, transaction);
                    }
                }

                if (operacaoSucesso)
                {
                    DbContext.FazCommit(transaction);
                }
                else
                {
                    DbContext.FazRollback(transaction);
                    listMensagem.Add(string.Format("Erro ao devolver item {0}", request.ItemEstoquePub));
                }
            }
            catch
            {
                DbContext.FazRollback(transaction);
                listMensagem.Add(string.Format("Erro ao devolver item {0}", request.ItemEstoquePub));
            }
            return listMensagem;
        }

        /// <summary>
        /// Checks for confirmation, then sends the work to the single-item or batch helper. Both
        /// the nova-garantia setting and the compromete-item setting are read before the
        /// confirmation check, so the parameter module has to be supplied even on the first call.
        /// </summary>
        public List<string> DevolverItens(DevolverItensRequest request, bool usaItemUnico, IPecParametroModulo moduloPecaParametro = null, IPecPecaBalcaoModulo moduloPecaBalcao = null, ICacContatoModulo moduloCacContato = null, bool perguntaSimNao = false)
        {
            var novaGarantiaRenault = renParametroModulo.RetornaNovaGarantiaJalberex(request.DadosPesquisa.Empresa, request.DadosPesquisa.Revenda);
            var comprometeItem = moduloPecaParametro.RetornaComprometeItemPendente(request.DadosPesquisa.Empresa, request.DadosPesquisa.Revenda);

            // When perguntaSimNao is false, the call throws a BeltaroException with code 208 that
            // carries a yes/no dialog. The caller must call again with perguntaSimNao true for any
            // work to be done.
            if (perguntaSimNao == false)
            {
                BeltaroDialogConfirmationModel beltaroDialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma exclusão destes registros?");
                throw new BeltaroException(
                    "Operação necessita de confirmação",
                    "",
                    null,
                    208,
                    "",
                    beltaroDialog);
            }

            // usaItemUnico chooses between DadosItemUnico and ListaDadosPrincipais. Only the
            // chosen field of the request is read.
            if (!usaItemUnico)
            {
                return DevolverAutomaticamenteAuxiliar(request.ListaDadosPrincipais, novaGarantiaRenault, comprometeItem, moduloPecaBalcao, moduloCacContato);
            }
            else
            {
                return DevolverItemUnicoAuxiliar(request.DadosItemUnico, novaGarantiaRenault, comprometeItem, moduloPecaBalcao, moduloCacContato);
            }
        }

        /// <summary>
        /// Returns true when the service-order counter that matches the type code passes its
        /// threshold. For example, type "E" with ServicoExterno 8 returns true, and with 7 it
        /// returns false. Types "R" and "G" both test ServicoRevisao. Unknown codes return false.
        /// </summary>
        private bool ValidaTipoServico(OrdemServicoDataResult request, string tipoServicoOs)
        {
            var gerRevendaModulo = new GerRevendaModulo();

            if (tipoServicoOs == "E" && request.ServicoExterno > 7)
            {
                return true;
            }
            if (tipoServicoOs == "I" && request.ServicoInterno > 7)
            {
                return true;
            }
            if (tipoServicoOs == "R" && request.ServicoRevisao > 7)
            {
                return true;
            }
            if (tipoServicoOs == "G" && request.ServicoRevisao > 7)
            {
                return true;
            }
            // Type "C" is the only case that uses >= 7, and it also needs ObterMarca to return
            // "SCA" for this company and dealer. The brand lookup is only made when the first two
            // conditions hold, because && short-circuits.
            if (tipoServicoOs == "C" && request.ServicoPmsScania >= 7 &&
                gerRevendaModulo.ObterMarca(request.Empresa, request.Revenda) == "SCA")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Combines the solicitation's service type with the service-order counters, then lets the
        /// Scania closing rule override the result. For example, with that rule on and situacaoNf
        /// "F", the method returns true whatever ValidaTipoServico says.
        /// </summary>
        public bool VerificaOsFechada(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction transaction = null)
        {
            var tipoServicoOs = "";
            var situacaoNf = "";
            var retorno = false;

            bool encerrarOsPorSolicitacaoScania = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(empresa, revenda);
            var retornaInformacoesSolicitacao = new OfiSolicitacaoModulo().RetornaTipoServicoOsPorEncerrar(empresa, revenda, contato, nroSolicitacao, encerrarOsPorSolicitacaoScania, transaction);
            if (retornaInformacoesSolicitacao != null)
            {
                tipoServicoOs = retornaInformacoesSolicitacao.TipoServicoOs;

                // SituacaoNf is only read when closing by Scania solicitation is enabled.
                // Otherwise it stays "".
                if (encerrarOsPorSolicitacaoScania)
                    situacaoNf = retornaInformacoesSolicitacao.SituacaoNf;

                // The -1 argument is passed through as given to ObterDadosOrdemServico.
                var retornaTipoServico = ofiOrdemServicoModulo.ObterDadosOrdemServico(empresa, revenda, contato, -1, transaction);

                if (retornaTipoServico != null)
                    retorno = ValidaTipoServico(retornaTipoServico, tipoServicoOs);
            }

            // Because situacaoNf stays "" when no solicitation data is found, an enabled Scania
            // rule also returns true in that case.
            if (encerrarOsPorSolicitacaoScania && situacaoNf != "A")
                retorno = true;

            return retorno;
        }

        /// <summary>
        /// Returns an empty string on success or when the status is not '5' or '6'. Otherwise it
        /// returns a user-facing message. The committed quantity is read before any branch, but
        /// only the stock path uses it.
        /// </summary>
        public string AtualizaItemEstoque(PecasPendentesOrcamentoRetornoModel request, IPecParametroModulo moduloPecParametro = null, IPecItemRevendaModulo pecItemRevendaModulo = null, IDbTransaction transaction = null)
        {
            var atualizouItem = true;
            var qtdComprometida = pecItemRevendaModulo.SelecionaQtdComprometida(request.Empresa, request.Revenda, request.ItemEstoque, transaction);

            if (request.StatusProvidencia == '5' ||
                request.StatusProvidencia == '6')
            {
                //quando o atendimento de origem do item é OS, Solicitação OS.
                if ((request.NroOs.HasValue) && (request.NroSolicitacao.HasValue))
                {
                    // When VerificaOsFechada returns true, the item goes to AtualizaItemOficina.
                    // When it returns false, the message naming the service order is returned and
                    // nothing is written.
                    if (VerificaOsFechada(request.Empresa,
                        request.Revenda, request.Contato, (int)request.NroSolicitacao, transaction))
                        AtualizaItemOficina(request, atualizouItem, moduloPecParametro, pecItemRevendaModulo, transaction);
                    else
                        return string.Format("A peça [{0}] não pode ser adicionada. Ordem de Serviço [{1}] já encerrada. Faça a devolução da peça.", request.ItemEstoquePub, request.NroOs);
                }
                //quando o atendimento de origem do item é balcão
                else if (!request.NroOs.HasValue && (request.NroSolicitacao > 0) && (request.NroLancamento > 0))
                {
                    AtualizaItemOficina(request, atualizouItem, moduloPecParametro, pecItemRevendaModulo, transaction);
                }
                else
                {
                    // Only the message from the stock path is returned. Its GravouRegistro flag is
                    // discarded here.
                    return AtualizaItemEstoqueAuxiliar(request, qtdComprometida, moduloPecParametro, transaction).MensagemErro;
                }
            }
            return "";
        }

        /// <summary>
        /// Splits the requested quantity into a part taken from committed stock (qtdRequisitar) and
        /// a part still to be bought (qtdPedirCompra). It adds a counter row for the part to buy,
        /// then processes the part taken. For example, with 4 committed and 10 requested, it takes
        /// 4 and buys 6. With 10 committed and 10 requested, it takes 10 and buys 0.
        /// </summary>
        private RetornoAtualizaItemOficinaAuxBase AtualizaItemEstoqueAuxiliar(PecasPendentesOrcamentoRetornoModel request, double qtdComprometida, IPecParametroModulo moduloPecaParametro = null, IDbTransaction transaction = null)
        {
            var retorno = new RetornoAtualizaItemOficinaAuxBase();
            double? qtdRequisitar = 0;
            double? qtdPedirCompra = 0;

            // When committing pending items is disabled, both quantities stay 0. The code below
            // then runs with nothing to buy, and AtualizaItemEstoqueAuxiliarDois receives 0, which
            // it turns into the full requested quantity.
            if (moduloPecaParametro.RetornaComprometeItemPendente(request.Empresa, request.Revenda))
            {
                if (CNPUtils.CompareValue((decimal)qtdComprometida, (decimal)request.Quantidade, 0.005) >= 0)
                {
                    if (movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, request.ItemEstoque, "COMPROMETIDA",
                   "BALCAO", request.Quantidade * -1, null, transaction) < 0)
                    {
                        retorno.GravouRegistro = false;
                    }
                    qtdRequisitar = request.Quantidade;
                }
                else if (CNPUtils.CompareValue((decimal)qtdComprometida, 0m, 0.005) == 1)
                {
                    qtdRequisitar = qtdComprometida;
                    qtdPedirCompra =  request.Quantidade - qtdComprometida;

                    if (movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, request.ItemEstoque, "COMPROMETIDA",
                   "BALCAO", (double)qtdRequisitar * -1, null, transaction) < 0)
                    {
                        retorno.GravouRegistro = false;
                    }
                }
                else
                {
                    // This branch is reached when nothing is committed. The message uses values
                    // truncated to two decimals, and the updates below still run.
                    retorno.MensagemErro = string.Format("A peça [{0}] não pode ser adicionada. Quantidade comprometida [{1}] diferente da quantidade pedida [{2}].", 
                                                            request.ItemEstoquePub, qtdComprometida.Trunca(2), request.Quantidade.Trunca(2));
                }
            }

            // The counter-row helper gets a null piece module.
            AtualizaOfiPecaBalcaoEPendente(request, (double)qtdPedirCompra, null, transaction);

            var retorno2 = AtualizaItemEstoqueAuxiliarDois(request, (double)qtdRequisitar, null, null, transaction);
            // The message and flag set earlier in this method are replaced by the ones from
            // AtualizaItemEstoqueAuxiliarDois.
            retorno.MensagemErro = retorno2.MensagemErro;
            retorno.GravouRegistro = retorno2.GravouRegistro;

            return retorno;
        }

        /// <summary>
        /// Records the requested quantity as taken. It updates both back-order flows without
        /// cancelling, rewrites the counter row as committed, refreshes its available quantity, and
        /// sets the pending provision to status 7. All of this runs only when the committed stock
        /// movement returns a negative value. Otherwise it fails with a message that the counter
        /// service is already closed.
        /// </summary>
        private RetornoAtualizaItemOficinaAuxBase AtualizaItemEstoqueAuxiliarDois(PecasPendentesOrcamentoRetornoModel request, double qtdRequisitar, IPecPecaBalcaoModulo moduloPeca = null, ICacContatoModulo moduloCacContato = null, IDbTransaction transaction = null)
        {
            var retorno = new RetornoAtualizaItemOficinaAuxBase();
            // The method starts as successful and only the else branch clears the flag.
            retorno.GravouRegistro = true;

            var pedidoPartnetRequest = new PedidoPartnetRequest()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato,
                ItemEstoque = request.ItemEstoque,
                Quantidade = qtdRequisitar,
                Cancelar = false
            };

            if (movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, request.ItemEstoque, "COMPROMETIDA",
                   "BALCAO", request.Quantidade * -1, null, transaction) < 0)
            {
                // A take quantity of exactly zero is replaced by the full requested quantity. For
                // example, 0 taken on a request of 5 becomes 5 in both the local value and the
                // order request.
                if (CNPUtils.CompareValue((decimal)qtdRequisitar, 0m, 0) == 0)
                {
                    qtdRequisitar = request.Quantidade;
                    pedidoPartnetRequest.Quantidade = qtdRequisitar;
                }

                // Cancelar is false here, so each flow that finds a line subtracts qtdRequisitar
                // from its back-order quantity.
                PedidoPartnet(pedidoPartnetRequest, moduloPeca, moduloCacContato, transaction);
                PedidoCumpas(pedidoPartnetRequest, moduloPeca, moduloCacContato, transaction);

                // Both Quantidade and QtdComprometa come from the request's QtdComprometida, and
                // the row is marked committed with 'S'.
                var pecPecaBalcaoModel = new AtualizaPecPecaBalcao()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    ItemEstoque = request.ItemEstoque,
                    NroLancamento = (int)request.NroLancamento,
                    Comprometido = 'S',
                    Quantidade = request.QtdComprometida,
                    QtdComprometa = request.QtdComprometida
                };
                moduloPeca.AtualizaPecPecaBalcaoQtd(pecPecaBalcaoModel, transaction);

                // The available quantity stored on the row is whatever value a zero-quantity
                // "DISPONIVEL" movement returns.
                moduloPeca.AtualizaQtdDisponivel(request.Empresa, request.Revenda, request.Contato, request.ItemEstoque, (int)request.NroLancamento,
                    movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, request.ItemEstoque, "DISPONIVEL",
                   "BALCAO", 0, null, transaction), transaction);

                var atualizaDataEProvidencia = new AtualizaDataProvidenciaQuantidade
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    ItemEstoque = request.ItemEstoque,
                    Contador = request.Contador,
                    DtaConclusao = DateTime.Now,
                    DtaUltAlt = DateTime.Now,
                    StatusProvidencia = 7,
                    Quantidade = qtdRequisitar
                };
                // This is the only caller in this class that passes true as the second argument to
                // AtualizaDataEProvidencia. It also sends the quantity actually taken.
                new OfiPecaPendenteModulo().AtualizaDataEProvidencia(atualizaDataEProvidencia, true, transaction);
            }
            else
            {
                retorno.GravouRegistro = false;
                retorno.MensagemErro = string.Format("A peça [{0}] não pode ser adicionada. Atendimento de balcão [{1}] já encerrado. Faça a devolução da peça.",
                    request.ItemEstoquePub, request.Contato);
            }

            return retorno;
        }

        /// <summary>
        /// Acts only when qtdDiferenca compares above zero with a 0.005 tolerance. First it copies
        /// each counter row that has an Ordem into a new uncommitted row at the current maximum
        /// order. Then, for each pending record with a nonzero Contador, it inserts a new pending
        /// record for the difference at status 3.
        /// </summary>
        private void AtualizaOfiPecaBalcaoEPendente(PecasPendentesOrcamentoRetornoModel request, double qtdDiferenca, IPecPecaBalcaoModulo moduloPeca = null, IDbTransaction transaction = null)
        {
            var ordem = 0;

            if (CNPUtils.CompareValue((decimal)qtdDiferenca, 0m, 0.005) == 1)
            {
                foreach (var i in moduloPeca.SelecionaOrdemPecPecaBalcao(request.Empresa, request.Revenda, request.Contato, (int)request.NroLancamento, transaction))
                {
                    if ((i.Ordem != null))
                    {
                        // The maximum order is read again for each inserted row. The last value
                        // read is the one the pending records below use as NroLancamento.
                        ordem = moduloPeca.SelecionaMaxOrdem(request.Empresa, request.Revenda, request.Contato, transaction);

                        var envioPeca = new EnvioPecaBalcao()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = request.Contato,
                            Ordem = ordem,
                            Quantidade = i.Quantidade,
                            QtdRomaneio = i.QtdRomaneio,
                            QtdComprometida = i.QtdComprometida,
                            QtdDisponivel = i.QtdDisponivel,
                            Comprometido = 'N',
                            Romaneio = i.Romaneio
                        };

                        moduloPeca.InserePecPecaBalcao(envioPeca, transaction);
                    }
                }

                // If no counter row had an Ordem, ordem is still 0 when the pending records are
                // inserted.
                foreach (var x in new OfiPecaPendenteModulo().SelecionaPecaPendente(request.Empresa, request.Revenda, request.Contato, request.ItemEstoque, request.Contador, transaction))
                {
                    if (x.Contador != 0)
                    {
                        // Each insert takes the next contador for this contact and item, so
                        // repeated pending records get consecutive values.
                        var proximoContador = new OfiPecaPendenteModulo().SelecionaContadorMaisUm(request.Empresa, request.Revenda, request.Contato, request.ItemEstoque, transaction);

                        var ofiPecaPendente = new InserePecaPendenteContador()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contador = proximoContador,
                            Contato = request.Contato,
                            NroLancamento = ordem,
                            Quantidade = qtdDiferenca,
                            StatusProvidencia = 3,
                            DtaInclusao = DateTime.Now
                        };
                        new OfiPecaPendenteModulo().InsereContadorPecaPendente(ofiPecaPendente, null);
                    }
                }
            }
        }

        /// <summary>
        /// Updates all listed items inside one transaction that is committed only if no item
        /// produced a message. For any item that did produce one, a fixed "[Erro 2145]" text is
        /// added with that item's code and quantity in place of the original message. Like
        /// DevolverItens, it first throws a code-208 confirmation exception until called with
        /// perguntaSimNao true.
        /// </summary>
        public List<string> AtualizarItensAutomaticamente(DevolverItensRequest request, IPecParametroModulo moduloPecParametro = null, IPecItemRevendaModulo pecItemRevendaModulo = null, bool perguntaSimNao = false)
        {
            var listMensagem = new List<string>();

            if (perguntaSimNao == false)
            {
                BeltaroDialogConfirmationModel beltaroDialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma atualização de todas as peças selecionadas?");
                throw new BeltaroException(
                    "Operação necessita de confirmação",
                    "",
                    null,
                    208,
                    "",
                    beltaroDialog);
            }

            var transaction = DbContext.IniciaTransacao();

            try
            {
                foreach (var i in request.ListaDadosPrincipais)
                {
                    if (!string.IsNullOrEmpty(AtualizaItemEstoque(i, moduloPecParametro, pecItemRevendaModulo, null)))
                    {
                        listMensagem.Add(string.Format("[Erro 2145] Erro ao gravar item [{0}]. Quantidade {1} negativa [{2}]", i.ItemEstoquePub, "Orcada", i.Quantidade));
                    }
                }

                if (listMensagem.Count == 0)
                {
                    DbContext.FazCommit(transaction);
                }
                else
                {
                    DbContext.FazRollback(transaction);
                }
            }
            catch
            {
                DbContext.FazRollback(transaction);
            }
            return listMensagem;
        }

        /// <summary>
        /// Updates a single item inside one transaction. It commits when AtualizaItemEstoque
        /// returns an empty string and rolls back otherwise. If an exception is thrown, the
        /// transaction is rolled back and the message held at that point is returned, which is ""
        /// if the exception came from AtualizaItemEstoque itself.
        /// </summary>
        public string AtualizarItens(DevolverItensRequest request, IPecParametroModulo moduloPecParametro = null, IPecItemRevendaModulo pecItemRevendaModulo = null)
        {
            var listMensagem = "";
            var transaction = DbContext.IniciaTransacao();

            try
            {
                listMensagem = AtualizaItemEstoque(request.DadosItemUnico, moduloPecParametro, pecItemRevendaModulo, null);

                if (string.IsNullOrEmpty(listMensagem))
                {
                    DbContext.FazCommit(transaction);
                }
                else
                {
                    DbContext.FazRollback(transaction);
                }
            }
            catch
            {
                DbContext.FazRollback(transaction);
            }
            return listMensagem;
        }
    }
}
