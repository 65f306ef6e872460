/*
 * Cancels a service request (solicitação) on a workshop order, as one piece of the partial
 * workshop attendance module. The public entry method first reads the order, the dealer's brand,
 * the request and a closing parameter. It then runs validation helpers in sequence, which either
 * throw BeltaroException or, when no motive was sent, return a result asking the client to open
 * the motive tab. A 412 exception means a rule failed; a 208 exception carries a yes/no dialog
 * that the client answers and resubmits. After validation, the unlink, delete, update, queue,
 * warranty, process and closing steps share one transaction and one request object, and they are
 * committed or rolled back together, with several steps branching on the brand codes GM, FORD, VW
 * and SCA.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.CRM;

using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;

using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Mobile.Modulo;
using System;
using System.Collections.Generic;

using System.Data;



namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        #region Cancelar Solicitação Requisição
        /// <summary>
        /// Returns either a finished cancellation with a closing message or, when no motive was
        /// supplied, AbreAbaMotivos set to true; every refusal arrives as an exception. When
        /// transaction is null the method opens and owns its own.
        /// </summary>
        public RetornoCancelamentoRequisicao CancelarSolicitacaoRequisicao(OfiSolicitacaoCancelamentoRequisicao request, IDbTransaction transaction = null, ICacContatoModulo cacContato = null, IPecItemEstoqueModulo pecItemEstoqueModulo = null)
        {
            RetornoCancelamentoRequisicao retornoCancelamentoRequisicao = new RetornoCancelamentoRequisicao();
            retornoCancelamentoRequisicao.AbreAbaMotivos = false;
            retornoCancelamentoRequisicao.Mensagem = "";

            // Both collaborators are built here on the module's DbContext and are the instances
            // every later helper in this call uses, whatever the caller passed.
            cacContato = new CacContatoModulo(base.DbContext);
            pecItemEstoqueModulo = new PecItemEstoqueModulo(base.DbContext);
            
            // transacaoPropria records ownership, so the finally block only rolls back a
            // transaction this call opened. transacaoEncerrada turns true once the inner try takes
            // over commit and rollback, which keeps finally from rolling back a second time.
            var transacaoPropria = transaction == null;
            transaction ??= base.DbContext.IniciaTransacao();
            var transacaoEncerrada = false;

            try
            {

            // ordemServicoData may be null, in which case ValidacoesIniciais skips the maintenance
            // check. solicitacao is dereferenced by the helpers without a null check, so it must
            // exist.
            var ordemServicoData = this.ofiOrdemServicoModulo.ObterDadosOrdemServico(request.Empresa, request.Revenda, request.Contato, request.NroOs, transaction);
            var marcaRevenda = MelveLin.Geral.Modulos.GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);
            var solicitacao = this.ofiSolicitacaoModulo.ObterOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);

            // Read once and passed both to the initial validation and to AtualizaProcessos, so
            // both steps see the same setting.
            var encerrarOsSolicitacao = this.ofiParametroModulo.EncerrarOSPorSolicitacao(request.Empresa, request.Revenda, transaction);

            this.ValidacoesIniciaisCancelaRequisicao(request, ordemServicoData, solicitacao, marcaRevenda, encerrarOsSolicitacao, transaction);

            // Counts requests for codes "8" and "9". Exactly one blocks the cancel unless the user
            // holds function 419, while a count of 0 or 2 passes; the permission lookup is skipped
            // when the count is not one.
            if (this.ofiSolicitacaoModulo.RetornaCountSolicitacao(request.Empresa, request.Revenda, request.Contato, new List<String> { "8", "9" }, default(Int32?), true, transaction) == 1 && !funcoesGerais.PermissaoFuncao(request.Usuario, 419, transaction))
            {
                throw new BeltaroException("Não foi possível cancelar a última solicitação da ordem de serviço. O usuário não possui permissão na função <419-CANCELAR ÚLTIMA SOLICITAÇÃO DA ORDEM DE SERVIÇO>.", null, 412);
            }

            // A false result means every confirmation passed but request.Motivo is null. Nothing
            // has been written yet, so returning here lets the finally block discard an owned
            // transaction, and the client resubmits with a motive.
            if (!this.ValidacoesDoisCancelaRequisicao(request, solicitacao, transaction))
            {
                retornoCancelamentoRequisicao.AbreAbaMotivos = true;
                retornoCancelamentoRequisicao.Mensagem = "Abre Modal de Seleção Motivos";
                return retornoCancelamentoRequisicao;
            }

            // Validations and the revision lookup run before the try block, so their exceptions
            // propagate unwrapped; a transaction opened here is then rolled back in the finally block.
            var validacoesVw = this.ValidacoesTresCancelaRequisicao(request, marcaRevenda, cacContato, transaction);

            // Runs after ValidacoesTres, so a refused unlink still comes before any write. Setting
            // transacaoEncerrada right after hands the transaction to the inner try.
            var tipoRevisaoServico = this.RetornaTipoRevisaoServico(request, solicitacao, cacContato, transaction);
            transacaoEncerrada = true;

            try
            {
                // Order matters: the revision unlink and deletions run first, then the next step
                // rewrites the request row. ValidaGarantia and AtualizaProcessos receive the same
                // solicitacao object already altered by that step.
                this.ExcluiCancelaRequisicao(request, tipoRevisaoServico, marcaRevenda, pecItemEstoqueModulo, transaction);
                this.NovoContatoeGravaFilaScaniaCancelaRequisicao(request, solicitacao, validacoesVw, marcaRevenda, cacContato, transaction);
                this.ValidaGarantiaCancelaRequisicao(request, solicitacao, marcaRevenda, transaction);
                this.AtualizaProcessosCancelaRequisicao(request, solicitacao, ordemServicoData, marcaRevenda, encerrarOsSolicitacao, transaction);            
                // The closing step's text becomes the result message returned to the caller.
                retornoCancelamentoRequisicao.Mensagem = this.FechamentoOsCancelaRequisicao(request, marcaRevenda, transaction);

                // Called with no transaction argument, after the database steps and before the
                // commit; an exception here still reaches the catch and rolls back.
                new MobileAssinaturaOrdemServicoModulo().Deleta(request.Empresa, request.Revenda, request.Contato);

                // The commit is done on whichever transaction is in use, including one the caller
                // passed in.
                base.DbContext.FazCommit(transaction);
            }
            catch (Exception e)
            {
                base.DbContext.FazRollback(transaction);
                // Every failure in the write phase, including 412 rule errors from the helpers, is
                // rethrown as a 500 BeltaroException that keeps the original message and the
                // exception as inner.
                throw new BeltaroException(e, "", e.Message, new System.Diagnostics.StackTrace(true), 500);
            }

            return retornoCancelamentoRequisicao;
            }
            finally
            {
                // Reached on validation exceptions and on the early return for the motive tab,
                // when the inner try never ran.
                if (transacaoPropria && !transacaoEncerrada)
                {
                    base.DbContext.FazRollback(transaction);
                }
            }
        }

        /// <summary>
        /// Rule checks that need no user input; each failure throws a 412. Precondition:
        /// solicitacao is non-null, since its fields are read unconditionally at the
        /// standard-service check.
        /// </summary>
        private void ValidacoesIniciaisCancelaRequisicao(OfiSolicitacaoCancelamentoRequisicao request, OrdemServicoDataResult ordemServicoData, OfiSolicitacaoResultModel solicitacao, string marcaRevenda, bool encerrarOsSolicitacao, IDbTransaction transaction = null)
        {
            if (ordemServicoData != null)
            {
                // Only applies when the order was found; the request's service type is checked
                // against the order's state.
                if (!this.ordemServicoModulo.LiberaManutencao(ordemServicoData, solicitacao.TipoServicoOs))
                {
                    throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.", null, 412);
                }
            }

            if (encerrarOsSolicitacao)
            {
                // Runs only when the dealer closes orders per request. The request's invoice
                // situation is passed both as a value and as its string form, and anything
                // returned is discarded, so the effect comes from the call itself.
                this.PermiteAlterarSolSerPecScania(request.Empresa, request.Revenda, solicitacao.SituacaoNf, solicitacao.SituacaoNf.ToString(), "Solicitação");
            }

            // For GM or FORD dealers, a request of order-service type that was flagged as informed
            // at the opening of the attendance cannot be cancelled; both conditions must hold.
            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaRevenda, "GM") || MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaRevenda, "FORD"))
            {
                if (((Int32?)solicitacao.TipoServicoOs) == ((Int32)TipoRequisicaoServico.ORDEM_SERVICO) &&
                    ((Int32?)solicitacao.InformadaAtendimento) == ((Int32)InformadaAtendimento.INFORMADA_TRUE))
                {
                    throw new BeltaroException("Solicitação informada na abertura do atendimento não pode ser cancelada.", null, 412);
                }
            }

            // Standard service requests need function 920 for this user; non-standard ones skip
            // the permission lookup.
            if (((Int32?)solicitacao.SolicitacaoServPadrao) == ((Int32)SolicitacaoServPadrao.SIM) && !this.funcoesGerais.PermissaoFuncao(request.Usuario, 920, transaction))
            {
                throw new BeltaroException("Solicitação padrão não pode ser excluída. \n Para excluir uma solicitação padrão é necessário configurar a função '[920] - PERMITE MANUTENÇÃO DE SERVIÇO PADRÃO' na tela 'Configuração > Cadastros > Menus / Usuários > Usuários e Permissões'.", null, 412);
            }
        }

        /// <summary>
        /// Drives the confirmation handshake: each missing answer throws code 208 with a yes/no
        /// dialog, and the client repeats the whole call with the matching Pergunta field filled.
        /// The checks run in a fixed order, so a first call without answers only ever shows the
        /// first dialog.
        /// </summary>
        private Boolean ValidacoesDoisCancelaRequisicao(OfiSolicitacaoCancelamentoRequisicao request, OfiSolicitacaoResultModel solicitacao, IDbTransaction transaction = null)
        {

            if (String.IsNullOrEmpty(request.PerguntaConfirmaExclusao))
            {
                var config = MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo
                .PerguntaSimNao("Confirma cancelamento da solicitação?");

                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, dialogo: config);
            }

            // Any requested part, even one, blocks the cancel. These checks run after the first
            // confirmation, so the user confirms before learning of them.
            var listaSolicitacaoPeca = this.ofiPecaSolicitadaModulo.ConPecaSolicitada(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);
            if (listaSolicitacaoPeca.Count > 0)
            {
                throw new BeltaroException("A solicitação possui peças requisitadas.", null, 412);
            }

            var listaSolicitacoesServico = this.ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);
            if (listaSolicitacoesServico.Count > 0)
            {
                throw new BeltaroException("A solicitação possui serviços requisitados", null, 412);
            }

            // A count of zero for codes "6" and "7", called with this request's number, triggers
            // the second dialog, whose text warns that the order will be closed. Once
            // PerguntaConfirmaSolicitacaoOs is filled, the call proceeds.
            if (this.ofiSolicitacaoModulo.RetornaCountSolicitacao(request.Empresa, request.Revenda, request.Contato, new List<String> { "6", "7" }, solicitacao.NroSolicitacao, false, transaction) == 0 && String.IsNullOrEmpty(request.PerguntaConfirmaSolicitacaoOs))
            {
                var dialog = MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo
                .PerguntaSimNao("Como esta é a última solicitação da OS com a situação Andamento/Parado, ao cancelar a solicitação\na OS será automaticamente encerrada. Desejas prosseguir com o cancelamento da solicitação?");

                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, dialogo: dialog);
            }

            // Only null returns false; a Motivo of 0 passes here and is checked later against the
            // INF_MOTIVO_CANCEL_SOLIC parameter.
            if (request.Motivo==null)
                return false;

            return true;
        }

        /// <summary>
        /// Builds the VW-only rescheduling data; for other brands the result keeps the flag false
        /// and DataProvavel null. DataAtual comes from the local clock, not from the database.
        /// </summary>
        private ValidacoesVwCancelaSolicitacaoRequisicaoResponse ValidacoesTresCancelaRequisicao(OfiSolicitacaoCancelamentoRequisicao request, string marcaRevenda, ICacContatoModulo cacContato = null, IDbTransaction transaction = null)
        {
            var validacoesVw = new ValidacoesVwCancelaSolicitacaoRequisicaoResponse()
            {
                ContatoOriginadoAlertaOuCampanha = false,
                DataProvavel = null,
                DataAtual = DateTime.Now
            };

            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaRevenda, "VW"))
            {
                validacoesVw.ContatoOriginadoAlertaOuCampanha = cacContato.GetContatoOriginadoAlertaOuCampanha(request.Empresa, request.Revenda, request.Contato, transaction);
                this.ValidacoesQuatroCancelaRequisicao(request, validacoesVw.ContatoOriginadoAlertaOuCampanha);

                // An explicit new-contact date wins over the period, and default(DateTime) is
                // treated like null.
                if (request.DataPrevisaoNovoContato != null && request.DataPrevisaoNovoContato != default)
                {
                    validacoesVw.DataProvavel = request.DataPrevisaoNovoContato.GetValueOrDefault();
                }
                else if (request.PeriodoEnvioProspeccao > 0 && request.TipoPeriodoEnvioProspeccao > 0)
                {
                    // Period units are 1 days, 2 weeks and 3 months. For example, period 3 with
                    // type 2 gives DataAtual plus 21 days, and with type 3 it gives three months
                    // later. Any other type leaves DataProvavel null, and a null period or type
                    // fails the > 0 test above.
                    switch (request.TipoPeriodoEnvioProspeccao)
                    {
                        case 1: validacoesVw.DataProvavel = validacoesVw.DataAtual.AddDays(request.PeriodoEnvioProspeccao.GetValueOrDefault()); break;
                        case 2: validacoesVw.DataProvavel = validacoesVw.DataAtual.AddDays(7 * request.PeriodoEnvioProspeccao.GetValueOrDefault()); break;
                        case 3: validacoesVw.DataProvavel = validacoesVw.DataAtual.AddMonths(request.PeriodoEnvioProspeccao.GetValueOrDefault()); break;
                    }
                }
            }
            return validacoesVw;
        }

        private void ValidacoesQuatroCancelaRequisicao(OfiSolicitacaoCancelamentoRequisicao request, Boolean contatoOriginadoAlertaOuCampanha)
        {
            // For contacts from an alert or campaign, both period fields must have values. Only
            // HasValue is checked, so a value of 0 passes here even though the date calculation
            // then skips it.
            if (contatoOriginadoAlertaOuCampanha &&
                        (!request.PeriodoEnvioProspeccao.HasValue ||
                         !request.TipoPeriodoEnvioProspeccao.HasValue))
            {
                throw new BeltaroException("Obrigatório informar o(s) seguinte(s) campo(s): \r\n Enviar para prospecção em", null, 412);
            }

            // Motivo is already non-null here because ValidacoesDois returns false on null; a 0
            // motive is refused only when the parameter equals "S".
            if (this.ofiParametroModulo.ObterParametroOficina(request.Empresa, request.Revenda, "INF_MOTIVO_CANCEL_SOLIC") == "S" &&
                request.Motivo == 0)
            {
                throw new BeltaroException("É necessário informar o Motivo de Cancelamento da Solicitação devido a marcação do parâmetro [Informar Motivo no Cancelamento da Solicitação] em Oficina - Parâmetros, aba [Atendimento].", null, 412);
            }
        }

        /// <summary>
        /// Returns the revision type to unlink, or 0 when there is none.
        /// </summary>
        private Int32 RetornaTipoRevisaoServico(OfiSolicitacaoCancelamentoRequisicao request, OfiSolicitacaoResultModel solicitacao, ICacContatoModulo cacContato = null, IDbTransaction transaction = null)
        {
            var tipoRevisaoServico = (Int32)0;

            // The request's own positive revision type is used directly, with no conflict check.
            if (solicitacao.TipoRevisaoServico > 0)
            {
                tipoRevisaoServico = solicitacao.TipoRevisaoServico.GetValueOrDefault();
            }
            else
            {
                // Otherwise the contact's revision type is taken: if another request already
                // carries a revision, cancelling is refused; else the contact is unlinked from it.
                tipoRevisaoServico = cacContato.ObterTipoRevisaoServico(request.Empresa, request.Revenda, request.Contato, transaction);

                if (tipoRevisaoServico > 0 && this.ofiSolicitacaoModulo.ExisteRegistroTipoRevisaoServico(request.Empresa, request.Revenda, request.Contato, transaction))
                {
                    throw new BeltaroException("Esse Atendimento/O.S. possui um revisão lançada,\r\nnão é possível desvincular o contato no ciclo de\r\nvida automaticamente. Se for necessário acesse a\r\ntela de Ciclo de Vida e realize o procedimento\r\npela opção de desvincular contato.", null, 412);
                }
            }
            return tipoRevisaoServico;
        }

        private void ExcluiCancelaRequisicao(OfiSolicitacaoCancelamentoRequisicao request, Int32 tipoRevisaoServico, string marcaRevenda, IPecItemEstoqueModulo pecItemEstoqueModulo = null, IDbTransaction transaction = null)
        {

            // Unlinks the contact from the periodic-maintenance record only for a positive
            // revision type.
            if (tipoRevisaoServico > 0)
            {
                this.ofiFichaPeriodicosModulo.DesvincularContatoFichaPeriodicos(request.Empresa, request.Revenda, request.Contato, tipoRevisaoServico, transaction);
            }

            Boolean excluirSolicitacao = false;

            // Deletion depends on brand: VW deletes the request's parts, SCA deletes its services
            // and then its parts, and other brands delete nothing here.
            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaRevenda, "VW"))
            {
                excluirSolicitacao = true;
            }

            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaRevenda, "SCA"))
            {
                excluirSolicitacao = true;

                // The model is pre-confirmed with ConfirmaExclusao "S", so the delete helper is
                // called as already answered.
                OfiServicoSolicitadoExcModel ofiServicoSolicitadoExcModel = new OfiServicoSolicitadoExcModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    NroSolicitacao = request.NroSolicitacao,
                    NroLancamento = 1,
                    Usuario = request.Usuario,
                    ConfirmaExclusao = "S"
                };

                this.ExcluirServicoPorSolicitacao(ofiServicoSolicitadoExcModel, transaction);
            }

            if (excluirSolicitacao)
            {
                OfiPecaSolicitadaExcModel ofiPecaSolicitadaExcModel = new OfiPecaSolicitadaExcModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    NroSolicitacao = request.NroSolicitacao,
                    NroLancamento = 1,
                    Usuario = request.Usuario,
                    ConfirmaExclusao = "S"
                };

                this.ExcluirPecaPorSolicitacao(ofiPecaSolicitadaExcModel, transaction, pecItemEstoqueModulo);
            }
        }

        private void NovoContatoeGravaFilaScaniaCancelaRequisicao(OfiSolicitacaoCancelamentoRequisicao request, OfiSolicitacaoResultModel solicitacao, ValidacoesVwCancelaSolicitacaoRequisicaoResponse dadosValidacoes, string marcaRevenda, ICacContatoModulo cacContato = null, IDbTransaction transaction = null)
        {

            // Mutates the request loaded at the start, and the caller later passes this same
            // object to the warranty and process steps. The situation goes back to SOLICITADA and
            // the budget link is cleared.
            solicitacao.NroOrcamento = null;
            solicitacao.Situacao = (Int32)SituacaoSolicitacao.SOLICITADA;

            if (dadosValidacoes.DataProvavel != null)
            {
                // Overwrites the probable date only when the VW calculation produced one,
                // otherwise keeping the stored date; a null motive likewise keeps the stored one.
                solicitacao.DtaProvavel = dadosValidacoes.DataProvavel;
            }
            if (request.Motivo != null)
            {
                solicitacao.MotivoCancelamento = request.Motivo;
            }
            // The exclusion timestamp uses the database clock, unlike DataAtual in ValidacoesTres.
            solicitacao.DtaExclusao = this.funcoesGerais.DataHoraBD(transaction);
            if (dadosValidacoes.ContatoOriginadoAlertaOuCampanha)
            {
                // 'P' is set for alert or campaign contacts; for others the existing value is left
                // as is.
                solicitacao.StatusReparoPend = 'P';
            }
            this.ofiSolicitacaoModulo.AlteraRegistroOfiSolicitacao(solicitacao, transaction);

            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaRevenda, "VW"))
            {
                // A new VW contact is opened only for an explicit date on a contact not from an
                // alert or campaign. A date derived from the period is stored on the request but
                // opens no contact.
                if (request.DataPrevisaoNovoContato != null && request.DataPrevisaoNovoContato != default
                    && !dadosValidacoes.ContatoOriginadoAlertaOuCampanha)
                {
                    cacContato.NovoContatoReparoPend(new CacContatoReparoPendenteParametros
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        NroSolicitacao = request.NroSolicitacao,
                        DataContato = request.DataPrevisaoNovoContato.GetValueOrDefault(),
                        CodigoUsuario = request.Usuario
                    }, transaction);
                }
            }

            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaRevenda, "SCA"))
            {
                // For SCA dealers the cancellation is queued for sending with Acao 2, Evento 'R'
                // and zeroed item fields, inside the same transaction as the other writes.
                this.scaOsEnviarService.GravaFilaOSEnviar(new ScaOsEnviarRequest
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    NroOs = request.NroOs,
                    Acao = 2,
                    NroSolicitacao = request.NroSolicitacao,
                    NroLancamento = 0,
                    Evento = 'R',
                    DesItemEstoque = "",
                    ItemEstoquePub = "",
                    Quantidade = 0
                }, transaction);
            }
        }
        #endregion

    }
}
