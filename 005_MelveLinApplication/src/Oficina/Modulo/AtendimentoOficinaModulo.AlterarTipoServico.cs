/*
 * Changes the service type of a workshop solicitation, decides whether a solicitation's part price
 * policy may be changed, and copies a solicitation as a debit-free one. AlterarTipoServico asks
 * for confirmation in two rounds: it first replies 208 with a yes/no dialog, and the client then
 * resends with ConfirmaAlteracao set. It then runs parameter, blocking, permission, brand,
 * order-situation and warranty checks before any write, and most failures throw a 412
 * BeltaroException. Writes run in a transaction that a method opens only when the caller passes
 * none, and it commits or rolls back only in that case. All work goes through module fields of the
 * partial class.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {

        /// <summary>
        /// Callers that pass their own dbTransaction must commit or roll it back themselves,
        /// because this method only ends a transaction it opened.
        /// </summary>
        public void AlterarTipoServico(OfiSolicitacaoTipoServicoModel request, DbTransaction dbTransaction = null)
        {

            // First round: with no answer yet, the user gets a 208 reply carrying a yes/no dialog,
            // and the request must be sent again with the answer filled in.
            if (string.IsNullOrEmpty(request.ConfirmaAlteracao))
            {
                var retornoConfirmarAlteracao = ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                     mensagem: "As peças foram valorizadas por uma política de preço.\nEsta valorização será zerada ao altera o Tipo de Serviço. Confirma alteração?"
                );
                throw new BeltaroException("Operação necessita de confirmação", "", null, StatusCodes.Status208AlreadyReported, "", retornoConfirmarAlteracao);
            }

            // Any answer other than exactly "S", such as "N" or "s", cancels with 412.
            if (request.ConfirmaAlteracao != "S")
            {
                throw new BeltaroException("Operação cancelada.", null, StatusCodes.Status412PreconditionFailed);
            }

            var listaSolicitacao = ofiSolicitacaoModulo.ObterListaOfiSolicitacao(request.Empresa, request.Revenda, request.Contato);

            // When this parameter is "S", the contact may hold only one solicitation, so a count
            // of 2 or more blocks the change.
            var paramUnicoTipoServ = ofiParametroModulo.ObterParametroOficina(request.Empresa, request.Revenda, "TIPO_SERVICO_UNICO");
            if (paramUnicoTipoServ == "S" && listaSolicitacao.Count > 1)
            {
                throw new BeltaroException("Cfe. parametrização, não é permitido incluir mais de um tipo de serviço.", null, StatusCodes.Status412PreconditionFailed);
            }

            // The description of the new type is used as a one-letter code ("E", "I", "G" or "R")
            // in the checks below and is later stored through ToChar.
            var tipoServicoNovo = ofiTipoServicoModulo.GetOfiTipoServicoOs(request.Empresa, request.Revenda, request.TipoServico).ObterDescricao();
            // A null order number fails every "nroOS > 0" test, so a contact without an order
            // follows the same path as order number 0.
            int? nroOS = ofiOrdemServicoModulo.ObterNroOs(request.Empresa, request.Revenda, request.Contato);

            var permiteAlterarTipoServico = true;
            var mostraMensagem = "";
            if (nroOS > 0)
            {
                // Only return values 1 and 2 block the change, each with its own message; any
                // other value lets it continue.
                var retCliente = moduloFuncoesGeraisOficina.BloqueioTipoServico(request.Empresa, request.Revenda, request.Contato, request.Usuario, 0, nroOS.Value, 0, 0, "", tipoServicoNovo, false);
                switch (retCliente)
                {
                    case 1:
                        permiteAlterarTipoServico = false;
                        mostraMensagem = "Para utilizar o tipo de serviço é necessário autorização. Monte um orçamento e envie para aprovação.";
                        break;
                    case 2:
                        permiteAlterarTipoServico = false;
                        mostraMensagem = "Valor superior ao permitido para a categoria. Monte um orçamento e envie para aprovação.";
                        break;
                }
            }

            if (!permiteAlterarTipoServico)
            {
                throw new BeltaroException(mostraMensagem, null, StatusCodes.Status412PreconditionFailed);
            }

            var solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao);
            if (solicitacao == null)
            {
                throw new BeltaroException("Solicitação não encontrada.", null, StatusCodes.Status412PreconditionFailed);
            }

            // Function 259 is checked for every change, while function 97 is checked only when the
            // solicitation already has a budget number.
            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 259, null))
            {
                throw new BeltaroException("Usuário não possui permissão para esta função.\r\nFunção [259].", null, StatusCodes.Status412PreconditionFailed);
            }

            if (solicitacao.NroOrcamento.HasValue && !funcoesGerais.PermissaoFuncao(request.Usuario, 97, null))
            {
                throw new BeltaroException("Usuário não possui permissão para alterar solicitação orçada. Função (97).", null, StatusCodes.Status412PreconditionFailed);
            }

            // The brand rule applies only when the dealer's brand matches the code passed to
            // VerificaMarca. It compares the stored type with the requested type and the
            // solicitation text.
            if (CNPMarcas.VerificaMarca(GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda), "VW") && !ofiSolicitacaoModulo.VerificarTipoServicoVW(solicitacao.TipoServico, request.TipoServico, solicitacao.DesSolicitacao))
            {
                throw new BeltaroException($"Por orientação da Teltara, em virtude do envio da descrição padrão de serviços para o AutoService, as regras de alteração dos tipos de serviços sofreram alterações e algumas combinações foram bloqueadas.\r\nÉ permitido a troca entre GR > CR e CR > GR, porém qualquer tipo diferente de GR e CR não pode ser permitido alterá-lo para GR ou CR (Ex: CM > CR não é permitido). As trocas entre os demais tipos não foram afetadas.", null, StatusCodes.Status412PreconditionFailed);
            }

            if (nroOS > 0)
            {
                // The returned object holds one situation per service type, and only the entry
                // that matches the new type's letter is compared. A situation above 7 blocks the
                // change. For example, new type "G" with ServicoGarantia 8 is rejected, and a
                // letter outside E/I/G/R skips the check.
                var situacoesNaoPermitidas = ofiOrdemServicoModulo.ObterSituacaoOrdemServico(request.Empresa, request.Revenda, request.Contato);

                var servicoNaoPermitido = false;
                if (tipoServicoNovo == "E" && situacoesNaoPermitidas.ServicoExterno > 7)
                {
                    servicoNaoPermitido = true;
                }
                else if (tipoServicoNovo == "I" && situacoesNaoPermitidas.ServicoInterno > 7)
                {
                    servicoNaoPermitido = true;
                }
                else if (tipoServicoNovo == "G" && situacoesNaoPermitidas.ServicoGarantia > 7)
                {
                    servicoNaoPermitido = true;
                }
                else if (tipoServicoNovo == "R" && situacoesNaoPermitidas.ServicoRevisao > 7)
                {
                    servicoNaoPermitido = true;
                }

                if (servicoNaoPermitido)
                {
                    throw new BeltaroException("Tipo de serviço já enviado para o frente de caixa", null, StatusCodes.Status412PreconditionFailed);
                }
            }

            // The warranty check runs only when the new type is "G", the AUTORIZAR_OS_GARANTIA
            // parameter is "S" and the vehicle model has a positive warranty term in months.
            if (tipoServicoNovo == "G")
            {
                var atendimento = ofiAtendimentoModulo.ObterAtendimento(request.Empresa, request.Revenda, request.Contato);
                int prazoGarantiaModelo = veiModeloModulo.ObterPrazoGarantiaModelo(request.Empresa, atendimento.Modelo);
                if (ofiParametroModulo.ObterParametroOficina(request.Empresa, request.Revenda, "AUTORIZAR_OS_GARANTIA") == "S" && prazoGarantiaModelo > 0)
                {
                    var fichaSeguimentoRequest = new ObterFichaSeguimentoRequest();
                    fichaSeguimentoRequest.Chassi = atendimento.Chassi;
                    var fichaSeguimento = ofiFichaSeguimentoModulo.ObterFichaSeguimento(fichaSeguimentoRequest);
                    // Without a first-sale date the vehicle cannot be judged out of term, so the
                    // check is skipped.
                    if (fichaSeguimento.DtaPrimeiraVenda.HasValue)
                    {
                        // The term is added in months to the first-sale date. A sale 30 months ago
                        // against a 24-month term ends before now, so approval under function 93
                        // is required.
                        if (fichaSeguimento.DtaPrimeiraVenda.Value.AddMonths(prazoGarantiaModelo) < DateTime.Now)
                        {
                            string mensagemErroAprovacao = "";
                            var solicitacaoEnviada = false;
                            var bloqueadoPermanente = false;
                            List<ItemParaAprovacaoModel> aprovacoes = new List<ItemParaAprovacaoModel>();

                            // SolicitacaoAprovada reports through its ref arguments whether the
                            // block is permanent and which message to show.
                            if (!gerAprovacaoModulo.SolicitacaoAprovada(request.Empresa, request.Revenda, request.Contato, 93, request.Usuario, ref bloqueadoPermanente, 0, 0, 0, 0, true, ref mensagemErroAprovacao))
                            {
                                // A permanent block stops the change with its message (412).
                                if (!bloqueadoPermanente)
                                {
                                    // The request item carries no quantity or price. It names
                                    // function 93 and the new type letter and holds the question
                                    // and text shown to the approver.
                                    var itemDesconto = new ItemParaAprovacaoModel()
                                    {
                                        Empresa = request.Empresa,
                                        Revenda = request.Revenda,
                                        Contato = request.Contato,
                                        Usuario = request.Usuario,
                                        Quantidade = 0,
                                        ValUnitario = 0,
                                        PercentualSolicitado = 00,
                                        TipoServicoOs = tipoServicoNovo.ToChar(),
                                        Funcao = 93,
                                        RetDesc = 0,
                                        Tipo = 'P',
                                        CodItem = 0,
                                        DesItem = "",
                                        Pergunta = "Solicitar autorização para abertura de O.S. Garantia para veículo fora do prazo de garantia?",
                                        Mensagem = $"Autorização para abertura de O.S. de garantia para o veículo chassi [{fichaSeguimento.Chassi}] placa [{fichaSeguimento.Placa}] data da venda [{fichaSeguimento.DtaPrimeiraVenda.ToString()}]"
                                    };
                                    aprovacoes.Add(itemDesconto);
                                }
                                else
                                {
                                    throw new BeltaroException(mensagemErroAprovacao ?? "", null, StatusCodes.Status412PreconditionFailed);
                                }
                            }
                            else
                            {
                                solicitacaoEnviada = true;
                            }


                            // When function 93 was not already approved, the item list goes to
                            // SolicitaAprovacaoParaItens. Holding function 93 only decides which
                            // branch sends it. Sending the request does not stop the method, and
                            // the type change continues below.
                            if (!solicitacaoEnviada)
                            {
                                if (funcoesGerais.PermissaoFuncao(request.Usuario, 93, null))
                                {
                                    solicitacaoEnviada = true;
                                    gerAprovacaoModulo.SolicitaAprovacaoParaItens(aprovacoes,
                                           93,
                                           request.Usuario);

                                }
                            }
                            if (!solicitacaoEnviada)
                            {
                                gerAprovacaoModulo.SolicitaAprovacaoParaItens(aprovacoes,
                                        93,
                                        request.Usuario);

                            }
                        }

                    }
                }
            }

            // Zero stays the stored policy when the dealer does not use part price policies.
            var idPoliticaPreco = 0;

            if (moduloFuncoesGeraisOficina.UtilizaPoliticaPrecoPecas(request.Empresa, request.Revenda))
            {
                // A policy found for the contact and requested type wins. An empty string falls
                // back to the policy set for the user.
                string parametro396 = ofiSolicitacaoModulo.ObterPoliticaPrecoPorTipo(request.Empresa, request.Revenda, request.Contato, request.TipoServico);
                if (parametro396 != "")
                {
                    idPoliticaPreco = parametro396.ToInt();
                }
                else
                {
                    idPoliticaPreco = moduloFuncoesGeraisOficina.ObterPoliticaPrecoPecaPorUsuario(request.Usuario).ToInt();
                }
            }

            // The flag records whether this call owns the transaction, so commit and rollback
            // below are skipped for a caller's transaction.
            var abriuTransacao = false;
            if (dbTransaction == null)
            {
                dbTransaction = base.DbContext.BeginTrasaction();
                abriuTransacao = true;
            }

            try
            {
                // With an order, only the payment forms for the new type's letter are removed.
                // Without one, every payment form of the contact is removed.
                if (nroOS > 0)
                {
                    ofiFormaPagamentoModulo.ExcluirFormaPagamentoPorTipoServico(request.Empresa, request.Revenda, request.Contato, nroOS.Value, tipoServicoNovo, dbTransaction);
                    ofiFormaPagamentoOsModulo.ExcluirPorTipoServico(request.Empresa, request.Revenda, nroOS.Value, tipoServicoNovo, dbTransaction);
                }
                else
                {
                    ofiFormaPagamentoModulo.ExcluirFormaPagamentoPorContato(request.Empresa, request.Revenda, request.Contato, dbTransaction);
                }
                // This step runs before the solicitation is updated, so it receives the old
                // TipoServicoOs; a missing value becomes the default char.
                fatDadoAdicionalModulo.AtualizarTotalTaxaAdicional(request.Empresa, request.Revenda, request.Contato, solicitacao.TipoServicoOs.GetValueOrDefault(), dbTransaction);

                if (nroOS > 0)
                {
                    OfiCdtModulo.AlterarTipoServicoCDT(request.Empresa, request.Revenda, nroOS.Value, request.Contato, request.NroSolicitacao, request.TipoServico, dbTransaction);
                }

                // Service and part values are recalculated for the requested type before the
                // solicitation record is saved.
                AtualizarValorServicoPorSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, request.TipoServico, dbTransaction);
                AtualizarValorPecaPorSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, request.TipoServico, dbTransaction);

                solicitacao.PoliticaPrecoPeca = idPoliticaPreco;
                //quando cliente fez alteração de tp. serv. quando solicitação já vinha de OS.
                //nao atualizava o campo tipo_os na tabz, causando erro na proxáima ocasião que se clicava em alterar solicitacao.
                solicitacao.TipoServico = request.TipoServico;
                // The previous letter must be copied before TipoServicoOs is overwritten on the
                // next line, or the old value would be lost.
                solicitacao.TipoServicoOsAnterior = solicitacao.TipoServicoOs;
                solicitacao.TipoServicoOs = tipoServicoNovo.ToChar();

                // All field changes above go to the database in this single update, inside the
                // same transaction.
                ofiSolicitacaoModulo.AlteraRegistroOfiSolicitacao(solicitacao, dbTransaction);

                if (nroOS > 0)
                {
                    // The order's own type is updated from the contact's solicitations after the
                    // solicitation has been saved.
                    ofiOrdemServicoModulo.AtualizarTipoServico(request.Empresa, request.Revenda, request.Contato, dbTransaction);
                }

                // The schedule module is built on the same DbContext and receives the same
                // transaction, so its update commits or rolls back with the rest.
                OfiProgramacaoOficinaModulo OfiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo(base.DbContext);
                OfiProgramacaoOficinaModulo.AlterarTipoServicoPorSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, request.TipoServico, dbTransaction);

                if (abriuTransacao)
                {
                    base.DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                // Any failure undoes every write made here when this call opened the transaction,
                // and the exception is then rethrown unchanged.
                if (abriuTransacao)
                {
                    base.DbContext.RollbackTransaction();
                }
                throw;
            }
        }

        /// <summary>
        /// Verificar se pode alterar a politica de preço da peça, da solicitação
        /// </summary>
        public bool PermitirAlterarPoliticaPrecoPeca(int empresa, int revenda, long contato, int nroSolicitacao, int usuario, string confirmaAlteracao, bool autoshop = false, DbTransaction dbTransaction = null)
        {
            // Returns true when the policy may change and false only when the user declines the
            // confirmation for an internal or warranty solicitation; every other refusal throws.
            var solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(empresa, revenda, contato, nroSolicitacao, dbTransaction);
            if (solicitacao == null)
            {
                throw new BeltaroException("Solicitação não encontrada.", null, StatusCodes.Status412PreconditionFailed);
            }

            // In autoshop mode the attendance situation decides the outcome: 7, 8 and 9 are
            // rejected with the reasons in the messages, and a missing attendance is also
            // rejected.
            if (autoshop)
            {
                var situacao = ofiAtendimentoModulo.ObterSituacaoDoAtendimento(empresa, revenda, contato, dbTransaction);
                if (!situacao.HasValue)
                {
                    throw new BeltaroParametrosRequestInvalidos("Atendimento não encontrado.");
                }

                if (situacao == 7)
                {
                    throw new BeltaroParametrosRequestInvalidos("Atendimento enviado ao 'Frente de Caixa', não pode alterar a política.");
                }
                else if (situacao == 8)
                {
                    throw new BeltaroParametrosRequestInvalidos("Atendimento cancelado, não pode alterar a política.");
                }
                else if (situacao == 9)
                {
                    throw new BeltaroParametrosRequestInvalidos("Atendimento encerrado, não pode alterar a política.");
                }
            }

            // Outside autoshop, a solicitation situation of 6 or more blocks the change as an
            // opened service order.
            if (!autoshop && solicitacao.Situacao >= 6)
            {
                throw new BeltaroException("Ordem de Serviço já aberta", null, StatusCodes.Status412PreconditionFailed);
            }

            // Only internal ("I") and warranty ("G") solicitations need the extra confirmation.
            // Other types go straight to the budget permission check.
            if (
                solicitacao.TipoServicoOs == 'I' ||
                solicitacao.TipoServicoOs == 'G'
            )
            {
                if (string.IsNullOrEmpty(confirmaAlteracao))
                {
                    var retornoConfirmarAlteracao = ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                         mensagem: "A solicitação selecionada é do tipo Interna ou Garantia. Confirma alteração da política de preço ?"
                    );
                    // Same two-round pattern as AlterarTipoServico: a 208 reply with the dialog,
                    // and the client sends the answer back in confirmaAlteracao.
                    throw new BeltaroException("Operação necessita de confirmação", "", null, StatusCodes.Status208AlreadyReported, "", retornoConfirmarAlteracao);
                }
                if (confirmaAlteracao != "S")
                {
                    return false;
                }
            }

            // A budgeted solicitation additionally requires function 97, even after the user has
            // confirmed.
            if (solicitacao.NroOrcamento.HasValue && !funcoesGerais.PermissaoFuncao(usuario, 97, null))
            {
                throw new BeltaroException("Usuário não possui permissão para alterar solicitação orçada. Função (97).", null, StatusCodes.Status412PreconditionFailed);
            }

            return true;
        }

        public int CriarSolicitacaoLivreDeDebito(OfiSolicitacaoPadraoModel registro, DbTransaction dbTransaction)
        {
            // The source solicitation is read with the caller's transaction, which may be null,
            // before any transaction is opened here.
            var solicitacaoDebitoCliente = ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, dbTransaction);
            if (solicitacaoDebitoCliente == null)
            {
                throw new BeltaroException("Solicitação não encontrada.", null, StatusCodes.Status412PreconditionFailed);
            }

            bool tranzAberta = false;
            int nroSolic = -1;
            if (dbTransaction == null)
            {
                dbTransaction = base.DbContext.BeginTrasaction();
                tranzAberta = true;
            }

            try
            {
                //cópia para a solicitação livro de debito  .
                solicitacaoDebitoCliente.DesSolicitacao = "SOLICITAÇÃO LIVRE DE DEBITO";
                // The loaded record is saved as a new solicitation with only its description
                // replaced, and the number returned by the create call is what this method
                // returns.
                nroSolic = ofiSolicitacaoModulo.CriaRegistroOfiSolicitacao(solicitacaoDebitoCliente, dbTransaction, null, true);

                if (tranzAberta) base.DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                // On failure the transaction is rolled back only when it was opened here, and the
                // exception propagates, so the initial -1 is never returned.
                if (tranzAberta) base.DbContext.RollbackTransaction();
                throw;
            }

            return nroSolic;
        }
    }
}
