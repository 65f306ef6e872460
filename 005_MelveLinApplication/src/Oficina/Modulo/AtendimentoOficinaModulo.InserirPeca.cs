/*
 * Adds parts and services to a workshop attendance and removes them, as one piece of the
 * AtendimentoOficinaModulo partial class. InserirPeca is the core path: it gets a transaction and
 * flag through ValidaContatoOpenTransaction, lets InserirPecaAutoshop reshape an autoshop request,
 * writes the requested-part row under the solicitation's BrirazoPeca counter, and runs the
 * follow-up steps. It commits through CommitAtualizaDadosSelecionados, or calls
 * RoolbackOrExcluiItem and rethrows on failure. On the autoshop path, TrasnferenciaSimplificada,
 * ProvidenciaCompra and MovimentaPecaAutoshop run in that order. They all share the ref situacao,
 * which later decides the stock moves and pending-part records. IncluiPecasServicosOS runs a batch
 * through the same insert methods and gathers errors per item.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Oficina.OrdemServico;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// Removes, one at a time through ExcluirServico, each service row returned for the
        /// contact, optionally filtered by kit and TopmotiveIdCesta. The user, company and
        /// dealership come from the request, while the OS, entry, solicitation and contact numbers
        /// come from each returned row. An empty list does nothing.
        /// </summary>
        public void ExcluirServicos(CancelarOrdemServicoRequest request, DbTransaction Transaction, int? kit = null, long? TopmotiveIdCesta = null)
        {
            var lstServicos = ofiAtendimentoModulo.ObterManutencaoAtendimentoServicos(request.Empresa, request.Revenda, request.Contato, kit, true, Transaction, TopmotiveIdCesta);
            foreach (var Servico in lstServicos)
            {
                var manutencaoAtendimentoServico = new ManutencaoAtendimentoServicosItem
                {
                    Usuario = request.Usuario,
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOs = Servico.NroOs,
                    NroLancamento = Servico.NroLancamento,
                    NroSolicitacao = Servico.NroSolicitacao,
                    Contato = Servico.Contato
                };
                ExcluirServico(manutencaoAtendimentoServico, Transaction, TopmotiveIdCesta);
            }
        }

        /// <summary>
        /// Removes each part row of the contact through ExcluirPeca, rebuilding the selection
        /// models that ExcluirPeca expects from the stored row. The OS number is read once, before
        /// the loop, and shared by every row.
        /// </summary>
        public void ExcluirPecas(CancelarOrdemServicoRequest request, DbTransaction Transaction, int? Kit = null, long? TopmotiveIdCesta = null, int CodigoOrigem = 0)
        {
            var lstPecas = ofiAtendimentoModulo.ObterManutencaoAtendimentoPecas(request.Empresa, request.Revenda, request.Contato, Kit, Transaction, TopmotiveIdCesta);
            var nroOs = ordemServicoModulo.ObterNroOs(request.Empresa, request.Revenda, request.Contato, Transaction);
            foreach (var Peca in lstPecas)
            {
                var PecaSelecaoModel = new SelPecaPaiDadosOrigemParaSelecao
                {
                    ItemEstoque = Peca.ItemEstoque,
                    Quantidade = Peca.Quantidade,
                    ValorUnitario = Peca.ValUnitario,
                    Desconto = Peca.ValDesconto,
                    DescontoBeltaroPromo = 0,
                    ContadorItem = Peca.NroLancamento,
                    NroSolicitacao = Peca.NroSolicitacao
                };

                // The origin code is the caller's value when it is above zero. Otherwise it is 28
                // if the contact has an OS number above zero, and 27 if not. For example,
                // CodigoOrigem 0 with nroOs null gives 27, and CodigoOrigem 0 with nroOs 1234
                // gives 28.
                var indentificadorDocumentoOrigem = new IdentificadorBaseAtendimentoModel
                {
                    Empresa = Peca.Empresa,
                    Revenda = Peca.Revenda,
                    Usuario = request.Usuario,
                    CodigoOrigem = CodigoOrigem > 0 ? CodigoOrigem : ((nroOs ?? 0) > 0 ? 28 : 27)
                };

                var paramentrosSelecao = new ParametrosSelecaoPecasModel
                {
                    Empresa = Peca.Empresa,
                    Revenda = Peca.Revenda,
                    Contato = Peca.Contato,
                    Solicitacao = Peca.NroSolicitacao,
                    CodigoKit = Peca.Kit,
                    OrdemServico = nroOs
                };

                var configuracaoOrigem = new SelPecaPaiConfiguraOrigemModel
                {
                    configuracaoOrigem = indentificadorDocumentoOrigem,
                    parametrosSelecao = paramentrosSelecao
                };

                var dadosExcluirItemSelecaoModel = new SelPecaPaiInsereNaSelecaoModel
                {
                    dadosDoItem = PecaSelecaoModel,
                    dadosOrigem = configuracaoOrigem,
                    contato = Peca.Contato
                };

                ExcluirPeca(dadosExcluirItemSelecaoModel, false, Transaction, TopmotiveIdCesta);
            }
        }

        private void CancelarAprovacoesPendentesPeca(int empresa, int revenda, long contato, int usuario, int nroSolicitacao, int nroLancamentoSol,
            DbTransaction dbTransaction = null)
        {
            // A null approval number becomes 0, so an item with no approval request leaves the
            // method without doing anything.
            var aprovacao = ofiPecaSolicitadaModulo.ObterAprovacaoOfiPecaSolicitada(empresa, revenda, contato, nroSolicitacao, nroLancamentoSol, dbTransaction) ?? 0;
            if (aprovacao > 0)
            {
                // Rejects the pending approval with flag 'N' and puts the acting user's id in the
                // rejection text.
                gerAprovacaoModulo.AtualizaAprovacoesPecaPendentes(empresa, revenda, aprovacao, $"Solicitação de aprovação rejeitada automaticamente, devido a exclusão do item pelo usuário [{usuario}].", 'N');
            }
        }

        private void IncluirServicoOrdemServico(ManutencaoAtendimentoServicosItem servico, IDbTransaction transaction = null)
        {
            // Uses the service's own OS number when it is above zero, and otherwise looks up the
            // contact's OS number.
            var nroOsVenda = (servico.NroOs ?? 0) <= 0
                ? ordemServicoModulo.ObterNroOs(servico.Empresa, servico.Revenda, servico.Contato, transaction)
                : servico.NroOs;

            // Without an OS the service is not added to any OS, and the caller gets no signal of
            // this.
            if (!nroOsVenda.HasValue || nroOsVenda == 0)
                return;

            // Services added this way are always marked as not periodic, and the service quantity
            // is sent as the hours.
            var request = new OrdemServicoIncluirServicoRequest
            {
                Empresa = servico.Empresa,
                Revenda = servico.Revenda,
                Contato = servico.Contato,
                NroOs = nroOsVenda.Value,
                Usuario = servico.Usuario,
                MaoDeObra = servico.MaoDeObra,
                Periodico = false,
                QtdHoras = servico.Quantidade,
                ServicoSolicitadoSituacao = servico.ServicoSolicitadoSituacao,
                NroLancamento = servico.NroLancamento,
                NroSolicitacao = servico.NroSolicitacao
            };

            ordemServicoModulo.IncluirServico(request, transaction);
        }

        private string RetornarTransacaoPadraoAtendimento(int empresa, int revenda)
        {
            var tipoTransacao = ofiParametroModulo.ObterTipoTransacaoParametros(empresa, revenda);

            // Returns null when no transaction-type parameters are found for the company and
            // dealership.
            return tipoTransacao?.TipoTransacaoExterna;
        }

        /// <summary>
        /// Inserts every service first and then every part, each inside its own try block. One
        /// failing item is recorded in Erros while the rest still run, so the caller gets a partial
        /// result instead of an exception.
        /// </summary>
        public ResultPecaServicoInsereNaSelecaoModel IncluiPecasServicosOS(SelPecaServicoInsereNaSelecaoModel listaIncluiItensOS, bool VerificaSelecao = true, bool isAutoshop = true, DbTransaction dbTransaction = null, IPecParametroModulo pecParametro = null)
        {
            var resultPecaServico = new ResultPecaServicoInsereNaSelecaoModel();

            try
            {
                if (listaIncluiItensOS.ServicosItens.Count > 0)
                {
                    #region Serviços

                    foreach (var item in listaIncluiItensOS.ServicosItens)
                    {
                        try
                        {
                            // Services in a batch are always inserted with isPromoBeltaro set to
                            // true.
                            resultPecaServico.ServicosItens.Add(InserirServico(item, dbTransaction, isAutoshop, isPromoBeltaro: true));
                        }
                        catch (Exception exServ)
                        {
                            // Error code 1 marks a service failure, with the service code as the
                            // item key.
                            resultPecaServico.Erros.Add(MontaRespostaErro(1, item.Servico.ToString(), exServ.Message));
                        }
                    }

                    #endregion
                }

                // A part whose whole quantity is covered by a simplified transfer comes back from
                // InserirPeca as null, and that null is still added to PecasItens.
                if (listaIncluiItensOS.PecasItens.Count > 0)
                {
                    #region Peças
                    foreach (var item in listaIncluiItensOS.PecasItens)
                    {
                        try
                        {
                            resultPecaServico.PecasItens.Add(
                                InserirPeca(item, VerificaSelecao, dbTransaction, pecParametro)
                                );
                        }
                        catch (Exception exPeca)
                        {
                            // Error code 2 marks a part failure, with the stock item as the key.
                            resultPecaServico.Erros.Add(MontaRespostaErro(2, item.dadosDoItem.ItemEstoque.ToString(), exPeca.Message));
                        }
                    }

                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Code 99 catches failures outside the per-item blocks, for example a null
                // ServicosItens or PecasItens list. Any items not yet reached are then skipped.
                resultPecaServico.Erros.Add(MontaRespostaErro(99, "Sem Codigo", ex.Message));
            }

            return resultPecaServico;
        }
        public RespostaErrosItensModel MontaRespostaErro(int codigo, string item, string msg)
        {
            return new RespostaErrosItensModel()
            {
                Erro = codigo,
                ItemCodigo = item,
                Mensagem = msg
            };
        }

        public OfiPecaSolicitadaModel InserirPeca(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, bool VerificaSelecao = true, DbTransaction dbTransaction = null, IPecParametroModulo pecParametro = null, InseriPecaParametrosAdicionais parametrosAdicionais = null)
        {
            // Both transfEx and dbTransaction are passed by ref so ValidaContatoOpenTransaction
            // can set them. The same flag then goes to the commit and rollback helpers, so both
            // ends handle the transaction the same way.
            var transfEx = false;
            parametrosAdicionais ??= new InseriPecaParametrosAdicionais();
            ValidaContatoOpenTransaction(selPecaPaiInsereNaSelecao, ref dbTransaction, ref transfEx);
            try
            {
                // The default situation is 2. The autoshop path may replace it with 4 or with the
                // value from VerificaSituacao, and it is then stored on the row and drives the
                // stock and pending steps.
                var situacao = 2;
                //Verifica se o pedido da oficina vem da oficina autoshop
                var atendimentoAutoshop = SelPecaPaiOrigemModulo.TestaOrigem(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem).AtendimentoAutoshop();

                #region AUTOSHOP

                //Inclui a peça e retorna se foi movimentado
                if (InserirPecaAutoshop(ref selPecaPaiInsereNaSelecao, ref situacao, ref parametrosAdicionais, atendimentoAutoshop, dbTransaction))
                {
                    // A true result means the simplified transfer took the whole quantity. Nothing
                    // is inserted here, the work is committed, and null is returned.
                    CommitAtualizaDadosSelecionados(selPecaPaiInsereNaSelecao, transfEx);
                    return null;
                }

                #endregion

                var dadosPecaSolicitada = CriarDadosPecaSolicitada(selPecaPaiInsereNaSelecao);

                // The solicitation record holds BrirazoPeca, which supplies the entry number of
                // the new part row.
                var ofiSolicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(dadosPecaSolicitada.Empresa, dadosPecaSolicitada.Revenda, dadosPecaSolicitada.Contato, dadosPecaSolicitada.Solicitacao, dbTransaction);

                var informacoesItemEstoque = pecItemEstoqueModulo.ObtemDadosIdentificacaoDoItem(dadosPecaSolicitada.Empresa, selPecaPaiInsereNaSelecao.dadosDoItem.ItemEstoque, dbTransaction);

                // Validated before the NroLancamento is taken from BrirazoPeca, so a rejected item
                // does not use up a sequence number.
                ValidaSolicitacaoItemEstoque(ofiSolicitacao, informacoesItemEstoque);

                // The stock item's public code is left-padded with zeros to 14 characters, so
                // "12345" becomes "00000000012345". The item description is filled from
                // ItemCoringa only for autoshop requests.
                var ofiPecaSolicitada = new OfiPecaSolicitadaModel
                {
                    Empresa = dadosPecaSolicitada.Empresa,
                    Revenda = dadosPecaSolicitada.Revenda,
                    Contato = dadosPecaSolicitada.Contato,
                    NroSolicitacao = dadosPecaSolicitada.Solicitacao,
                    NroLancamento = ofiSolicitacao.BrirazoPeca,
                    RevendaEstoque = dadosPecaSolicitada.Revenda,
                    Situacao = situacao,
                    ValAjustado = 0,
                    TipoDesconto = "N",
                    ItemEstoque = selPecaPaiInsereNaSelecao.dadosDoItem.ItemEstoque,
                    DtaSolicitacao = DateTime.Now.Date,
                    ItemEstoquePubPaf = informacoesItemEstoque.ItemEstoquePublico.PadLeft(14, '0'),
                    ItemRecon = 'N',
                    Kit = selPecaPaiInsereNaSelecao.dadosOrigem.parametrosSelecao.CodigoKit,
                    Descricao = atendimentoAutoshop ? selPecaPaiInsereNaSelecao.dadosDoItem.ItemCoringa : null,
                    IndTot = selPecaPaiInsereNaSelecao.dadosDoItem.GetIndTotAsInt(),
                    ColdItemPedidoCompra = selPecaPaiInsereNaSelecao.dadosDoItem.CodigoItemPedidoCompra,
                    OrdemCompraCliente = selPecaPaiInsereNaSelecao.dadosDoItem.OrdemCompraCliente
                };

                // The price policy is changed before DefineValoresPecaSolicitada, so the row's
                // values are worked out under the updated policy.
                AlteraPoliticaPrecoAtendimento(selPecaPaiInsereNaSelecao, ofiSolicitacao, dbTransaction, pecParametro);

                DefineValoresPecaSolicitada(ofiPecaSolicitada, selPecaPaiInsereNaSelecao, situacao, dbTransaction);

                if (atendimentoAutoshop)
                {
                    // On the autoshop path ContadorItem must have a value. A null there throws,
                    // and the catch block then rolls back.
                    ofiPecaSolicitada.Aprovacao = selPecaPaiSelectionModulo.ObterAprovacaoPendente(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem, selPecaPaiSelectionModulo.ObtemOrdemSelecao(selPecaPaiInsereNaSelecao.dadosOrigem, dbTransaction), selPecaPaiInsereNaSelecao.dadosDoItem.ContadorItem.Value, dbTransaction);
                }

                // A kit expands through AutoShopInserirKit, so the single-row insert, the
                // BrirazoPeca increment and the ORCADA stock move below do not run for it.
                if (selPecaPaiInsereNaSelecao.IncluiKit == true && ofiPecaSolicitada.Kit != null)
                {
                    // A null TipoServicoOs is sent as an empty string, and the kit origin code is
                    // always 28.
                    var ioparam = new ManutencaoAtendimentoKit()
                    {
                        Empresa = ofiPecaSolicitada.Empresa,
                        Revenda = ofiPecaSolicitada.Revenda,
                        Contato = ofiPecaSolicitada.Contato,
                        Kit = ofiPecaSolicitada.Kit.Value,
                        Usuario = ofiPecaSolicitada.Usuario,
                        TipoServicoOS = ofiSolicitacao.TipoServicoOs == null ? "" : ofiSolicitacao.TipoServicoOs.ToString(),
                        NroSolicitacao = dadosPecaSolicitada.Solicitacao,
                        CodigoOrigem = 28,
                    };
                    AutoShopInserirKit(ioparam, dbTransaction, new FuncoesGeraisOficinaApplicationModulo());
                }
                else
                {
                    // The row is inserted with the current BrirazoPeca value, and only then is the
                    // counter raised and saved. With BrirazoPeca at 5, this part becomes entry 5
                    // and the stored counter becomes 6, ready for the next item.
                    ofiPecaSolicitadaModulo.InserirOfiPecaSolicitada(ofiPecaSolicitada, dbTransaction);

                    ofiSolicitacao.BrirazoPeca++;
                    ofiSolicitacaoModulo.AlteraRegistroOfiSolicitacao(ofiSolicitacao, dbTransaction);

                    // The OS number is read after the insert and shared by the validation,
                    // budget-mirroring and pending-part steps below.
                    var nroOs = ordemServicoModulo.ObterNroOs(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, dbTransaction);

                    ValidacaoParaIncluirPecaOS(selPecaPaiInsereNaSelecao, dbTransaction, parametrosAdicionais, ofiPecaSolicitada, nroOs, selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.CodigoOrigem);

                    EspelhaOrcamentoAlteraOpcaoBeltaroPromo(selPecaPaiInsereNaSelecao, dbTransaction, dadosPecaSolicitada, ofiSolicitacao, ofiPecaSolicitada, nroOs);

                    AtualizaEcommerce(selPecaPaiInsereNaSelecao, dbTransaction, situacao, dadosPecaSolicitada);

                    // A simplified-transfer record is written only when the extra parameters carry
                    // one.
                    if (parametrosAdicionais.TransferenciaSimplificada != null)
                    {
                        pecPedidoTransfSimplificadaModulo.CriaRegistroPecPedidoTransfSimplificada(ofiPecaSolicitada, parametrosAdicionais.TransferenciaSimplificada, selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Usuario, dbTransaction);
                    }

                    // A null QuantidadeProvidencia counts as 0. A pending part is then recorded
                    // only if the row is in situation 4 and ItemProvidenciaCompra is set.
                    GravaPecaPendente(ofiPecaSolicitada, selPecaPaiInsereNaSelecao.QuantidadeProvidencia ?? 0, nroOs, situacao, parametrosAdicionais, dbTransaction);

                    // Records a stock movement of the item's quantity with "ORCADA" and "OFICINA".
                    // This runs after the autoshop movements, which used the quantity as it stood
                    // after the transfer and purchase-provision steps.
                    movimentaItemModulo.MovimentaItem(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Empresa, selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Revenda, selPecaPaiInsereNaSelecao.dadosDoItem.ItemEstoque, "ORCADA", "OFICINA", selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade, dataProcessamento: null, transacaoEmUso: dbTransaction);
                }

                CommitAtualizaDadosSelecionados(selPecaPaiInsereNaSelecao, transfEx);
                return ofiPecaSolicitada;
            }
            catch (Exception)
            {
                // The bare throw rethrows the original exception with its stack after the rollback
                // or item removal, so IncluiPecasServicosOS can still record the message.
                RoolbackOrExcluiItem(selPecaPaiInsereNaSelecao, VerificaSelecao, transfEx);
                throw;
            }
        }

        private void GravaPecaPendente(OfiPecaSolicitadaModel ofiPecaSolicitada, double quantidadeProvidencia, int? nroOs, int situacao, InseriPecaParametrosAdicionais parametrosAdicionais, DbTransaction dbTransaction)
        {
            // Only situation 4 can create a pending part. A zero quantity still creates one when
            // ItemProvidenciaCompra is set, and a missing OS is sent as 0.
            if (situacao == 4)
            {
                if (quantidadeProvidencia > 0 || parametrosAdicionais.ItemProvidenciaCompra)
                {
                    var funcoesGerais = new FuncoesGeraisOficinaModulo(DbContext);
                    funcoesGerais.GravaPecaPendente(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, ofiPecaSolicitada.NroSolicitacao, ofiPecaSolicitada.NroLancamento,
                                                    nroOs ?? 0, quantidadeProvidencia, "Providência de compra oficina Autoshop", null, ofiPecaSolicitada.Usuario, dbTransaction, false);
                }
            }
        }

        private bool InserirPecaAutoshop(ref SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, ref int situacao, ref InseriPecaParametrosAdicionais parametrosAdicionais, bool atendimentoAutoshop, DbTransaction dbTransaction)
        {
            // For a request that is not from the autoshop this returns false at once and leaves
            // situacao at its default.
            if (atendimentoAutoshop)
            {
                #region PROVIDENCIA COMPRA E TRANSFERENCIA SIMPLIFICADA AUTOSHOP

                // A purchase-provision item is set to situation 4 and returns right away, skipping
                // the transfer and stock steps.
                if (parametrosAdicionais.ItemProvidenciaCompra)
                {
                    situacao = 4;
                    return false;
                }
                var atendimentoSolicitacao = ofiAtendimentoModulo.ObterManutencaoAtendimento(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Empresa, selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Revenda, selPecaPaiInsereNaSelecao.contato.Value, dbTransaction);

                situacao = VerificaSituacao(atendimentoSolicitacao);

                #endregion PROVIDENCIA COMPRA E TRANSFERENCIA SIMPLIFICADA AUTOSHOP
                #region TRANSFERENCIA SIMPLIFICACA DO AUTOSHOP
                // Must run before the quantity check below, because the transfer lowers
                // dadosDoItem.Quantidade by the amount sent to other dealerships.
                selPecaPaiInsereNaSelecao = TrasnferenciaSimplificada(selPecaPaiInsereNaSelecao, dbTransaction);

                // Returning true tells InserirPeca to commit without inserting a row. A zero or
                // negative quantity left after the transfer means nothing remains to insert here.
                if (selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade <= 0)
                    return true;


                #endregion

                #region PROVIDENCIA COMPRA PARA AUTOSHOP
                // When the extra parameters carry a transfer, situacao is set to 4 before
                // ProvidenciaCompra, which gets situacao by ref and may change it again.
                if (parametrosAdicionais.TransferenciaSimplificada != null)
                {
                    situacao = 4;
                }

                selPecaPaiInsereNaSelecao = ProvidenciaCompra(selPecaPaiInsereNaSelecao, ref situacao, dbTransaction);

                #endregion

                #region MOVIMENTA PAÇAS DO AUTOSHOP

                // Returning false afterwards lets InserirPeca insert the request with its possibly
                // reduced quantity and the final situacao.
                selPecaPaiInsereNaSelecao = MovimentaPecaAutoshop(selPecaPaiInsereNaSelecao, ref situacao, ref parametrosAdicionais, dbTransaction);

                #endregion
            }

            return false;
        }

        private SelPecaPaiInsereNaSelecaoModel MovimentaPecaAutoshop(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, ref int situacao, ref InseriPecaParametrosAdicionais parametrosAdicionais, DbTransaction dbTransaction)
        {
            // Stock is moved only for situations above 1 other than 4. Situation 4 is handled as a
            // pending or purchase item instead.
            if (situacao > 1 && situacao != 4)
            {
                // This movement with "DISPONIVEL" returns the available quantity, which
                // EstoqueZeroIncluirItem uses to decide whether the item can be included.
                var quantidadeDisponivel = movimentaItemModulo.MovimentaItem(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Empresa, selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Revenda,
                                                                             selPecaPaiInsereNaSelecao.dadosDoItem.ItemEstoque, "DISPONIVEL", "OFICINA", selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade,
                                                                             dataProcessamento: null, transacaoEmUso: dbTransaction);

                // The autoshop zero-stock setting replaces whatever EstoqueZero value the caller
                // passed.
                parametrosAdicionais.EstoqueZero = new OfiParametroModulo(DbContext)
                    .ObterAutoshopEstoqueZero(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Empresa, selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Revenda, dbTransaction);

                var incluiu = false;

                selPecaPaiInsereNaSelecao = EstoqueZeroIncluirItem(selPecaPaiInsereNaSelecao, parametrosAdicionais, quantidadeDisponivel, ref incluiu, dbTransaction);
                if (selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade > 0 & incluiu)
                {
                    // The second movement uses "ORCADA" for situation 2 and "ALOCADA" for any
                    // other situation. EstoqueZero is then cleared so the check below keeps the
                    // situation.
                    movimentaItemModulo.MovimentaItem(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Empresa, selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Revenda,
                                                      selPecaPaiInsereNaSelecao.dadosDoItem.ItemEstoque, situacao == 2 ? "ORCADA" : "ALOCADA", "OFICINA", selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade,
                                                      dataProcessamento: null, transacaoEmUso: dbTransaction);

                    parametrosAdicionais.EstoqueZero = false;
                }
            }
            // This check also runs when the block above was skipped, so a caller-supplied
            // EstoqueZero still sets situation 4. For example, situation 3 with zero stock and no
            // inclusion ends as 4.
            if (parametrosAdicionais.EstoqueZero)
            {
                situacao = 4;
            }
            return selPecaPaiInsereNaSelecao;
        }

        private SelPecaPaiInsereNaSelecaoModel TrasnferenciaSimplificada(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, DbTransaction dbTransaction)
        {
            if (selPecaPaiInsereNaSelecao.TransferenciaSimplificada.IsAny())
            {
                // Only transfers from another dealership of the same company are kept. A row with
                // the request's own dealership or another company is dropped.
                var revendasTransferenciaSimplificada = selPecaPaiInsereNaSelecao.TransferenciaSimplificada.Where(x => x.EmpresaTransf == selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Empresa
                                                                                                                  && x.RevendaTransf != selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Revenda).ToList();
                var qtdTransferenciaSimplificada = 0d;
                // The request's transfer list is replaced with a new empty list before
                // TrasnferenciaSimplificadaIncluirItem gets the filtered rows.
                selPecaPaiInsereNaSelecao.TransferenciaSimplificada = new List<RevendaTransfSimplificadaModel>();

                selPecaPaiInsereNaSelecao = TrasnferenciaSimplificadaIncluirItem(selPecaPaiInsereNaSelecao, revendasTransferenciaSimplificada, ref qtdTransferenciaSimplificada, dbTransaction);
                if (qtdTransferenciaSimplificada > 0)
                {
                    // The transferred amount comes off the requested quantity. For example, 10
                    // requested with 4 transferred leaves 6, and 10 transferred leaves 0, which
                    // skips the discount step and makes the caller return true.
                    selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade -= qtdTransferenciaSimplificada;
                    if (selPecaPaiInsereNaSelecao.dadosDoItem.Quantidade > 0)
                    {
                        // The discount is worked out again for the remaining quantity. A positive
                        // percentage is reapplied through AlteraPrecoPorDesconto, and otherwise
                        // the discount details are recalculated.
                        if (selPecaPaiInsereNaSelecao.detalhesDesconto.descontoPercentual > 0)
                        {
                            selPecaPaiInsereNaSelecao = selPecaPaiSelectionModulo
                                .AlteraPrecoPorDesconto(selPecaPaiInsereNaSelecao, null, selPecaPaiInsereNaSelecao.detalhesDesconto.descontoPercentual,
                                    true, dbTransaction: dbTransaction);
                        }
                        else
                        {
                            selPecaPaiInsereNaSelecao.detalhesDesconto = selPecaPaiSelectionModulo.CalculaDetalhesDesconto(selPecaPaiInsereNaSelecao, dbTransaction);
                        }
                    }
                }
            }

            return selPecaPaiInsereNaSelecao;
        }
    }
}
