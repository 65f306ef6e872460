/*
 * Moves parts between a workshop service order (O.S.) and stock, covering both returns and
 * requisitions, with each database step run inside a DbTransaction supplied by the caller. Stock
 * movements go through movimentaItemModulo and report failure through the ref pair
 * verifGravouRegistro/verifMensagem, while the user validations throw BeltaroException with HTTP
 * 412. The four *Devolucao wrappers each call a single write; on any exception they roll back via
 * DbContext and rethrow a BeltaroException naming the item. Whether a recall notice applies
 * depends on the dealer's brand codes and on the solicitation's status, service type and recall
 * flag. TipoAtendimento 69 selects different stock statuses and row situations throughout.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiPecaSolicitadaModulo : Infra.Modulos.BaseModulo
    {
        //metodo (AtualizaIcmsRetidoItemDevolvido) criado para tratar o metodo que pode lancar excessao.
        private void AtualizaIcmsRetidoItemDevolvidoDevolucao(AlocarDevolverPecasPorOsRequest request, DbTransaction transaction, OfiPecaDisponivelPorOs ofiPecaDisponivel)
        {
            try
            {
                AtualizaIcmsRetidoItemDevolvido(request, transaction);
            }
            catch
            {
                // Rolling back through DbContext ends the shared transaction, including steps the
                // caller already ran, not just this call. The BeltaroException is built from a
                // message alone, so the original error is not attached and only ItemEstoquePub
                // identifies the item.
                DbContext.RollbackTransaction(null);
                throw new BeltaroException($"Erro ao atualizar ICMS retido do item devolvido na O.S. ITEM [{ofiPecaDisponivel.ItemEstoquePub}]");
            }
        }

        // metodo criado para tratar o metodo que pode lancar excessao, (ExclusaoItemOs)
        private void ExcluirItemOsDevolucao(AlocarDevolverPecasPorOsRequest request, DbTransaction transaction, OfiPecaDisponivelPorOs ofiPecaDisponivel)
        {
            try
            {
                // The O.S. line is addressed by the solicitation and launch numbers carried on the
                // available piece, together with the request's company, dealer and contact.
                ordemServicoModulo.ExclusaoItemOs(request.Empresa, request.Revenda, request.Contato, ofiPecaDisponivel.NroSolicitacao, ofiPecaDisponivel.NroLancamento, transaction);
            }
            catch
            {
                DbContext.RollbackTransaction(null);
                throw new BeltaroException($"Erro ao devolver itens da O.S. ITEM [{ofiPecaDisponivel.ItemEstoquePub}]");
            }
        }

        //metodo criado para tratar o metodo que pode lancar excessao, (UpdateOfiPecaOS)
        private void AtualizaOfiPecaOsDevolucao(OfiPecaOSModel ofiPecaGravar, DbTransaction transaction, OfiPecaDisponivelPorOs ofiPecaDisponivel)
        {
            try
            {
                // ofiPecaGravar is written exactly as the caller filled it; this wrapper only adds
                // the rollback and the item-specific message.
                ofiPecaOSModulo.UpdateOfiPecaOS(ofiPecaGravar, transaction);
            }
            catch
            {
                DbContext.RollbackTransaction(null);
                throw new BeltaroException($"Erro ao atualizar item devolvido na O.S. ITEM [{ofiPecaDisponivel.ItemEstoquePub}]");
            }
        }

        //metodo (GravarDevolucaoOsItem) criado para tratar o metodo que pode lancar excessao.
        private void GravarDevolucaoOsItemDevolucao(AlocarDevolverPecasPorOsRequest request, OfiPecaOSModel ofiPecaGravar, decimal valorUnitario, DbTransaction transaction, OfiPecaDisponivelPorOs ofiPecaDisponivel)
        {
            try
            {
                // Any exception raised inside is caught here and replaced by this generic message
                // after the rollback. That includes the [Erro 2031] vendor check from
                // ValidaUsuarioVendedor.
                GravarDevolucaoOsItem(request, ofiPecaGravar, valorUnitario, transaction, ofiPecaDisponivel);
            }
            catch
            {
                DbContext.RollbackTransaction(null);
                throw new BeltaroException($"Erro ao gravar devolução na O.S. ITEM [{ofiPecaDisponivel.ItemEstoquePub}]");
            }
        }


        /// <summary>
        /// Moves stock for a returned piece. A negative MovimentaItem result is reported through
        /// verifGravouRegistro and verifMensagem rather than by exception, so the caller must check
        /// them. The signs are the reverse of MovimentaItemRequisicao: PERTENCE_TERCEIROS gets
        /// +Quantidade here and -Quantidade there, and ALOCADA gets -Quantidade here and
        /// +Quantidade there when the type is not 69.
        /// </summary>
        private void MovimentaItemDevolucao(AlocarDevolverPecasPorOsRequest request, ref bool verifGravouRegistro, ref string verifMensagem, OfiPecaDisponivelPorOs ofiPecaDisponivel, DbTransaction transaction)
        {
            bool enviaAviso = false;

            //Verifica se a peça é de Recall, que enviaria um aviso à montadora, e lança status pertence a terceiro,
            GerRevendaDadosMarcaModel gerRevendaModel = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda, transaction);
            // This is the same brand test as VerificaMarcaRevendaRequisicao, written inline, so a
            // change to the brand list must be made in both places. RENNOTIA qualifies only when
            // TipoMarca is "C". Any other brand skips the solicitation lookup, and enviaAviso
            // stays false.
            if (gerRevendaModel.Marca == "RALRETOR" || gerRevendaModel.Marca == "CHRY" || gerRevendaModel.Marca == "JEEP" ||
               (gerRevendaModel.Marca == "RENNOTIA" && gerRevendaModel.TipoMarca == "C"))
            {

                var solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(request.Empresa, request.Revenda, ofiPecaDisponivel.Contato, ofiPecaDisponivel.NroSolicitacao, transaction);
                // All four conditions must hold, and a missing solicitation gives false instead of
                // a null dereference. Example: Situacao 3, TipoServico "G" and GarRecallLanreria
                // 'S' give true; Situacao 8 gives false whatever the other fields hold.
                enviaAviso = solicitacao != null && solicitacao.Situacao != 8 && solicitacao.TipoServico == "G" && solicitacao.GarRecallLanreria == 'S';

            }

            // Alterando Status de Qtd. Alocada -> Pertence a terceiro
            if (enviaAviso)
            {
                // Exactly one branch runs, so a returned piece gets a single stock movement. The
                // early return only skips the rest of the method; nothing is rolled back here.
                if (movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, ofiPecaDisponivel.ItemEstoque, "PERTENCE_TERCEIROS", "PERTENCE_TERCEIROS",
                                                    ofiPecaDisponivel.Quantidade, null, transaction) < 0)
                {
                    verifGravouRegistro = false;
                    verifMensagem = $"Erro ao movimentar qtd. pertencente a terceiros. ITEM [{ofiPecaDisponivel.ItemEstoquePub}]";
                    return;
                }
            }
            else
            {
                // The quantity is negated: returning 2 units calls MovimentaItem with -2 on
                // ALOCADA/OFICINA.
                if (movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, ofiPecaDisponivel.ItemEstoque, "ALOCADA", "OFICINA",
                                                    ofiPecaDisponivel.Quantidade * -1, null, transaction) < 0)
                {
                    verifGravouRegistro = false;
                    verifMensagem = $"Erro ao movimentar qtd. alocada. ITEM [{ofiPecaDisponivel.ItemEstoquePub}]";
                    return;
                }
            }
        }

        /// <summary>
        /// Unlike MovimentaItemDevolucao, a failure does not return early. Every applicable
        /// movement is attempted, and when several fail, verifMensagem keeps the last message.
        /// Without a recall notice two movements run: ORCADA is decreased, then either TERCEIROS or
        /// ALOCADA is increased.
        /// </summary>
        private void MovimentaItemRequisicao(AlocarDevolverPecasPorOsRequest request, ref bool verifGravouRegistro, ref string verifMensagem, OfiPecaDisponivelPorOs ofiPecaDisponivel, DbTransaction transaction)
        {
            bool enviaAviso = false;

            //Verifica se a peça é de Recall, que enviaria um aviso à montadora, e lança status pertence a terceiro,

            GerRevendaDadosMarcaModel gerRevendaModel = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda, transaction);
            if (VerificaMarcaRevendaRequisicao(gerRevendaModel))
            {

                var solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(request.Empresa, request.Revenda, ofiPecaDisponivel.Contato, ofiPecaDisponivel.NroSolicitacao, transaction);
                enviaAviso = solicitacao != null && solicitacao.Situacao != 8 && solicitacao.TipoServico == "G" && solicitacao.GarRecallLanreria == 'S';

            }

            // Se a solicitação gera o aviso, altera Status de Qtd. Alocada -> Pertence a terceiro
            if (enviaAviso)
            {
                // With the notice, third-party quantity is reduced by the piece quantity and no
                // other status is touched, since each block below tests !enviaAviso.
                if (movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, ofiPecaDisponivel.ItemEstoque, "PERTENCE_TERCEIROS", "PERTENCE_TERCEIROS",
                                                    ofiPecaDisponivel.Quantidade * -1, null, transaction) < 0)
                {
                    verifGravouRegistro = false;
                    verifMensagem = $"Erro ao movimentar qtd. pertencente a terceiros. ITEM [{ofiPecaDisponivel.ItemEstoquePub}]";
                }
            }

            // Se a solicitação não gera o aviso, altera Status de Qtd. Alocada -> Orçada
            if (!enviaAviso)
            {
                // Example: with Quantidade 2 and a TipoAtendimento other than 69, this gives
                // ORCADA -2 here and ALOCADA +2 in the last block. TipoAtendimento 69 gives ORCADA
                // -2 and TERCEIROS +2.
                if (movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, ofiPecaDisponivel.ItemEstoque, "ORCADA", "OFICINA",
                                                    ofiPecaDisponivel.Quantidade * -1, null, transaction) < 0)
                {
                    verifGravouRegistro = false;
                    verifMensagem = $"Erro ao movimentar qtd. orçada. ITEM [{ofiPecaDisponivel.ItemEstoquePub}]";
                }
            }

            // Se a solicitação não gera o aviso e o Tipo de Atendimento for "69 - Estoque - Venda Peças", movimenta qtd. alocada -> terceiros
            if (!enviaAviso && request.TipoAtendimento == 69)
            {
                // This block and the next are mutually exclusive on TipoAtendimento, so exactly
                // one positive movement follows the ORCADA decrease.
                if (movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, ofiPecaDisponivel.ItemEstoque, "TERCEIROS", "OFICINA",
                                                ofiPecaDisponivel.Quantidade, null, transaction) < 0)
                {
                    verifGravouRegistro = false;
                    verifMensagem = $"Erro ao movimentar qtd. terceiros. ITEM [{ofiPecaDisponivel.ItemEstoquePub}]";
                }
            }

            // Se a solicitação não gera o aviso e o Tipo de Atendimento <> "69 - Estoque - Venda Peças", movimenta qtd. alocada -> alocada
            if (!enviaAviso && request.TipoAtendimento != 69)
            {
                if (movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, ofiPecaDisponivel.ItemEstoque, "ALOCADA", "OFICINA",
                                    ofiPecaDisponivel.Quantidade, null, transaction) < 0)
                {
                    verifGravouRegistro = false;
                    verifMensagem = $"Erro ao movimentar qtd. alocada. ITEM [{ofiPecaDisponivel.ItemEstoquePub}]";
                }
            }
        }

        /// <summary>
        /// RENNOTIA counts only with TipoMarca "C"; the other three brand codes qualify regardless
        /// of TipoMarca.
        /// </summary>
        private static bool VerificaMarcaRevendaRequisicao(GerRevendaDadosMarcaModel gerRevendaMarcaModel) => gerRevendaMarcaModel.Marca == "RALRETOR" || gerRevendaMarcaModel.Marca == "CHRY" || gerRevendaMarcaModel.Marca == "JEEP" ||
                                                                                                             (gerRevendaMarcaModel.Marca == "RENNOTIA" && gerRevendaMarcaModel.TipoMarca == "C");

        /// <summary>
        /// Cria um registro na aprovação do usuário para devolver peça.
        /// </summary>
        /// <param name="request">AlocarDevolverPecasPorOsRequest.</param>
        /// <exception cref="BeltaroException">Dependendo da regra de negócio, pode retornar uma exceção.</exception>
        private void CriarAprovacaoUsuario(AlocarDevolverPecasPorOsRequest request)
        {
            // The first line names the O.S., and each requested piece adds one line. A request
            // with three pieces therefore yields four lines, joined by Environment.NewLine into
            // ObservacaoIda. request.Pecas must not be null, because List.ForEach is called on it
            // directly.
            List<string> aprovacaoMensagem = new();
            aprovacaoMensagem.Add($"Autorizar Devolução de Peças na O.S. {request.NroOs}");
            request.Pecas.ForEach(peca =>
            {
                aprovacaoMensagem.Add($"Cód. Item:  {peca.ItemEstoquePub} - {peca.DesItemEstoque} - Qtd: {peca.Quantidade}");
            });

            // Without permission for function 556, nothing is written and the method returns
            // without error. With it, the record is self-approved: solicitante and aprovador are
            // the same user, and Aprovado is already 'S'.
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 556))
            {
                var gerAprovacaoModel = new GerAprovacaoModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    Funcao = 556,
                    TipoOperacao = 'O',
                    UsuarioSolicitante = request.Usuario,
                    UsuarioAprovador = request.Usuario,
                    Aprovado = 'S',
                    ValorSolicitadoMo = 0,
                    ValorAprovadoMo = 0,
                    PercentualSolicitadoMo = 0,
                    PercentualAprovadoMo = 0,
                    ObservacaoIda = string.Join(Environment.NewLine, aprovacaoMensagem),
                    ObservacaoVolta = ""
                };
                // No transaction is passed to this write.
                gerAprovacaoModulo.GravaGerAprovacao(gerAprovacaoModel);
            }
        }

        /// <summary>
        /// Valida o formulário de romaneio do usuário.
        /// </summary>
        /// <param name="request">AlocarDevolverPecasPorOsRequest.</param>
        /// <exception cref="BeltaroException">Dependendo da regra de negócio, pode retornar uma exceção.</exception>
        private void ValidaFormularioRomaneioUsuario(AlocarDevolverPecasPorOsRequest request)
        {
            // A result of 0 means the user has no default romaneio form; any other value passes,
            // and the value itself is not kept.
            if (gerUsuarioModulo.ObterRomaneioPecas(request.Empresa, request.Revenda, request.Usuario) == 0)
            {
                throw new BeltaroException("[Erro 2038] Usuário não possui formulário de romaneio de peças padrão.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Valida se o usuário esta cadastrado como vendendor, 
        /// caso esteja retorna o mesmo, sen caso não retorna exceção.
        /// </summary>
        /// <param name="request">AlocarDevolverPecasPorOsRequest.</param>
        /// <exception cref="BeltaroException">Dependendo da regra de negócio, pode retornar uma exceção.</exception>
        /// <returns>Valor caso seja encontrado.</returns>
        private int? ValidaUsuarioVendedor(AlocarDevolverPecasPorOsRequest request, DbTransaction transaction = null)
        {
            var vendedor = fatVendedorModulo.ObterVendedorPorUsuario(request.Empresa, request.Revenda, request.Usuario,false, transaction);
            // Throwing on a missing value guarantees that every returned int? has a value. That is
            // why GravarDevolucaoOsItem and GravarPeca read vendedor.Value without a check.
            if (!vendedor.HasValue)
            {
                throw new BeltaroException($"[Erro 2031] Usuário [{request.Usuario}] não está cadastrado como Vendedor na empresa [{request.Empresa}] e revenda [{request.Revenda}]. O cadastro deve ser feito em Faturamento > Cadastros > Vendedores > Cadastro Vendedores.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }
            return vendedor;
        }
        /// <summary>
        /// Zera o ICMS retido dos itens da O.S.
        /// </summary>
        /// <param name="request">AlocarDevolverPecasPorOsRequest.</param>
        /// <param name="transaction">DbTransaction.</param>
        private void AtualizaIcmsRetidoItemDevolvido(AlocarDevolverPecasPorOsRequest request, DbTransaction transaction)
        {
            // Every piece row of the O.S. is reset, not only the returned item, so retained ICMS
            // is cleared order-wide.
            var itensOfiPecaOS = ofiPecaOSModulo.ObterListaPorOs(request.Empresa, request.Revenda, request.NroOs, transaction);
            foreach (var itemOfiPecaOS in itensOfiPecaOS)
            {
                itemOfiPecaOS.SomaICMSRetido = "N";
                itemOfiPecaOS.BaseICMSRetido = 0;
                itemOfiPecaOS.ValorICMSRetido = 0;
                // Each row is updated separately in the same transaction. An exception on any row
                // stops the loop and reaches AtualizaIcmsRetidoItemDevolvidoDevolucao.
                ofiPecaOSModulo.UpdateOfiPecaOS(itemOfiPecaOS, transaction);
            }
        }

        /// <summary>
        /// Fução devolver peça no itens da solicitação.
        /// </summary>
        /// <param name="request">AlocarDevolverPecasPorOsRequest.</param>
        /// <param name="transaction">DbTransaction.</param>
        /// <param name="ofiPecaGravar">OfiPecaOSModel.</param>
        /// <param name="valorUnitario">Valor Unitario.</param>
        /// <exception cref="BeltaroException">Dependendo da regra de negócio, pode retornar uma exceção.</exception>
        private void GravarDevolucaoOsItem(AlocarDevolverPecasPorOsRequest request, OfiPecaOSModel ofiPecaGravar, decimal valorUnitario, DbTransaction transaction, OfiPecaDisponivelPorOs ofiPecaDisponivel)
        {
            // The vendor is validated first, so a user who is not a vendor throws before
            // ofiPecaGravar is changed or a number is drawn from the counter.
            var vendedor = ValidaUsuarioVendedor(request, transaction);

            ofiPecaGravar.Contato = ofiPecaDisponivel.Contato;
            ofiPecaGravar.NroSolicitacao = ofiPecaDisponivel.NroSolicitacao;
            // The launch number comes from the OFI_PECA_OS counter keyed by the O.S. number. The
            // return therefore gets its own row, inserted below, instead of updating an existing
            // one.
            ofiPecaGravar.NroLancamento = funcoesGerais.BuscaProximoNumeroTran(request.Empresa, request.Revenda, "OFI_PECA_OS", request.NroOs.ToString(), 1, "", 0, transaction);
            // Kit is set to null first, so zero or negative kit values on the available piece are
            // not carried over; only a positive kit number is copied.
            ofiPecaGravar.Kit = null;
            if (ofiPecaDisponivel.Kit > 0)
                ofiPecaGravar.Kit = ofiPecaDisponivel.Kit;
            ofiPecaGravar.ItemEstoque = ofiPecaDisponivel.ItemEstoque;
            ofiPecaGravar.Vendedor = vendedor.Value;
            ofiPecaGravar.Mecanico = request.Mecanico;
            ofiPecaGravar.TipoServico = ofiPecaDisponivel.TipoServico;
            // The returned quantity is stored as a negative value: returning 3 units inserts
            // Quantidade -3.
            ofiPecaGravar.Quantidade = Convert.ToDecimal(ofiPecaDisponivel.Quantidade * -1);
            ofiPecaGravar.QtdDevolvida = 0;
            ofiPecaGravar.ValDesconto = 0;
            ofiPecaGravar.PerDesconto = 0;
            ofiPecaGravar.ValUnitario = valorUnitario;
            ofiPecaGravar.TipoLancamento = 2;
            ofiPecaGravar.TipoDesconto = "N";
            ofiPecaGravar.DtaRequisicao = funcoesGerais.DataHoraBD(transaction);
            ofiPecaGravar.SecaoOficina = request.SecaoOficina;
            ofiPecaGravar.Situacao = "R";
            // The code is left-padded with zeros to 14 characters, so item code "12345" becomes
            // "00000000012345". Codes of 14 characters or more are unchanged.
            ofiPecaGravar.ItemEstoquePUBPAF = ofiPecaDisponivel.ItemEstoquePub.PadLeft(14, '0');
            // ofiPecaGravar is the caller's object, changed in place. Fields not set above keep
            // whatever the caller put there before the insert.
            ofiPecaOSModulo.InsertOfiPecaOS(ofiPecaGravar, transaction);
        }

        /// <summary>
        /// Grava peca como requisição.
        /// </summary>
        /// <param name="request">AlocarDevolverPecasPorOsRequest.</param>
        /// <param name="transaction">DbTransaction.</param>
        /// <param name="numeroRomaneio">Número do romaneio.</param>
        private void GravarPeca(AlocarDevolverPecasPorOsRequest request, int numeroRomaneio, OfiPecaDisponivelPorOs ofiPecaDisponivel, DbTransaction transaction)
        {
            // This updates the existing row found by O.S. and NroLancamento, unlike
            // GravarDevolucaoOsItem, which inserts a new one.
            var ofiPecaGravar = ofiPecaOSModulo.ObterOfiPecaOS(request.Empresa, request.Revenda, request.NroOs, ofiPecaDisponivel.NroLancamento, transaction);
            var vendedor = ValidaUsuarioVendedor(request, transaction);
            // TipoAtendimento 69 sets situation "T" and keeps the row's current SecaoOficina. Any
            // other type sets "R" and overwrites the section with the request's value.
            if (request.TipoAtendimento == 69)
            {
                ofiPecaGravar.Situacao = "T";
            }
            else
            {
                ofiPecaGravar.Situacao = "R";
                ofiPecaGravar.SecaoOficina = request.SecaoOficina;
            }
            // The romaneio number ties this row to the PecRomaneio record when the caller passes
            // the same number to CriarRegistroPecRomaneio.
            ofiPecaGravar.NroRequisicao = numeroRomaneio;
            ofiPecaGravar.DtaRequisicao = funcoesGerais.DataHoraBD(transaction);
            ofiPecaGravar.Vendedor = vendedor.Value;
            ofiPecaGravar.Mecanico = request.Mecanico;
            ofiPecaGravar.QtdDevolvida = 0;
            ofiPecaOSModulo.UpdateOfiPecaOS(ofiPecaGravar, transaction);
        }

        /// <summary>
        /// Altera o status da ofi_peca_solicitada para devolvida
        /// </summary>
        private void AtualizarPecaSolicitada(AlocarDevolverPecasPorOsRequest request, OfiPecaDisponivelPorOs ofiPecaDisponivel, DbTransaction transaction)
        {
            // NroLancamentoSol is used when it has a value; otherwise the piece's own
            // NroLancamento is used. For example, NroLancamentoSol null and NroLancamento 7 looks
            // up launch 7. The lookup takes the contact from request.Contato, while the stock
            // methods read it from ofiPecaDisponivel.
            var ofiPecaSolicitada = ObterOfiPecaSolicitada(request.Empresa, request.Revenda, request.Contato, ofiPecaDisponivel.NroSolicitacao, ofiPecaDisponivel.NroLancamentoSol.GetValueOrDefault(ofiPecaDisponivel.NroLancamento), transaction);
            // The situation is 5 for TipoAtendimento 69 and 9 for every other type. The row is
            // then saved by AlteraOfiPecaSolicitada in the same transaction.
            ofiPecaSolicitada.Situacao = request.TipoAtendimento == 69 ? 5 : 9;
            AlteraOfiPecaSolicitada(ofiPecaSolicitada, transaction);
        }

        /// <summary>
        /// Cria novo romaneio
        /// </summary>
        /// <param name="request">AlocarDevolverPecasPorOsRequest.</param>
        /// <param name="ofiPecaDisponivel">Lista de itens.</param>
        /// <param name="numeroRomaneio">Número do romaneio.</param>
        /// <param name="ordemImpressao">Ordem de impressão.</param>
        /// <param name="transaction">DbTransaction.</param>
        /// <exception cref="BeltaroException">Dependendo da regra de negócio, pode retornar uma exceção.</exception>
        private void CriarRegistroPecRomaneio(AlocarDevolverPecasPorOsRequest request, OfiPecaDisponivelPorOs ofiPecaDisponivel, int numeroRomaneio, int ordemImpressao, IDbTransaction transaction = null)
        {
            // The user's default printer is read through a new GerUsuarioRevendaModulo instance,
            // without the transaction. CalculaImpressora then receives it together with the item
            // code to produce the printer stored on the record.
            var impressora = new GerUsuarioRevendaModulo().AchaImpressoraPadraoUsuario(request.Empresa, request.Revenda, request.Usuario, "IMPRESSORA");

            var pecRomaneioModel = new PecRomaneioModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato,
                Romaneio = numeroRomaneio,
                Impressora = configuraRomaneioModulo.CalculaImpressora(request.Empresa, request.Revenda, impressora, ofiPecaDisponivel.ItemEstoque, transaction),
                Observacao = request.Observacao,
                ItemEstoque = ofiPecaDisponivel.ItemEstoque,
                Tipo = 'V',
                Direcao = 'R',
                Solicitante = request.Usuario,
                Quantidade = ofiPecaDisponivel.Quantidade,
                Situacao = 'A',
                NroOs = request.NroOs,
                OrdemImpressao = ordemImpressao,
                DtaRequisicao = DateTime.Now,
                NroLancamento = ofiPecaDisponivel.NroLancamento,
                TipoAtendimento = request.TipoAtendimento == 'E' ? request.TipoAtendimento : null
            };
            // transaction defaults to null; in that case null is passed to both CalculaImpressora
            // and CriaRegistroPecRomaneio.
            pecRomaneioModulo.CriaRegistroPecRomaneio(pecRomaneioModel, transaction);
        }
    }
}
