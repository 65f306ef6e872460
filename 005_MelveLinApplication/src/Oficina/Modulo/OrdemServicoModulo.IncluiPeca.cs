/*
 * Adds a requested workshop part to a service order (OS). It loads and validates the OS, the
 * atendimento and the solicitacao. While the request is still below REQUISITADA, it moves stock:
 * it allocates the full quantity, reserves it as ORCADA, splits it into an available part and a
 * pending remainder, or rejects it. It then inserts or updates the OS part line, may create a
 * romaneio and mark the request as requisitioned, and logs the launch. Every read and write shares
 * the dbTransaction passed in. The executaOs flag travels by ref so the stock step can stop the OS
 * line from being written.
 */
using System;
using System.Data;
using System.Data.Common;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.DTO.Results.Pecas;
using MelveLin.Geral.Modulos;
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.Application.Televendas.Modulos;
using MelveLin.Application.Veiculo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.CRM.Modulo;
using MelveLin.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.VeiculoCompartilhado;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using MelveLin.ExceptionManager;
using System.Collections.Generic;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OrdemServicoModulo : BaseModulo, IOrdemServicoModulo
    {

        /// <summary>
        /// Return the model the caller should keep using, because the estoque zero path replaces it
        /// with a copy reloaded from the database. origemOs is only forwarded down to the carrinho
        /// inclusion in IncluirItemEstoqueZeroPendente.
        /// </summary>
        public OfiPecaSolicitadaModel IncluiPeca(OfiPecaSolicitadaModel ofiPecaSolicitada, SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, int nroOs, DbTransaction dbTransaction = null, bool origemOs = false)
        {
            // This user from the origin configuration is used for the vendedor lookup, as the
            // romaneio solicitante and in the launch log.
            var usuario = selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Usuario;

            // The OS, atendimento and solicitacao are all looked up with the same empresa, revenda
            // and contato keys, inside the caller's transaction.
            var os = ofiOrdemServicoModulo.ObterDadosOrdemServico(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, nroOs, dbTransaction);
            // Validate before any stock is moved, so an invalid OS aborts with nothing changed.
            ValidaOrdemServico(os);

            var atendimento = ofiAtendimentoModulo.ObterAtendimento(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, dbTransaction);
            ValidaAtendimento(atendimento);

            var solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, ofiPecaSolicitada.NroSolicitacao, dbTransaction);

            // Parameter validation runs only after both the OS and the solicitacao are loaded,
            // since it receives them.
            ValidacoesParametros(selPecaPaiInsereNaSelecao, os, solicitacao);

            // Stays true unless MovimentacaoItem sends the request to PENDENTE. In that case no OS
            // line, romaneio or log is written and the request is returned as is.
            var executaOs = true;
            // This flag chooses the stock path below. It also blocks romaneio creation and decides
            // whether Descricao receives the ItemCoringa text.
            var origemAtendimentoAutoshop = SelPecaPaiOrigemModulo.TestaOrigem(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem).AtendimentoAutoshop();

            // Stock is moved only while the request's situation is numerically below REQUISITADA.
            // Requests already requisitioned go straight to the OS line.
            if (ofiPecaSolicitada.Situacao < (int)SituacaoSolicitacaoOficina.REQUISITADA)
            {
                if (origemAtendimentoAutoshop)
                {
                    // A request already ORCADA has its stock reserved, so the autoshop path skips
                    // moving it again.
                    if (ofiPecaSolicitada.Situacao != (int)SituacaoSolicitacaoOficina.ORCADA)
                    {
                        var ofiParametroModulo = new OfiParametroModulo(DbContext);
                        // The estoque zero flag and the purchase-providence check together decide,
                        // in MovimentacaoItem, between a partial split, pending, or an exception.
                        var estZero = ofiParametroModulo.ObterAutoshopEstoqueZero(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, dbTransaction);
                        var pecaProvidenciaCompra = ofiPecaPendenteModulo.ItemDeProvidenciaCompra(ofiPecaSolicitada, dbTransaction);

                        // The return value is treated as the quantity available. A null Quantidade
                        // is sent as 0.
                        var disponivel = movimentaItemModulo.MovimentaItem(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.ItemEstoque.Value, AlmoxarifadoQtdEnum.DISPONIVEL.Description(), MovimentaItemOrigemEnum.MSR_OFICINA.Description(), (double)(ofiPecaSolicitada.Quantidade ?? 0), dataProcessamento: null, transacaoEmUso: dbTransaction);
                        // Reassigned because the estoque zero path returns a reloaded model
                        // instead of the one passed in.
                        ofiPecaSolicitada = MovimentacaoItem(ofiPecaSolicitada, dbTransaction, ref executaOs, estZero, (decimal)disponivel, origemOs, pecaProvidenciaCompra);
                    }
                }
                else
                {
                    // Outside autoshop there is no pending or partial path. The full quantity must
                    // be available, or MovimentacaoItemNormal throws.
                    var disponivel = movimentaItemModulo.MovimentaItem(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.ItemEstoque.Value, AlmoxarifadoQtdEnum.DISPONIVEL.Description(), MovimentaItemOrigemEnum.MSR_OFICINA.Description(), (double)(ofiPecaSolicitada.Quantidade ?? 0), dataProcessamento: null, transacaoEmUso: dbTransaction);
                    MovimentacaoItemNormal(ofiPecaSolicitada, dbTransaction, disponivel);
                }
            }
            if (executaOs)
            {
                // NroLancamento 0 is filled in by UpdateInsertOS. Vendedor is the one linked to
                // the user, or the atendimento's vendedor when none is found. SomaICMSRetido is
                // "S" only when the retained ICMS value is positive.
                var ofiPecaOs = new OfiPecaOSModel()
                { 
                    Empresa = ofiPecaSolicitada.Empresa, 
                    Revenda = ofiPecaSolicitada.Revenda, 
                    NroOS = nroOs, 
                    NroLancamento = 0,
                    Contato = ofiPecaSolicitada.Contato,
                    NroSolicitacao = ofiPecaSolicitada.NroSolicitacao, 
                    NroLancamentoSOL = ofiPecaSolicitada.NroLancamento,
                    ItemEstoque = ofiPecaSolicitada.ItemEstoque.Value,
                    Vendedor = fatVendedorModulo.ObterVendedor(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, usuario) ?? atendimento.Vendedor.Value,
                    TipoServico = solicitacao.TipoServico,
                    Quantidade = ofiPecaSolicitada.Quantidade.Value,
                    ValDesconto = ofiPecaSolicitada.ValDesconto,
                    PerDesconto = ofiPecaSolicitada.PerDesconto,
                    ValUnitario = ofiPecaSolicitada.ValUnitario.Value,
                    BaseICMSRetido = (decimal)selPecaPaiInsereNaSelecao.detalhesDesconto.impostos.IcmsRetido.Base,
                    ValorICMSRetido = (decimal)selPecaPaiInsereNaSelecao.detalhesDesconto.impostos.IcmsRetido.Valor,
                    SomaICMSRetido = selPecaPaiInsereNaSelecao.detalhesDesconto.impostos.IcmsRetido.Valor > 0.0 ? "S" : "N",
                    ValBaseGarantia = pecItemEstoqueModulo.ObtemGmbItemEstoque(
                                                                        ofiPecaSolicitada.Empresa,
                                                                        ofiPecaSolicitada.ItemEstoque.Value,
                                                                        null).BaseGarantia,
                    TipoLancamento = 1,
                    TipoAtendimento = "1",
                    Situacao = SituacaoItemOSEnum.ABERTO.Description(),
                    TipoDesconto = ofiPecaSolicitada.TipoDesconto,
                    ItemEstoquePUBPAF = ofiPecaSolicitada.ItemEstoquePubPaf,
                    Kit = ofiPecaSolicitada.Kit,
                    Mecanico = selPecaPaiInsereNaSelecao.Mecanico,
                    QtdDevolvida = 0,
                    Descricao = origemAtendimentoAutoshop ? selPecaPaiInsereNaSelecao.dadosDoItem?.ItemCoringa : null,
                    Aprovacao = ofiPecaSolicitada.Aprovacao,
                    IndTot = ofiPecaSolicitada.IndTot
                };

                // Must run before the romaneio block, because the romaneio copies
                // ofiPecaOs.NroLancamento assigned here.
                UpdateInsertOS(ofiPecaSolicitada, nroOs, dbTransaction, ofiPecaOs);

                //Cria romaneio caso o Atendimento Oficina / Autoshop não seja Mobile
                if (selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.CodigoOrigem != (int)OrigemReferenciaEnum.ATENDIMENTO_OFICINA_MOBILE
                    && !origemAtendimentoAutoshop && selPecaPaiInsereNaSelecao.RequisitaPecas != false)
                {
                    //Cria romaneio
                    var pecaRomaneioModel = new PecRomaneioModel()
                    {
                        Empresa = ofiPecaSolicitada.Empresa,
                        Revenda = ofiPecaSolicitada.Revenda,
                        Contato = ofiPecaSolicitada.Contato,
                        Romaneio = funcoesGeraisOficinaModulo.BuscaProximoNumeroEmGerNumerador(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, "ROMANEIO", GeracaoNumeroTabelaEnum.PEC_ROMANEIO.ToString(), (IDbTransaction)dbTransaction),
                        ItemEstoque = ofiPecaSolicitada.ItemEstoque.Value,
                        Tipo = 'V',
                        Direcao = 'R',
                        Solicitante = usuario,
                        Quantidade = (double)ofiPecaSolicitada.Quantidade.Value,
                        Situacao = 'A',
                        NroOs = nroOs,
                        OrdemImpressao = new PecRomaneioModulo().ObtemOrdemImpressao(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato),
                        DtaRequisicao = DateTime.Now,
                        NroLancamento = ofiPecaOs.NroLancamento
                    };

                    // Reached only when the origin is not mobile, not autoshop, and RequisitaPecas
                    // is not explicitly false (null counts as requesting). The romaneio number
                    // comes from the "ROMANEIO" numerator inside the same transaction.
                    pecRomaneioModulo.CriaRegistroPecRomaneio(pecaRomaneioModel, dbTransaction);

                    // Alterar pra 'Requisitada'
                    ofiPecaSolicitada.Situacao = (int)SituacaoSolicitacaoOficina.REQUISITADA;
                    // Persisting REQUISITADA makes a later call on this request skip the stock
                    // step, by the check on Situacao before any stock movement.
                    ofiPecaSolicitadaModulo.AlteraOfiPecaSolicitada(ofiPecaSolicitada, dbTransaction);

                    //Ajusta OS (Requisitado)

                    ofiPecaOs.Situacao = TipoSituacaoItemOSEnum.REQUISITADO.Description();
                    // The OS line's requisition number is the romaneio number, cast to int.
                    ofiPecaOs.NroRequisicao = (int)pecaRomaneioModel.Romaneio;
                    ofiPecaOs.DtaRequisicao = pecaRomaneioModel.DtaRequisicao;
                    ofiPecaOs.QtdDevolvida = 0;

                    // Second write of the same OS line, after the insert or update, so it now
                    // carries the requisition data.
                    ofiPecaOSModulo.UpdateOfiPecaOS(ofiPecaOs, dbTransaction);
                }

                // Logged for every OS line written, with or without a romaneio, using the final
                // NroLancamento.
                funcoesGeraisOficinaModulo.SQLLogLancamento(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, usuario, TipoLancamentoOSEnum.PEÇA.Description(), ofiPecaSolicitada.Contato.ToString(), ofiPecaOs.NroLancamento.ToString(), ofiPecaOs.ItemEstoque.ToString(), "", "", "", "", nroOs.ToString(), "R", dbTransaction);
            }

            // When executaOs was cleared, this is the PENDENTE request already persisted by
            // MovimentacaoItem.
            return ofiPecaSolicitada;
        }

        /// <summary>
        /// Upserts the OS part line. If the existence check reports a matching line, it is updated
        /// with ofiPecaOs as built. Otherwise a new number is taken from BuscaProximoItemOs and the
        /// line is inserted. The number is set on the shared ofiPecaOs, so the caller sees it.
        /// </summary>
        private void UpdateInsertOS(OfiPecaSolicitadaModel ofiPecaSolicitada, int nroOs, DbTransaction dbTransaction, OfiPecaOSModel ofiPecaOs)
        {
            if (ofiPecaOSModulo.VerificaSeExistePecaCadastradaEAchaNroLancamento(ofiPecaOs, dbTransaction))
            {
                ofiPecaOSModulo.UpdateOfiPecaOS(ofiPecaOs, dbTransaction);
                return;
            }

            ofiPecaOs.NroLancamento = funcoesGeraisOficinaModulo.BuscaProximoItemOs(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, nroOs, true, dbTransaction);
            ofiPecaOSModulo.InsertOfiPecaOS(ofiPecaOs, dbTransaction);
        }

        /// <summary>
        /// Movimentação normal de um item
        /// </summary>
        /// <param name="ofiPecaSolicitada">OfiPecaSolicitadaModel </param>
        /// <param name="dbTransaction">transaction atual </param>
        /// <param name="qtdDisponivelAtual"> qtd disponivel do item OU 0 caso nao tenha infra em disponivel</param>
        private void MovimentacaoItemNormal(OfiPecaSolicitadaModel ofiPecaSolicitada, DbTransaction dbTransaction, double qtdDisponivelAtual)
        {
            // The 0.001 tolerance absorbs rounding between decimal and double. For example, 2
            // requested and 1.9995 available passes, since 1.9995 >= 1.999. A pass allocates the
            // whole quantity under ALOCADA.
            if (qtdDisponivelAtual >= (double)((ofiPecaSolicitada.Quantidade ?? 0) - 0.001M))
                movimentaItemModulo.MovimentaItem(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.ItemEstoque.Value,
                    AlmoxarifadoQtdEnum.ALOCADA.Description(), MovimentaItemOrigemEnum.MSR_OFICINA.Description(), (double)ofiPecaSolicitada.Quantidade.Value, dataProcessamento: null, transacaoEmUso: dbTransaction);
            else
                throw new BeltaroParametrosRequestInvalidos($"Item Estoque [{pecItemEstoqueModulo.ObtemItemEstoquePub(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.ItemEstoque.Value)}] com quantidade solicitada [{ofiPecaSolicitada.Quantidade}] maior que quantidade disponível [{qtdDisponivelAtual}].");

        }

        /// <summary>
        /// Todo processamento de movimentação do estoque
        /// </summary>
        /// <param name="ofiPecaSolicitada">OfiPecaSolicitadaModel </param>
        /// <param name="dbTransaction">transaction atual </param>
        /// <param name="executaOs">se vai execer o os ou não </param>
        /// <param name="estZero">indica se o estoque zero está habilitado </param>
        /// <param name="disponivel">quantidade disponivel no estoque</param>
        /// <returns></returns>
        private OfiPecaSolicitadaModel MovimentacaoItem(OfiPecaSolicitadaModel ofiPecaSolicitada, DbTransaction dbTransaction, ref bool executaOs, bool estZero, decimal disponivel, bool origemOS, bool providencia)
        {
            // The partial split happens only with estoque zero on, no providence, some stock on
            // hand, and more requested than available. For example, 5 requested with 3 available
            // gives 3 ORCADA and 2 sent to the carrinho as pending. With nothing available, the
            // else branches decide.
            if (estZero && !providencia && (ofiPecaSolicitada.Quantidade ?? 0) > disponivel && disponivel > 0)
                ofiPecaSolicitada = ProcessamentoEstoqueZero(ofiPecaSolicitada, dbTransaction, ref executaOs, disponivel, origemOS);
            else
            {
                // Caso exista na quantidade suficiente alocar e integrar na OS
                if (disponivel >= (ofiPecaSolicitada.Quantidade ?? 0) - 0.001M)
                {
                    // Reserves the whole requested quantity under ORCADA.
                    movimentaItemModulo.MovimentaItem(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.ItemEstoque.Value,
                        AlmoxarifadoQtdEnum.ORCADA.Description(), MovimentaItemOrigemEnum.MSR_OFICINA.Description(), (double)ofiPecaSolicitada.Quantidade.Value, dataProcessamento: null, transacaoEmUso: dbTransaction);
                    // A request coming back from PENDENTE adds the quantity to QtdAlocada. For
                    // example, null plus 4 gives 4.
                    if (ofiPecaSolicitada.Situacao.GetValueOrDefault() == (int)SituacaoSolicitacaoOficina.PENDENTE)
                        ofiPecaSolicitada.QtdAlocada = ofiPecaSolicitada.QtdAlocada.GetValueOrDefault() + ofiPecaSolicitada.Quantidade;

                    ofiPecaSolicitada.Situacao = (int)SituacaoSolicitacaoOficina.ORCADA;

                    // Providence items also have their pending record updated in the same
                    // transaction.
                    if (providencia)
                        ofiPecaPendenteModulo.AtualizaItemProvidencia(ofiPecaSolicitada, dbTransaction);
                }
                else if ((estZero || providencia) && disponivel <= 0)       // Envia solicitação para pendência
                {
                    // With nothing available, the request is only marked PENDENTE. No stock moves,
                    // and the cleared flag stops the caller from writing the OS line.
                    ofiPecaSolicitada.Situacao = (int)SituacaoSolicitacaoOficina.PENDENTE;
                    executaOs = false;
                }
                else
                    throw new BeltaroParametrosRequestInvalidos($"Item Estoque [{pecItemEstoqueModulo.ObtemItemEstoquePub(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.ItemEstoque.Value)}] com quantidade solicitada [{ofiPecaSolicitada.Quantidade}] maior que quantidade disponível [{disponivel}].");
            }

            // Persists the model on every non-throwing branch, including the estoque zero split,
            // whose in-memory changes are saved only here.
            ofiPecaSolicitadaModulo.AlteraOfiPecaSolicitada(ofiPecaSolicitada, dbTransaction);

            return ofiPecaSolicitada;
        }

        /// <summary>
        /// Altera a quantidade da peça
        /// </summary>
        /// <param name="ofiPecaSolicitada">OfiPecaSolicitadaModel </param>
        /// <param name="telAtendimento">TelAtendimentoModulo</param>
        /// <param name="dbTransaction">transaction atual </param>
        /// <param name="disponivel">quantidade disponivel no estoque</param>
        /// <returns></returns>
        private OfiPecaSolicitadaModel AlteraQuantidadeItemEstoqueZero(OfiPecaSolicitadaModel ofiPecaSolicitada, TelAtendimentoModulo telAtendimento, DbTransaction dbTransaction, decimal disponivel)
        {
            // Sets the atendimento line quantity to the available amount through the televendas
            // module. The cast to int truncates, so 3.7 available is sent as 3.
            telAtendimento.AtendimentoOficinaAlterarQuantidadePeca(
                    new DTO.Models.Televendas.QuantidadeItemOrcamentoRequest()
                    {
                        Cliente = cacContatoModulo.ObterCliente(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, dbTransaction),
                        Empresa = ofiPecaSolicitada.Empresa,
                        Contato = ofiPecaSolicitada.Contato,
                        Revenda = ofiPecaSolicitada.Revenda,
                        CodigoOrigem = (int)OrigemReferenciaEnum.ATENDIMENTO_OFICINA_AUTOSHOP,
                        Usuario = ofiPecaSolicitada.Usuario,
                        Quantidade = (int)disponivel,
                        ItemEstoque = ofiPecaSolicitada.ItemEstoque.Value,
                        NroLancamento = ofiPecaSolicitada.NroLancamento,
                        NroSolicitacao = ofiPecaSolicitada.NroSolicitacao,
                        TipoServicoOS = beltaroPromoMotor.RetornarTipoServicoOS(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, dbTransaction).ToString(),
                        NovaTransferencia = true
                    }, dbTransaction);

            // Reloads the request so the caller gets the row as the televendas call left it.
            // ProcessamentoEstoqueZero then overwrites quantity, allocation and situation in
            // memory.
            ofiPecaSolicitada = ofiPecaSolicitadaModulo.ObterOfiPecaSolicitada(
                    ofiPecaSolicitada.Empresa,
                    ofiPecaSolicitada.Revenda,
                    ofiPecaSolicitada.Contato,
                    ofiPecaSolicitada.NroSolicitacao,
                    ofiPecaSolicitada.NroLancamento,
                    dbTransaction);

            return ofiPecaSolicitada;
        }

        /// <summary>
        /// Incluir um item de estoque zero no carrinho para ser enviado para pendencia
        /// </summary>
        /// <param name="ofiPecaSolicitada">OfiPecaSolicitadaModel </param>
        /// <param name="telAtendimento">TelAtendimentoModulo</param>
        /// <param name="dbTransaction">transaction atual </param>
        /// <param name="qtdPendente">quantidade que está pendente</param>
        private void IncluirItemEstoqueZeroPendente(OfiPecaSolicitadaModel ofiPecaSolicitada, TelAtendimentoModulo telAtendimento, DbTransaction dbTransaction, int qtdPendente, bool origemOs = false)
        {
            // Nothing is added to the carrinho when the remainder is zero or negative.
            if (qtdPendente > 0)
            {
                // By default the request's own percentage discount is carried to the carrinho
                // item.
                decimal per = ofiPecaSolicitada.PerDesconto ?? 0;
                var telItemCarrinho = new DTO.Models.Televendas.TelItemCarrinhoRequest()
                {
                    Empresa = ofiPecaSolicitada.Empresa,
                    Revenda = ofiPecaSolicitada.Revenda,
                    Contato = ofiPecaSolicitada.Contato,
                    ItemEstoque = ofiPecaSolicitada.ItemEstoque ?? 0,
                    Quantidade = qtdPendente,
                    CodigoOrigem = (int)OrigemReferenciaEnum.ALTERACAO_OS,
                    PerDesconto = per,
                    EstoqueZero = true,
                    ItemNovoMovEst = true
                };
                // A value discount is turned into a percentage, with the promotion discount taken
                // out of both sides. Quantidade here is already the available amount. For example,
                // unit 50, quantity 4, value discount 30, promo 10: 20 remains, base 190,
                // percentage 10.53. If either value is not positive, the percentage is 0.
                if (ofiPecaSolicitada.ValDesconto > 0 && ofiPecaSolicitada.ValUnitario > 0 && ofiPecaSolicitada.Quantidade > 0)
                {
                    per = 0;
                    decimal _VALDesconto = ofiPecaSolicitada.ValDesconto ?? 0;
                    decimal desconLVSemPromocao = beltaroPromoMotor.ObterValDescontoPromoPeca(ofiPecaSolicitada, dbTransaction);

                    _VALDesconto -= desconLVSemPromocao;

                    decimal valorBase = (((ofiPecaSolicitada.ValUnitario ?? 0) * (ofiPecaSolicitada.Quantidade ?? 0)) - desconLVSemPromocao).Arredonda(2);
                    if (_VALDesconto > 0 && valorBase > 0)
                        per = (_VALDesconto * 100 / valorBase).Arredonda(2);

                    telItemCarrinho.PerDesconto = per;
                }
                try
                {
                    // No second argument is passed. origemOs is forwarded from IncluiPeca.
                    telAtendimento.IncluirPecaCarrinho(telItemCarrinho, null, dbTransaction, origemOs);

                }
                catch (Exception)
                {
                    // Logs the serialized carrinho request at critical severity without awaiting
                    // the write, then rethrows so the whole inclusion fails inside the caller's
                    // transaction.
                    SisLog.Modulo.SisLogSingleton.GravarLogAsync(new DTO.Models.SisLog.SisLogBaseModel
                    {
                        Descricao = "IncluirItemEstoqueZeroPendente erro ao incluir peça no carrinho: " + JsonConvert.SerializeObject(telItemCarrinho),
                        Processo = DTO.Models.SisLog.EnumListaProcessos.Sem_Referencia,
                        Operacao = 3
                    }, DTO.Models.SisLog.EnumListaSeveridades.ErroCritico);
                    throw;
                }

            }
        }

        /// <summary>
        /// Processamento para estoque zero configurado
        ///  1 - Calcula o qtd que esta disponivel
        ///  2 - Atualiza o item no atendimento com base no disponivel
        ///  3 - Movimenta o item para orcada
        ///  4 - Testar se o qtd pendente é maior que o disponivel
        ///  5 - Inclui item no carrinho para pendente
        /// </summary>
        /// <param name="ofiPecaSolicitada">OfiPecaSolicitadaModel </param>
        /// <param name="dbTransaction">transaction atual </param>
        /// <param name="executaOs">se vai execer o os ou não </param>
        /// <param name="disponivel">quantidade disponivel no estoque</param>
        /// <returns></returns>
        private OfiPecaSolicitadaModel ProcessamentoEstoqueZero(OfiPecaSolicitadaModel ofiPecaSolicitada, DbTransaction dbTransaction, ref bool executaOs, decimal disponivel, bool origemOs = false)
        {
            // The order matters: adjust the atendimento quantity (which reloads the model),
            // overwrite the fields in memory, reserve the available amount as ORCADA, then send
            // the remainder to the carrinho. Persistence happens afterwards, in MovimentacaoItem.
            if (disponivel > 0)
            {
                // Captured before the reload, since the reloaded row may already hold the reduced
                // quantity.
                var qtdOriginal = ofiPecaSolicitada.Quantidade ?? 0;
                var telAtendimento = new TelAtendimentoModulo(DbContext);

                ofiPecaSolicitada = AlteraQuantidadeItemEstoqueZero(ofiPecaSolicitada, telAtendimento, dbTransaction, disponivel);

                // The available amount becomes both the quantity and the allocated quantity of the
                // request.
                ofiPecaSolicitada.Quantidade = disponivel;
                ofiPecaSolicitada.QtdAlocada = ofiPecaSolicitada.Quantidade;
                ofiPecaSolicitada.Situacao = (int)SituacaoSolicitacaoOficina.ORCADA;


                movimentaItemModulo.MovimentaItem(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.ItemEstoque.Value,
                                                  AlmoxarifadoQtdEnum.ORCADA.Description(), MovimentaItemOrigemEnum.MSR_OFICINA.Description(), (double)disponivel, dataProcessamento: null, transacaoEmUso: dbTransaction);


                // Convert.ToInt32 rounds the decimal difference to the nearest integer, ties to
                // even. For example, 5 - 3 gives 2.
                int qtdPendente = System.Convert.ToInt32(qtdOriginal - disponivel);

                IncluirItemEstoqueZeroPendente(ofiPecaSolicitada, telAtendimento, dbTransaction, qtdPendente, origemOs);

            }
            else
            {
                // No stock at all: the request goes to PENDENTE and the cleared flag stops the
                // caller from writing the OS line.
                ofiPecaSolicitada.Situacao = (int)SituacaoSolicitacaoOficina.PENDENTE;
                executaOs = false;
            }



            // Returns the reloaded and adjusted model for MovimentacaoItem to persist.
            return ofiPecaSolicitada;
        }
    }
}
