/*
 * Removes a requested part from a workshop attendance, checks whether a part may be removed from a
 * service order, and changes the mechanic on a requested part. The selection-based ExcluirPeca and
 * AlterarMecanicoPeca use a transaction they are given, or open one themselves, and commit or roll
 * back only the one they opened. ExcluirPeca first finds the requested part and cancels its
 * pending approvals, then removes it through the service order or returns allocated stock, and
 * deletes the pending-part, promotion, request, budget, selection and transfer records. The
 * request-based ExcluirPeca deletes nothing: it runs ordered checks that throw BeltaroException,
 * asks for a yes/no confirmation, and on "S" returns a result that ValidaFluxoVendaPerdida may
 * mark for the lost-sale flow.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;

using MelveLin.DTO.Interfaces.Oficina;

using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.VeiculoCompartilhado;

using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Renci.SshNet;
using MelveLin.DTO.Results.Oficina.Atendimento;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using MelveLin.Tordavo;
using MelveLin.Application.BeltaroPromo;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.Geral;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        #region Excluir Peça
        /// <summary>
        /// Builds a one-element list keyed by company, dealership and contact from the selection
        /// parameters, with the item counter as the launch number; Contato.Value throws
        /// InvalidOperationException when the contact is null.
        /// </summary>
        public List<OfiSolicitacaoRequestModel> ObterServicoSolicitacao(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao)
        {
            return new List<OfiSolicitacaoRequestModel>()
            {
                new OfiSolicitacaoRequestModel()
                {
                    Empresa = selPecaPaiInsereNaSelecao.dadosOrigem.parametrosSelecao.Empresa,
                    Revenda = selPecaPaiInsereNaSelecao.dadosOrigem.parametrosSelecao.Revenda,
                    Contato = selPecaPaiInsereNaSelecao.dadosOrigem.parametrosSelecao.Contato.Value,
                    NroLancamento = selPecaPaiInsereNaSelecao.dadosDoItem.ContadorItem
                }
            };
        }

        /// <summary>
        /// Deletes one requested part and everything tied to it, in a fixed order inside one
        /// transaction. VerificaSelecao set to false keeps the selection item. When dbTransaction
        /// is passed in, the caller owns commit and rollback.
        /// </summary>
        public void ExcluirPeca(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, bool VerificaSelecao = true, System.Data.Common.DbTransaction dbTransaction = null, long? TopmotiveIdCesta = null)
        {
            bool transantionCreated = false;
            // Opens a transaction only when none was passed in, and records that so the commit and
            // rollback below touch only a transaction this method opened.
            if (dbTransaction == null)
            {
                dbTransaction = base.DbContext.BeginTrasaction();
                transantionCreated = true;
            }
            try
            {
                // Como o parâmetro de entrada é apenas o NroLancamento, seta como NroInterno
                this.ObterPecaSolicitacao(selPecaPaiInsereNaSelecao);

                // Builds the lookup keys from the selection; ObterOfiPecaSolicitadaValida uses
                // them to load the request row inside the same transaction.
                DadosPecaSolicitadaModel dadosPecaSolicitada = CriarDadosPecaSolicitada(selPecaPaiInsereNaSelecao);
                // Obtém a peça solicitada
                OfiPecaSolicitadaModel item = ObterOfiPecaSolicitadaValida(dadosPecaSolicitada, dbTransaction);

                // The selection order number is read before anything is deleted, because
                // ExcluiItemSelecionado needs it further down.
                Int32 nroSelecao = this.selPecaPaiSelectionModulo.ObtemOrdemSelecao(selPecaPaiInsereNaSelecao.dadosOrigem, dbTransaction);

                // The autoshop flag decides three things: whether a part in situation 4 still goes
                // through the service order, whether allocated stock is returned when there is no
                // O.S., and which pending-part delete runs.
                bool viaAutoShop = SelPecaPaiOrigemModulo.TestaOrigem(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem).AtendimentoAutoshop();

                // Pending approvals for this request and launch are cancelled before the records
                // they point to are deleted.
                this.CancelarAprovacoesPendentesPeca(item.Empresa, item.Revenda, item.Contato, selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Usuario, item.NroSolicitacao, item.NroLancamento, dbTransaction);

                // Verifica se a solicitacao possui numero de os
                int? NroOs = this.ordemServicoModulo.ObterNroOs(item.Empresa, item.Revenda, item.Contato, dbTransaction);

                // Se a solicitação possuir O.S.
                if (NroOs != null)
                {
                    // With an O.S., the part is removed through the service order unless its
                    // situation is 4. On the autoshop path, situation 4 still goes through when
                    // quantity is allocated: situation 4 with QtdAlocada 2 via autoshop is
                    // removed, while the same part from another origin is skipped here but its
                    // request row is still deleted below. Without an O.S., the autoshop path with
                    // an allocated quantity in situation 2 or 4 moves the negated quantity between
                    // "ORCADA" and "OFICINA": QtdAlocada 3 is sent as -3.
                    if (item.Situacao != 4 || (viaAutoShop && item.QtdAlocada > 0))
                    {
                        // Exclui a peça se houver OS
                        this.ordemServicoModulo.ExcluiPeca(item, selPecaPaiInsereNaSelecao, (int)NroOs, dbTransaction, viaAutoShop);
                    }
                }
                else if (viaAutoShop)
                {
                    // Caso não houve OS e peça já esteja alocada
                    if (item.QtdAlocada > 0 && (item.Situacao == 2 || item.Situacao == 4))
                    {
                        // Devolve a Peça caso ela tenha sido apartada.
                        this.movimentaItemModulo.MovimentaItem(item.Empresa, item.Revenda, (int)item.ItemEstoque, "ORCADA", "OFICINA", (double)-item.QtdAlocada, null, dbTransaction);
                    }
                }

                // The pending-part model carries both the launch and the request number, so either
                // delete below receives the same keys.
                OfiPecaPendenteModulo pecaPendenteModulo = new OfiPecaPendenteModulo(base.DbContext);
                OfiPecaPendenteModel pecaPendente = new OfiPecaPendenteModel()
                {
                    empresa = item.Empresa,
                    revenda = item.Revenda,
                    contato = item.Contato,
                    itemEstoque = (int)item.ItemEstoque,
                    nroLancamento = item.NroLancamento,
                    nroSolicitacao = item.NroSolicitacao
                };
                // The autoshop origin deletes the pending part by launch; other origins use the
                // general delete with the same model.
                if (viaAutoShop)
                {
                    pecaPendenteModulo.DeletaOfiPecaPendentePorLancamento(pecaPendente, dbTransaction);
                }
                else
                {
                    pecaPendenteModulo.DeletaOfiPecaPendente(pecaPendente, dbTransaction);
                }

                // The promotion record is removed only when the promotion is active for the
                // company. Only company, dealership, item, contact, request and launch are filled;
                // the other positions are passed as null.
                if(BeltaroPromoUtils.BeltaroPromoAtivo(dadosPecaSolicitada.Empresa))
                {
                    this.norvinoPromoPecaModulo.ExcluiRegistroNorvinoPromoPeca(
                        item.Empresa,
                        item.Revenda,
                        (int)item.ItemEstoque,
                        null,
                        item.Contato,
                        null,
                        null,
                        null,
                        item.NroSolicitacao,
                        item.NroLancamento,
                        null,
                        null,
                        null,
                        null,
                        null,
                        dbTransaction);
                }


                // Exclui o lançamento da peça desta solicitação.
                this.ofiPecaSolicitadaModulo.ExcluiOfiPecaSolicitada(item, dbTransaction);

                // Exclui a Orçamento de Peça.
                this.ofiPecaOrcamentoModulo.ExcluiOfiPecaOrcamento(item, dbTransaction);

                // nroSelecao comes from the lookup above, and the item counter identifies the line
                // within that selection.
                if (VerificaSelecao)
                {
                    // Excluir Item da Seleção.
                    this.selPecaPaiSelectionModulo.ExcluiItemSelecionado(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem, (int)nroSelecao, (int)selPecaPaiInsereNaSelecao.dadosDoItem.ContadorItem, dbTransaction);
                }

                // Removes the simplified transfer orders derived from this requested part, using
                // the user from the origin configuration.
                pecPedidoTransfSimplificadaModulo.ExcluirApartirOfiPecaSolicitada(item, selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Usuario, dbTransaction);

                PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo(base.DbContext);

                // Stamps the item's e-commerce date at this dealership with the local current
                // time, after the part has left the request.
                pecItemRevendaModulo.AtualizarDtaEcommerce(item.Empresa, item.Revenda, (int)item.ItemEstoque, DateTime.Now, dbTransaction);


                // Finaliza a transação caso ela tenha sido instanciada dentro desta classe.
                if (transantionCreated)
                {
                    base.DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                // Finaliza a transação caso ela tenha sido instanciada dentro desta classe.
                // e só caso retorne algum erro de fato.
                if (transantionCreated)
                {
                    base.DbContext.RollbackTransaction();
                }
                // Rethrows with the original stack. A transaction the caller supplied is not
                // rolled back here; that is left to the caller.
                throw;
            }
        }

        /// <summary>
        /// Validation entry point for deleting a part from an O.S. The checks run in order and each
        /// one throws BeltaroException to stop the flow.
        /// </summary>
        public ExcluirPecaResult ExcluirPeca(ExcluirPecaRequest request)
        {
            ExcluirPecaResult result = new ExcluirPecaResult();
            // Parameters are loaded up front but used only at the end, by ValidaFluxoVendaPerdida.
            var registroOfiParametro = new OfiParametroModulo().ObterRegistroOfiParametro(request.Empresa, request.Revenda);
            var ofiOsRepositorio = new OfiOrdemServicoModulo();
            var listOfiPecaOS = ofiOsRepositorio.RetornaOfiPecasOs(request.Empresa, request.Revenda, request.NroOs, request.Contato);
            // Find returns the first O.S. part with the requested launch number, or null, which
            // the next check turns into "Peça não encontrado!".
            var infoPecasOs = listOfiPecaOS.Find(x => x.NroLancamento == request.NroLancamento);

            if (infoPecasOs == null)
            {
                throw new BeltaroException("Peça não encontrado!");
            }

            var infoOs = ofiOsRepositorio.ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, request.NroOs);
            // Takes the first totalizer row; an empty ListaItems throws
            // ArgumentOutOfRangeException before any check runs.
            var infoOsComTotalizador = ofiOsRepositorio.ObterTotalizadorOrdemServico(new OfiOrdemServicoRequest
            {
                CodigoEmpresa = request.Empresa,
                CodigoRevenda = request.Revenda,
                CodigoUsuario = request.Usuario,
                NumeroOS = request.NroOs,

            }).ListaItems[0];

            // Rejects the request when LiberaManutencao returns false for the part's O.S. and
            // service type.
            if (!ofiOsRepositorio.LiberaManutencao(request.Empresa, request.Revenda, infoPecasOs.NroOs, infoPecasOs.TipoServicoOs.ToString()))
            {
                throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.");
            }

            // Throws only when the part carries a budget number and PermissaoFuncao returns true
            // for function 97.
            if (infoPecasOs.NroOrcamento != null && this.funcoesGerais.PermissaoFuncao(request.Usuario, 97))
            {
                throw new BeltaroException("Usuário não possui permissão para excluir item orçado. Função (97).");
            }

            // A launch situation of 70 blocks any exclusion on this O.S.
            if (infoOs.SituacaoLancamento == 70)
            {
                throw new BeltaroException("Ordem de Serviço fechada para lançamentos.");
            }

            // FechaOsVencida decides expiry from the part's service type and the totalizer row;
            // the message tells the user how to get the O.S. unblocked.
            if (this.FechaOsVencida(infoPecasOs.TipoServicoOs, infoOsComTotalizador))
            {
                throw new BeltaroException("A ordem de serviço está vencida.\r\n\r\nAutorize o desbloqueio da O.S em: [Oficina - Ordem de Serviço - Manutenção - Aba Solicitações] e efetue a liberação no campo [Autorizante].\r\n\r\nÉ necessário possuir a função [382 - Autorizar desbloqueio de O.S. Vencidas].");
            }


            // Situation 'T' and, in the next check, 'R' each block the exclusion with their own
            // instruction to the user.
            if (infoPecasOs.Situacao == 'T')
            {
                throw new BeltaroException("A peça está em terceiros. Faça a transferência da peça para alocado e após efetue a devolução da mesma.");
            }

            if (infoPecasOs.Situacao == 'R')
            {
                throw new BeltaroException("A peça está alocada. Efetue a devolução da peça.");
            }

            // The label "Peça" is passed for the Scania closing check of this request.
            this.ValidaEncerrarOsPorSolicitacaoScania(request.Empresa, request.Revenda, request.NroOs, infoPecasOs.NroSolicitacao, "Peça");

            // Returns the public item code of a pending part with STATUS_PROVIDENCIA 0 for this
            // contact and item.
            String selectIgnorarPeca = @"Select PIE.ITEM_ESTOQUE_PUB  
                      from PEC_ITEM_ESTOQUE  PIE,
                           OFI_PECA_PENDENTE OPP   
                     where PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE 
                       and PIE.EMPRESA      = OPP.EMPRESA      
                       and OPP.EMPRESA      = :Empresa
                       and OPP.REVENDA      = :Revenda
                       and OPP.CONTATO      = :Contato
                       and OPP.ITEM_ESTOQUE = :ItemEstoque
                       and OPP.STATUS_PROVIDENCIA in (0) ";

            // ExecuteScalar reads the first column of the first row; the contact is sent as long,
            // and no row yields an empty or null result.
            string RetornoProvidenciaCompraIgnorarPeca = DbContext.ExecuteScalar<string>(selectIgnorarPeca, new
            {
                Empresa = infoPecasOs.Empresa,
                Revenda = infoPecasOs.Revenda,
                Contato = (long)request.Contato,
                ItemEstoque = infoPecasOs.ItemEstoque
            });

            // Any code found means an open purchase action exists, and the code is put into the
            // message.
            if (!string.IsNullOrEmpty(RetornoProvidenciaCompraIgnorarPeca))
            {
                throw new BeltaroException(string.Format("Existe Providência de Compra para o item [{0}], não é possível excluir do atendimento.", RetornoProvidenciaCompraIgnorarPeca));
            }

            var contratoRevisaoPecaModulo = ofiContratoRevisaoPecaModulo;
            // A null Kit is treated as 0 when looking for a contract record.
            if (contratoRevisaoPecaModulo.ExisteRegistro(infoPecasOs.Empresa, infoPecasOs.Revenda, infoPecasOs.Contato, infoPecasOs.NroSolicitacao, infoPecasOs.ItemEstoque, infoPecasOs.Kit.GetValueOrDefault(0)))
            {
                throw new BeltaroException("A peça selecionada pertence a um contrato.");
            }

            // The first call has no answer yet, so it throws code 208 with a yes/no dialog; the
            // client must resend the request with PerguntaExcluirPeca filled.
            if (string.IsNullOrEmpty(request.PerguntaExcluirPeca))
            {
                var resultDialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Excluir este registro?");
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", resultDialog);
            }

            // Only "S" continues; any other non-empty answer ends in "Ação não realizada!".
            if (request.PerguntaExcluirPeca == "S")
            {
                // Same lookup as above, but for STATUS_PROVIDENCIA 3; a match needs approval under
                // function 364 instead of blocking outright.
                selectIgnorarPeca = @"Select PIE.ITEM_ESTOQUE_PUB  
                      from PEC_ITEM_ESTOQUE  PIE,
                           OFI_PECA_PENDENTE OPP   
                     where PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE 
                       and PIE.EMPRESA      = OPP.EMPRESA      
                       and OPP.EMPRESA      = :Empresa
                       and OPP.REVENDA      = :Revenda
                       and OPP.CONTATO      = :Contato
                       and OPP.ITEM_ESTOQUE = :ItemEstoque
                       and OPP.STATUS_PROVIDENCIA in (3) ";

                RetornoProvidenciaCompraIgnorarPeca = DbContext.ExecuteScalar<string>(selectIgnorarPeca, new
                {
                    Empresa = infoPecasOs.Empresa,
                    Revenda = infoPecasOs.Revenda,
                    Contato = (long)request.Contato,
                    ItemEstoque = infoPecasOs.ItemEstoque
                });
                if (!string.IsNullOrEmpty(RetornoProvidenciaCompraIgnorarPeca))
                {
                    string sMensagem = string.Empty;
                    bool bSolicitouAprovacao = false;
                    // SolicitacaoAprovada fills bSolicitouAprovacao and sMensagem by reference.
                    // When it is not approved and an approval was already requested, that message
                    // is thrown.
                    if (!new FuncoesGeraisOficinaModulo().SolicitacaoAprovada(request.Empresa, request.Revenda, request.Contato, 364, request.Usuario, ref bSolicitouAprovacao, 0, 0, 0, 0, false, ref sMensagem))
                    {
                        if (bSolicitouAprovacao)
                        {
                            throw new BeltaroException(sMensagem);
                        }
                        else
                        {
                            // Builds the approval description with the client name, contact, O.S.
                            // and the public item code found above.
                            sMensagem = $"Exclusão de item em O.S. com Pedido de Item, onde a situação esta Aguardando Recebimento de Compra. {Environment.NewLine}Cliente: {infoOsComTotalizador.NomeCliente}{Environment.NewLine}Contato: {request.Contato}{Environment.NewLine}O.S.: {request.NroOs}{Environment.NewLine}Item : {RetornoProvidenciaCompraIgnorarPeca}";

                            // Checks function 364 and the approval situation for this contact with
                            // the built text as complement. The shown code does not throw
                            // afterwards, so the flow goes on.
                            GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(request.Empresa, request.Revenda, request.Contato, request.Usuario, 364, descrObs_: null, obsZerar_: true, cliente_: 0, situacao_: -1, 'O', valorPeca_: 0, valorTotalOS_: 0, totalSolicitado_: 0, totalItem_: 0, complemento_: sMensagem);
                        }
                    }
                }

                
                // Fills the lost-sale fields on result when the parameter requires it; the result
                // is returned with or without them.
                ValidaFluxoVendaPerdida(request, registroOfiParametro, result, infoPecasOs);

                return result;
            }
            else
            {
                throw new BeltaroException("Ação não realizada!");
            }
        }

        /// <summary>
        /// Marks the result for the lost-sale flow only when the workshop parameter asks for it,
        /// and fills in the lost quantity and which fields the screen shows.
        /// </summary>
        private void ValidaFluxoVendaPerdida(ExcluirPecaRequest request, OfiParametroCompletoModel ofiParametro, ExcluirPecaResult result, OfiPecaOS infoPecasOs)
        {
            // The parameter is cast to int? and compared with the character code of 'S', so only
            // that value enables the flow.
            var RegistrarVpRemoverItemOs = (int?)ofiParametro.RegistrarVpRemoverItemOs;
            if (RegistrarVpRemoverItemOs == 'S')
            {
                result.RealizaFluxoVendaPerdida = true;
                result.InfoVendaPerdida = new VendaPerdidaModel();
                result.InfoVendaPerdida.QtdePerdida = infoPecasOs.Quantidade;

                var dadosMarca = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda);
                // Passes the first character of TipoMarca, or null when it is empty, to decide
                // whether leads are used.
                var utilizaLeadNok = new Utils.Geral.GerProjetosModulo().UtilizaLeadsNok(request.Empresa, request.Revenda, request.Usuario, dadosMarca.Marca, string.IsNullOrEmpty(dadosMarca.TipoMarca) ? null : dadosMarca.TipoMarca[0]);
                // With leads, both the quantity and the send-to-prospecting option are shown;
                // otherwise only the quantity.
                if (utilizaLeadNok)
                {
                    result.InfoVendaPerdida.QtdePerdidaVisible = true;
                    result.InfoVendaPerdida.EnviarProspeccaoVisible = true;
                }
                else
                {
                    result.InfoVendaPerdida.QtdePerdidaVisible = true;
                }
            }
        }
        #endregion

        // Usado na tela de Atendimento de Oficina, únicamente para atualizar o Mecanico
        public void AlterarMecanicoPeca(ManutencaoAtendimentoPecasItem peca, DbTransaction dbTransaction = null)
        {
            bool transantionCreated = false;
            if (dbTransaction == null)
            {
                dbTransaction = base.DbContext.BeginTrasaction();
                transantionCreated = true;
            }
            try
            {
                ordemServicoModulo.ObterNroOs(peca.Empresa, peca.Revenda, peca.Contato, dbTransaction);

                DadosPecaSolicitadaModel dadosPecaSolicitada = new DadosPecaSolicitadaModel()
                {
                    Empresa = peca.Empresa,
                    Revenda = peca.Revenda,
                    Contato = peca.Contato,
                    Solicitacao = peca.NroSolicitacao,
                    NroLancamento = peca.NroLancamento
                };

                // Loads the request row by solicitation and launch inside the same transaction, so
                // the update below works on the current record.
                OfiPecaSolicitadaModel item = ObterOfiPecaSolicitadaValida(dadosPecaSolicitada, dbTransaction);

                // Only Mecanico is changed on the loaded model; every other field is written back
                // as read.
                item.Mecanico = peca.Mecanico;

                this.ofiPecaSolicitadaModulo.AlteraOfiMecanicoPecaSolicitada(item, dbTransaction);

                // Finaliza a transação caso ela tenha sido instanciada dentro desta classe.
                if (transantionCreated)
                {
                    base.DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                // Finaliza a transação caso ela tenha sido instanciada dentro desta classe.
                // e só caso retorne algum erro de fato.
                if (transantionCreated)
                {
                    base.DbContext.RollbackTransaction();
                }

                // Rethrows with the original stack; a transaction passed in by the caller is left
                // for the caller to roll back.
                throw;
            }
        }
    }
}
