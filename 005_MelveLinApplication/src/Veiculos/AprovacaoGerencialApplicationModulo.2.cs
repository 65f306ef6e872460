/*
 * Handles manager rejection and approval of vehicle sale proposals through two request/response
 * entry points. Both run every lookup and validation first. Each question to the user is raised as
 * a BeltaroException carrying a dialog whose InformacoesComplementares.Campo names the request
 * field the client must fill and resend; "S" goes on and other answers cancel. Only after all
 * questions pass is a transaction opened with DbContext.IniciaTransacao; every write shares it,
 * and any exception rolls it back and is rethrown. The dealership's brand code from
 * GerRevendaModulo.ObterDadosMarca selects brand-specific incoming-order, e-commerce and
 * SalesForce side effects.
 */
using MelveLin.Application.Veiculos.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.DTO.Models.Fabrica.Chrysler;
using MelveLin.DTO.Models.Fabrica.Ford;
using MelveLin.DTO.Models.Fabrica.ObreBex;
using MelveLin.DTO.Models.Fabrica.Zentemex;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado.AprovacaoGerencialProposta;
using MelveLin.DTO.Requests.Veiculo.Proposta.AprovacaoGerencial;
using MelveLin.DTO.Responses.Veiculo.Proposta.AprovacaoGerencial;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Financeiro.Compartilhado;
using MelveLin.Financeiro.Modulos;
using MelveLin.GestaoMateriaisConsumo.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulo;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using MelveLin.Veiculo;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using MelveLin.VeiculoCompartilhado.Service;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using VeiModeloModulo = MelveLin.Veiculo.Modulo.VeiModeloModulo;
using MelveLin.Utils.CNPComponentes;
using static MelveLin.Utils.ContextRequest;

namespace MelveLin.Application.Veiculos;

public partial class AprovacaoGerencialApplicationModulo
{
    /// <summary>
    /// Action name produced by AvaliarAcaoRejeicao and compared in ExecutaRejeicao. The chosen name
    /// is also passed as an argument to RejeitarPropostaModulo.RejeitarProposta.
    /// </summary>
    private const string ACAO_REJEICAO_DEVOLVER = "DEVOLVER";
    /// <summary>
    /// The other action name, which finishes the contact. RejeitarProposta adds REABRIR_PROPOSTA to
    /// the response only for DEVOLVER, never for this one.
    /// </summary>
    private const string ACAO_REJEICAO_FECHAR = "FECHAR";

    /// <summary>
    /// A call may end early with a confirmation dialog; the client then repeats the same request
    /// with one more question field filled, until every check passes. Everything before the
    /// transaction only reads data, so these early exits leave nothing half written. The
    /// related-proposal set is decided on the first pass and returned on the second, so both passes
    /// must see the same proposal number.
    /// </summary>
    public RejeitarPropostaResponse RejeitarProposta(RejeitarPropostaRequest request)
    {
        var parametrosVeiculoModulo = new VeiParametroModulo(DbContext);
        // Dealership parameters. QueChecklist selects the checklist questionnaire, and
        // ObrigarVendaPerdida decides in AvaliarAcaoRejeicao whether a lost-sale reason is
        // mandatory.
        VeiParametroGeralModel parametrosVeiculo = parametrosVeiculoModulo.ObterVeiParametro(request.Empresa, request.Revenda);
        GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(DbContext);
        // Brand data; its Marca code gates the incoming-order check here and the e-commerce check
        // inside AvaliarAcaoRejeicao.
        var dadosmarca = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda);
        // Computed once for the main proposal and copied into every ExecutarRejeicaoModel, so
        // related proposals inherit it. It also switches on the reason-code handling in
        // AvaliarAcaoRejeicao and VerificarMotivoCancelamentoIncomingOrder.
        bool cancelaIncomingOrder = VerificaCancelarIncomingOrder(request.Empresa, request.Revenda, request.Proposta, dadosmarca.Marca);
        var VeiPropostaModulo = new VeiPropostaModulo(DbContext);
        // A missing proposal fails with status 412 before any dialog, so no question is ever asked
        // about a proposal that does not exist.
        VeiPropostaModel veiProposta = VeiPropostaModulo.GetVeiProposta(request.Empresa, request.Revenda, request.Proposta)
            ?? throw new BeltaroException("Proposta não encontrada!", statusCode: 412);
        var veiVeiculoModulo = new VeiVeiculoModulo(DbContext);
        // The vehicle lookup may return null; ValidarVeiculoOutraRevenda then skips its question.
        var veiVeiculo = veiVeiculoModulo.ObterVeiculo(request.Empresa, veiProposta.Veiculo);

        // Runs before the action is evaluated, so the branch question is asked before a missing
        // action or lost-sale reason is reported.
        ValidarVeiculoOutraRevenda(request, veiProposta, veiVeiculo);
        (string acaoRejeicao, string orientacao, int motivo, string subtipoRetorno, bool cancelarEcommerce) = AvaliarAcaoRejeicao(request, parametrosVeiculo, dadosmarca, cancelaIncomingOrder, veiProposta);

        // This may rewrite motivo to -1 or 0 and returns free-text reason when needed. It must run
        // after AvaliarAcaoRejeicao, which sets the initial reason code.
        var motivoCancelamentoIncomingOrder = VerificarMotivoCancelamentoIncomingOrder(request, cancelaIncomingOrder, ref motivo);

        // The checklist prompt is asked only while no answer has been given. A "S" answer later
        // lets ExcluirChecklistVeiculo delete the checklist inside the transaction.
        if (string.IsNullOrEmpty(request.PerguntaExcluirChecklistVeiculo))
        {
            // A null QueChecklist becomes questionnaire 0. When a checklist answer exists this
            // throws a yes/no dialog, so later requests must carry PerguntaExcluirChecklistVeiculo
            // to get past. An answer other than "S" continues without deleting anything.
            VerificaExistenciaChecklistVeiculo(request.Empresa, veiProposta.Veiculo, parametrosVeiculo.QueChecklist ?? 0);
        }

        // Rejection runs in two passes. The first pass finds related proposals and asks the user
        // about them. The second pass receives the same set back, serialised, in
        // PropostasRelacionadas. If the user answers anything other than "S", the set stays empty
        // and only the main proposal is rejected.
        HashSet<int> propostasRelacionadas = new HashSet<int>();
        // An empty answer marks the first pass, when the chain is built and possibly offered to
        // the user.
        if (string.IsNullOrEmpty(request.PerguntaRejeitarTodasPropostasRelacionadas))
        {
            // Collects readable chain text that is only placed in the dialog message.
            StringBuilder cadeiaPropostas = new();
            // Called with a null transaction because none has been opened yet. The set is filled
            // in place and always gains the main proposal first.
            ListarCadeiaDePropostasRelacionadas(request.Empresa, request.Revenda, request.Proposta, propostasRelacionadas, cadeiaPropostas, VeiPropostaModulo, null);
            // Example: proposal 10 with derived proposals 11 and 12 gives the set {10, 11, 12},
            // Count 3, and the message shows [3]. A proposal with nothing derived gives Count 1
            // and no question, and the loop below then rejects that single proposal.
            if (propostasRelacionadas.Count > 1)
            {
                BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Existe(m) [{propostasRelacionadas.Count}] proposta(s) originada(s) a partir da proposta [{request.Proposta}]. Deseja rejeitá-la(s) também?\n{cadeiaPropostas}");
                // The set is serialised into the dialog so the client can send it back unchanged
                // in PropostasRelacionadas. The second pass uses that list rather than walking the
                // chain again.
                dialogo.InformacoesComplementares = new { Campo = "PerguntaRejeitarTodasPropostasRelacionadas", PropostasRelacionadas = SerializaParametro(propostasRelacionadas) };
                // No transaction is open yet, so this exit needs no rollback.
                throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogo);
            }
        }
        else if (request.PerguntaRejeitarTodasPropostasRelacionadas == "S")
        {
            // An "S" answer with no list is refused instead of falling back to rejecting only the
            // main proposal.
            if (string.IsNullOrWhiteSpace(request.PropostasRelacionadas))
                throw new InvalidOperationException("Nenhuma proposta relacionada foi informada.");

            try
            {
                // Replaces the empty set with the one decoded from the first pass, which includes
                // the main proposal because the walk added it first.
                propostasRelacionadas = DeserializaParametro<HashSet<int>>(request.PropostasRelacionadas);
            }
            catch
            {
                // Base64 and JSON errors both land here, and the inner exception detail is not
                // carried into the new exception.
                throw new InvalidOperationException("Propostas relacionadas são inválidas.");
            }
        }

        // Opened only after every dialog check, so the rejection loop, the follow-up steps and the
        // commit all share it.
        var transaction = DbContext.IniciaTransacao();
        try
        {
            // The related set includes the original proposal itself, so the loop already covers it
            // and the else branch would only repeat it.
            if (propostasRelacionadas.IsAny())
            {
                // HashSet order is not guaranteed, so related proposals may be processed in any
                // order. Each call writes its own history entry and calls the shared rejection.
                foreach (var proposta in propostasRelacionadas)
                {
                    // Every related proposal is closed against the main proposal's contact, not
                    // its own contact.
                    ExecutaRejeicao(request, new ExecutarRejeicaoModel()
                    {
                        Proposta = proposta,
                        Contato = veiProposta.Contato,
                        AcaoRejeicao = acaoRejeicao,
                        Subtipo = subtipoRetorno[0],
                        Orientacao = orientacao,
                        Motivo = motivo,
                        OutroMotivo = motivoCancelamentoIncomingOrder,
                        CancelarIncomingOrder = cancelaIncomingOrder
                    }, transaction);
                }
            }
            else
            {
                // Reached when the set is empty, which happens when the user answered something
                // other than "S" to the related-proposals question.
                ExecutaRejeicao(request, new ExecutarRejeicaoModel()
                {
                    Proposta = veiProposta.Proposta,
                    Contato = veiProposta.Contato,
                    AcaoRejeicao = acaoRejeicao,
                    Subtipo = subtipoRetorno[0],
                    Orientacao = orientacao,
                    Motivo = motivo,
                    OutroMotivo = motivoCancelamentoIncomingOrder,
                    CancelarIncomingOrder = cancelaIncomingOrder
                }, transaction);
            }

            // These follow-up steps use the main proposal only, and they share the transaction so
            // that a failure rolls back every rejection.
            CancelarEcommerceDrabetix(request, veiProposta, cancelarEcommerce, transaction);
            // Acts only on the main proposal number, and only when the workshop parameter
            // AtendAutomatico is "S".
            CancelarOsAcessorios(request.Empresa, request.Revenda, request.Proposta, transaction);
            // Deletes the checklist only when the request answered "S"; otherwise nothing is
            // changed.
            ExcluirChecklistVeiculo(request, parametrosVeiculo.QueChecklist ?? 0, veiProposta.Veiculo, transaction);
            // A single commit after all proposals and follow-up steps succeed.
            DbContext.FazCommit(transaction);
        }
        catch (Exception)
        {
            // Any failure, including a BeltaroException from the incoming-order cancellation,
            // undoes every rejection made so far in the loop.
            DbContext.FazRollback(transaction);
            // A bare throw keeps the original exception and its stack trace for the caller.
            throw;
        }

        var response = new RejeitarPropostaResponse
        {
            Info = new[] { "Proposta(s) rejeitada(s) com sucesso" }
        };

        // The client is told to reopen the proposal after a "return to seller" rejection.
        if (acaoRejeicao == ACAO_REJEICAO_DEVOLVER)
        {
            // Sent only for DEVOLVER; a FECHAR rejection returns only the success message.
            response.AcoesAdicionais = new[] { "REABRIR_PROPOSTA" };
        }

        return response;
    }
    /// <summary>
    /// A null request, a null AcaoRejeicao or a null AcaoRejeitar all produce the same 412 error.
    /// </summary>
    private void ValidarAcaoRejeicao(RejeitarPropostaRequest request)
    {
        if (request?.AcaoRejeicao?.AcaoRejeitar == null)
        {
            throw new BeltaroException("AcaoRejeicao deve ser informado", statusCode: 412);
        }
    }

    /// <summary>
    /// Maps action code 0 to DEVOLVER with subtype "N", and code 1 to FECHAR with subtype "P". When
    /// an incoming order will be cancelled, motivo -1 means "no reason selected yet".
    /// </summary>
    private (string, string, int, string, bool) AvaliarAcaoRejeicao(RejeitarPropostaRequest request, VeiParametroGeralModel parametrosVeiculo, GerRevendaDadosMarcaModel dadosmarca, bool cancelaIncomingOrder, VeiPropostaModel veiProposta)
    {
        // These defaults are returned unchanged when AcaoRejeitar is neither 0 nor 1: empty
        // action, empty orientation, reason 0, empty subtype and no e-commerce cancellation.
        var acaoRejeicao = "";
        var orientacao = "";
        var motivo = 0;
        var subtipoRetorno = "";
        var cancelarEcommerce = false;

        // Must run before AcaoRejeitar is read below, because it guarantees AcaoRejeicao is not
        // null.
        ValidarAcaoRejeicao(request);

        // Code 0 returns the proposal to the seller.
        if (request.AcaoRejeicao.AcaoRejeitar == 0)
        {
            acaoRejeicao = ACAO_REJEICAO_DEVOLVER;
            // This text becomes the history entry written by ExecutaRejeicao, after the prefix
            // "PROPOSTA DEVOLVIDA: ".
            orientacao = request.AcaoRejeicao.DescricaoRejeicao;
            if (cancelaIncomingOrder)
            {
                // Returning never carries a lost-sale reason, so with a pending incoming order the
                // reason lookup starts from -1. When that lookup finds nothing, the user is asked
                // to type a description.
                motivo = -1;
            }
            // ExecutaRejeicao receives only the first character of this string, as
            // SubTipoProvidencia of the history entry.
            subtipoRetorno = "N";
        }
        else if (request.AcaoRejeicao.AcaoRejeitar == 1)
        {
            // The lost-sale reason is mandatory only when the dealership parameter requires it.
            // Otherwise closing may proceed without it.
            if ((int?)parametrosVeiculo.ObrigarVendaPerdida == (int)'S' && request.AcaoRejeicao.MotivoVendaPerdida == null)
            {
                // Raised before any action is set, so nothing else in this method runs without the
                // reason.
                throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Motivo da Venda Perdida"), statusCode: 412);
            }
            // FECHAR also makes ExecutaRejeicao finish the contact and cite the proposal number in
            // the history text.
            acaoRejeicao = ACAO_REJEICAO_FECHAR;
            subtipoRetorno = "P";
            orientacao = request.AcaoRejeicao.DescricaoRejeicao;
            if (cancelaIncomingOrder)
            {
                // Example: lost-sale reason 7 gives motivo 7.
                // VerificarMotivoCancelamentoIncomingOrder later replaces it with the
                // incoming-order code linked to reason 7.
                if (request.AcaoRejeicao.MotivoVendaPerdida != null)
                    motivo = (int)request.AcaoRejeicao.MotivoVendaPerdida;
                else
                    motivo = -1;
            }
            // The e-commerce cancellation is considered only for this brand code and only when
            // closing, never when returning.
            if (dadosmarca.Marca == "NISS")
            {
                // True only when the brand parameter UtilizaEcommerce is "S" and the proposal has
                // a vehicle.
                cancelarEcommerce = VerificaCancelarEcommerceDrabetix(request.Empresa, request.Revenda, veiProposta.Veiculo);
            }
        }

        // The caller deconstructs this tuple by position, so element order must match its
        // declaration there.
        return (acaoRejeicao, orientacao, motivo, subtipoRetorno, cancelarEcommerce);
    }

    /// <summary>
    /// Same check as RealizaPerguntaVeiculoOutraRevenda on the approval side, using the same
    /// PerguntaVeiculoOutraRevenda field.
    /// </summary>
    private static void ValidarVeiculoOutraRevenda(RejeitarPropostaRequest request, VeiPropostaModel veiProposta, VeiVeiculoModel veiVeiculo)
    {
        // Asked only when the vehicle exists and its origin branch differs from the proposal's
        // branch.
        if (veiVeiculo != null && veiProposta.Revenda != veiVeiculo.RevendaOrigem)
        {
            // No answer yet, so the question is raised; an "S" answer lets the request continue.
            if (string.IsNullOrEmpty(request.PerguntaVeiculoOutraRevenda))
            {
                var dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Veículo pertence a filial nr. [{veiVeiculo.RevendaOrigem}]");
                dialogo.InformacoesComplementares = new { Campo = "PerguntaVeiculoOutraRevenda" };
                throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogo);
            }
            else if (request.PerguntaVeiculoOutraRevenda != "S")
                throw new BeltaroException("Operação cancelada!", statusCode: 412);
        }
    }

    /// <summary>
    /// Resolves the lost-sale reason to the incoming-order reason code. 0 means the reason has no
    /// mapped code, and -1 means no reason was found; in both cases the user must type a
    /// description. A typed description turns -1 into 0, so code 0 always travels with text.
    /// </summary>
    private string VerificarMotivoCancelamentoIncomingOrder(RejeitarPropostaRequest request, bool cancelaIncomingOrder, ref int motivoCancelamentoIncomingOrder)
    {
        // Empty text is returned when no incoming order is cancelled, and motivo is then left
        // untouched.
        string outroMotivoCancelamentoIncomingOrder = "";
        if (cancelaIncomingOrder)
        {
            var gerMotivoModulo = new GerMotivoModulo(DbContext);
            // Looks up the reason code produced by AvaliarAcaoRejeicao, which is -1 when no
            // lost-sale reason was given.
            GerMotivoModel motivo = gerMotivoModulo.BuscaDetalhesMotivo(request.Empresa, request.Revenda, motivoCancelamentoIncomingOrder);
            // A found reason without a mapped incoming-order code also yields 0.
            motivoCancelamentoIncomingOrder = motivo == null ? -1 : motivo.MotivoIncomingOrder;

            // Code 0: the reason exists but has no linked incoming-order code, so a typed
            // description is needed.
            if (motivoCancelamentoIncomingOrder == 0)
            {
                // Only a null description raises the prompt; the dialog's Campo tells the client
                // which field to fill.
                if (request.IncomingOrder?.MotivoCancelamento == null)
                {
                    var dialogo = ConfiguracoesComunsDeDialogo.DialogoOk("Informe o Motivo do Cancelamento do Incoming Order.");
                    dialogo.InformacoesComplementares = new { Campo = "MotivoCancelamento" };
                    throw new BeltaroException("Motivo do Cancelamento", dialogo: dialogo);
                }
                // The typed text becomes OutroMotivo, passed with code 0 to
                // IncomingOrderModulo.CancelarIncomingOrder.
                outroMotivoCancelamentoIncomingOrder = request.IncomingOrder.MotivoCancelamento;
            }
            else if (motivoCancelamentoIncomingOrder == -1)
            {
                // Same prompt condition as above; the dialog text instead says that no linked
                // reason was found.
                if (request.IncomingOrder?.MotivoCancelamento == null)
                {
                    var dialogo = ConfiguracoesComunsDeDialogo.DialogoOk("Não foi encontrado nenhum motivo de Cancelamento do Incoming Order vinculado ao motivo selecionado. Digite a descrição do cancelamento.");
                    dialogo.InformacoesComplementares = new { Campo = "MotivoCancelamento" };
                    throw new BeltaroException("Motivo do Cancelamento", dialogo: dialogo);
                }
                outroMotivoCancelamentoIncomingOrder = request.IncomingOrder.MotivoCancelamento;
                // Example: code -1 with the typed text "CLIENTE DESISTIU" leaves this method with
                // code 0 and that text.
                if (!string.IsNullOrEmpty(outroMotivoCancelamentoIncomingOrder))
                {
                    motivoCancelamentoIncomingOrder = 0;
                }
            }
        }

        // Callers use this as OutroMotivo; motivo was already updated through the ref parameter.
        return outroMotivoCancelamentoIncomingOrder;
    }

    /// <summary>
    /// Looks the answer up again inside the transaction instead of reading the IdRespostaCheckList
    /// sent in the dialog, so it deletes whichever answer exists at this point.
    /// </summary>
    private void ExcluirChecklistVeiculo(RejeitarPropostaRequest request, long idQuestionario, string veiculo, IDbTransaction transaction = null)
    {
        if (request.PerguntaExcluirChecklistVeiculo == "S")
        {
            var checkRespostaModulo = new FatCheckRespostaModulo(DbContext);
            var idRespostaCheckList = checkRespostaModulo.ObterResposta(request.Empresa, idQuestionario, veiculo, transaction);
            if (idRespostaCheckList != null)
            {
                // The nullable id is cast to long only after the null check above.
                ExcluirCheckList((long)idRespostaCheckList, transaction);
            }
        }
    }

    /// <summary>
    /// Counterpart of GravarOsAcessoario in approval; both act only when the workshop parameter
    /// AtendAutomatico is "S".
    /// </summary>
    private void CancelarOsAcessorios(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
    {
        var ParametrosOficina = new OfiParametroModulo(DbContext);
        // The char is compared through int?, so a null AtendAutomatico never equals 'S' and the
        // step is skipped.
        if ((int?)ParametrosOficina.ObterRegistroOfiParametro(empresa, revenda, transaction).AtendAutomatico == (int)'S')
        {
            new LdvAcessorioPropostaModulo(DbContext).ExcluirTodosAcessorios(empresa, revenda, proposta, transaction);
        }
    }

    /// <summary>
    /// Always records an e-commerce check-in for the vehicle. A rejection status '6' is added only
    /// when the latest status is not already 6, which avoids a duplicate.
    /// </summary>
    private void CancelarEcommerceDrabetix(RejeitarPropostaRequest request, VeiPropostaModel veiProposta, bool cancelarEcommerceDrabetix, IDbTransaction transaction = null)
    {
        // When the flag is false nothing happens. AvaliarAcaoRejeicao sets it only when closing,
        // for the e-commerce brand.
        if (cancelarEcommerceDrabetix)
        {
            var nisEcommerceStatusModulo = new NisEcommerceStatusModulo(DbContext);
            // The latest status sequence is found by contact, and its order status decides below
            // whether a new status entry is written.
            long lastSequence = nisEcommerceStatusModulo.UltimaSequenciaStsEcom(request.Empresa, request.Revenda, veiProposta.Contato, transaction);
            int? lastOrderstatus = nisEcommerceStatusModulo.ObterOrderStatus(request.Empresa, request.Revenda, lastSequence, transaction);
            // The check-in record is written before the status test and does not depend on it.
            new VeiVeiculoModulo(DbContext).InserirRegistroECommerce(request.Empresa, request.Revenda, veiProposta.Veiculo, TipoRegistroECommerce.CheckIn, transaction);
            // Comparing int? with decimal lifts both to decimal?, and a null status is not equal
            // to 6, so a missing status also leads to a new entry.
            if (lastOrderstatus != (decimal)6)
            {
                // Order id of the contact's reservation, stored on the new status entry.
                string orderStatusId = new NisEcommerceReservaModulo(DbContext).ObterOrderStatus(request.Empresa, request.Revenda, veiProposta.Contato, transaction);
                nisEcommerceStatusModulo.CriaRegistroNisEcommerceStatus(new NisEcommerceStatusModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    OrderId = orderStatusId,
                    Mensagem = "Aprovação Gerencial da Proposta - Rejeição de proposta",
                    StatusEnvio = '6',
                    Contato = veiProposta.Contato
                }, transaction);
            }
        }
    }

    /// <summary>
    /// Incoming-order cancellation applies only to VW dealerships with the parameter "S" and a
    /// logged order whose first record has a positive proposal number.
    /// </summary>
    private bool VerificaCancelarIncomingOrder(int empresa, int revenda, int proposta, string marca)
    {
        // Only this brand code can lead to incoming-order cancellation; any other code returns
        // false without querying.
        if (marca == "VW")
        {
            var vwbParametroModulo = new VwbParametroModulo(DbContext);
            // Read as a string, and only exactly "S" enables the feature.
            string utilizaIncomingOrder = vwbParametroModulo.ObterCampo<string>("UTILIZA_INCOMING_ORDER", empresa, revenda);

            if (utilizaIncomingOrder == "S")
            {
                var vwbLogIncomingOrderModulo = new VwbLogIncomingOrderModulo(DbContext);
                // ToList materialises the result so the emptiness check and First do not enumerate
                // the source twice.
                var registrosIncomingOrder = vwbLogIncomingOrderModulo.PesquisarRegistro(empresa, revenda, proposta, "P", "", null).ToList();

                // Only the first record is inspected; a proposal number of 0 or less there means
                // no cancellation.
                if (registrosIncomingOrder.IsAny() && registrosIncomingOrder.First().Proposta > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool VerificaCancelarEcommerceDrabetix(int empresa, int revenda, string veiculo)
    {
        var ParametrosDrabetix = new NisParametroModulo(DbContext);
        // Both conditions must hold, and a null parameter compares unequal to 'S'.
        if ((int?)ParametrosDrabetix.UtilizaEcommerce(empresa, revenda) == (int)'S' && !string.IsNullOrEmpty(veiculo))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs only on the first pass, before any transaction exists.
    /// </summary>
    private void VerificaExistenciaChecklistVeiculo(int empresa, string veiculo, long idQuestionario)
    {
        // Created with the parameterless constructor and queried without a transaction, unlike the
        // instance used for deletion later.
        var checkRespostaModulo = new FatCheckRespostaModulo();
        var idRespostaCheckList = checkRespostaModulo.ObterResposta(empresa, idQuestionario, veiculo);
        // Raises the question only when an answer exists; otherwise rejection continues without
        // asking.
        if (idRespostaCheckList != null)
        {
            BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Deseja excluir Check List do Veículo ?");
            // The serialised id goes to the client with the dialog, but ExcluirChecklistVeiculo
            // does not read it back.
            dialogo.InformacoesComplementares = new { Campo = "PerguntaExcluirChecklistVeiculo", IdRespostaCheckList = SerializaParametro(idRespostaCheckList) };
            throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogo);
        }
    }

    /// <summary>
    /// Closing finishes the contact, and returning reopens it for the seller. The contact must then
    /// still exist, because a history entry is written from its data.
    /// </summary>
    private void ExecutaRejeicao(RejeitarPropostaRequest request, ExecutarRejeicaoModel model, IDbTransaction transaction = null)
    {
        // Uses the contact in the model, which for related proposals is the main proposal's
        // contact.
        CacContatoModulo cacContatoModulo = new CacContatoModulo(DbContext);
        // Closing finishes the contact. This must happen before the contact is read back below so
        // that its closing date is set.
        if (model.AcaoRejeicao == ACAO_REJEICAO_FECHAR)
            cacContatoModulo.FinalizaContato(request.Empresa, request.Revenda, model.Contato, null, true, transaction);
        // The two actions exclude each other, so at most one contact update runs per call.
        if (model.AcaoRejeicao == ACAO_REJEICAO_DEVOLVER)
            cacContatoModulo.AtualizarContatoDevolucaoPropostaRejeitada(request.Empresa, request.Revenda, model.Contato, transaction);

        // Read after the update so the history entry sees the new state, including the closing
        // date and UsuarioEncaminhadoOriginal.
        CacContatoModel cacContatoModel = cacContatoModulo.ObterDetalheCacContato(request.Empresa, request.Revenda, model.Contato, transaction)
            ?? throw new BeltaroException("Contato não encontrado!", statusCode: 412);

        var ParametrosVeiculo = new VeiParametroModulo(DbContext);
        // Re-read inside the transaction on every call, so looping over related proposals repeats
        // this query.
        VeiParametroGeralModel parametrosVeiculo = ParametrosVeiculo.ObterVeiParametro(request.Empresa, request.Revenda, transaction);
        // Fields shared by both actions. Subtipo is the first character from AvaliarAcaoRejeicao:
        // "N" for returning and "P" for closing.
        CacProvidenciaCompletaModel cacProvidenciaModel = new()
        {
            Empresa = request.Empresa,
            Revenda = request.Revenda,
            Contato = model.Contato,
            Providencia = 0,
            Usuario = ContextUser().ToInt(),
            FormaContato = parametrosVeiculo.FormaContato,
            SubTipoProvidencia = model.Subtipo,
            AtivoPassivo = 'P',
            UsuarioEncaminhado = cacContatoModel.UsuarioEncaminhadoOriginal
        };

        if (model.AcaoRejeicao == ACAO_REJEICAO_FECHAR)
        {
            // Closing builds a 'F' entry dated with the contact's closing date and carrying the
            // lost-sale reason.
            cacProvidenciaModel.TipoProvidencia = 'F';
            // For closing, this relies on FinalizaContato having just set the closing date. Value
            // throws if it is still null.
            cacProvidenciaModel.DtaProvidencia = cacContatoModel.DtaFechamento.Value;
            // Example: proposal 11 with orientation "PRECO" gives "CANCELAMENTO DA PROPOSTA
            // NR.[11]: PRECO".
            cacProvidenciaModel.DesProvidencia = $"CANCELAMENTO DA PROPOSTA NR.[{model.Proposta}]: {model.Orientacao}";
            // This is the lost-sale reason from the request, not the incoming-order code held in
            // model.Motivo.
            cacProvidenciaModel.Motivo = request.AcaoRejeicao.MotivoVendaPerdida;
            cacProvidenciaModel.AgendaTipoProv = 'T';
        }

        if (model.AcaoRejeicao == ACAO_REJEICAO_DEVOLVER)
        {
            // Returning dates the entry with the current time and stores no reason.
            cacProvidenciaModel.TipoProvidencia = 'C';
            cacProvidenciaModel.DtaProvidencia = DateTime.Now;
            cacProvidenciaModel.DesProvidencia = "PROPOSTA DEVOLVIDA: " + model.Orientacao;
            cacProvidenciaModel.Motivo = null;
        }

        // Set the same way for both actions, just before saving.
        cacProvidenciaModel.PossibilidadeFechar = 0;
        // Saved in the caller's transaction, so a later failure removes this entry too.
        new CacProvidenciaModulo(DbContext).CriaRegistroCacProvidencia(cacProvidenciaModel, transaction);

        // The shared rejection request below gets the same ContextUser user and the same lost-sale
        // reason as the history entry, plus the FI integration type computed from the dealership
        // parameters.
        var rejeitarPropostaModulo = new RejeitarPropostaModulo(DbContext);
        // The shared rejection uses request.Proposta even when ExecutaRejeicao is running for a
        // related proposal. Only the history entry and the Salesforce cancel use model.Proposta.
        rejeitarPropostaModulo.RejeitarProposta(new MelveLin.DTO.Requests.VeiculoCompartilhado.RejeitarPropostaRequest()
        {
            Empresa = request.Empresa,
            Revenda = request.Revenda,
            Proposta = request.Proposta,
            Usuario = ContextUser().ToInt(),
            IntegracaoFI = new AprovacaoGerencialPropostaModulo().ObterTipoIntegracaoFi(request.Empresa, parametrosVeiculo.ChaveFib, parametrosVeiculo.UsaIntegracaoAvonale),
            Motivo = request.AcaoRejeicao.MotivoVendaPerdida,
            Concessionaria = "",
            FormaContato = null,
            GerarProvidencia = false
        }, true, model.AcaoRejeicao, transaction);

        // Set only when VerificaCancelarIncomingOrder found a logged incoming order for the main
        // proposal.
        if (model.CancelarIncomingOrder)
        {
            // A non-empty result from the cancellation is an error message and aborts the whole
            // transaction.
            string resultCancelaIncomingOrder = new IncomingOrderModulo(DbContext).CancelarIncomingOrder(request.Empresa, request.Revenda, request.Proposta, model.Motivo, model.OutroMotivo, transaction);
            // An empty string means success. The 412 error thrown otherwise is caught by
            // RejeitarProposta, which rolls everything back.
            if (!string.IsNullOrEmpty(resultCancelaIncomingOrder))
                throw new BeltaroException(resultCancelaIncomingOrder, statusCode: 412);
            // Runs only after the incoming-order cancellation succeeded, and uses the proposal of
            // this call.
            CancelarSalesForce(request.Empresa, request.Revenda, model.Proposta, transaction);
        }
    }

    /// <summary>
    /// Approval gathers all validations and confirmation dialogs before opening the transaction.
    /// Only incoming-order, e-commerce and Salesforce side effects and the GMA records are written
    /// inside it.
    /// </summary>
    public AprovarPropostaResponse AprovarProposta(AprovarPropostaRequest request)
    {
        // Collects alerts from the open-OS check and the GMA step; it is returned only after the
        // commit.
        AprovarPropostaResponse response = new();
        int usuario = ContextUser().ToInt();
        var veiPropostaModulo = new VeiPropostaModulo(DbContext);
        // A missing proposal stops approval with 412 before any check or question.
        var dadosProposta = veiPropostaModulo.GetVeiProposta(request.Empresa, request.Revenda, request.Proposta)
            ?? throw new BeltaroException("Proposta não encontrada", statusCode: 412);

        var aprovacaoGerencialModulo = new AprovacaoGerencialModulo(DbContext);
        // Sale value data. Its Veiculo drives the delivery-schedule and profit checks.
        var dadosValorVenda = aprovacaoGerencialModulo.ObterValorVenda(request.Empresa, request.Revenda, request.Proposta, request.Negociacao);
        var clienteModulo = new FatClienteModulo(DbContext);
        // Contact data supplies the client for the politically-exposed check, the accessory
        // service and the vehicle reservation.
        var dadosContato = clienteModulo.ConsultaContatoClienteNome(request.Empresa, request.Revenda, dadosProposta.Contato);

        // The first check. It throws without a dialog, so no answer field can get past it.
        VerificaPessoaPoliticamenteExposta(dadosContato, clienteModulo, usuario);
        // Also throws without a dialog when a required delivery schedule is missing.
        VerificaNecessidadeAgendamentoEntrega(request, dadosProposta, dadosValorVenda);

        var veiVeiculoModulo = new VeiVeiculoModulo(DbContext);
        // May be null. The branch question, the duplicate-vehicle checks and the open-OS block
        // each skip when it is.
        var dadosVeiculo = veiVeiculoModulo.ObterDadosVeiculoAprovacaoProposta(request.Empresa, dadosProposta.Veiculo);
        VeiPropostaVeiculoModulo propostaVeiculoModulo = new(DbContext);
        // Proposal vehicle row. It supplies the model for the profit check and the fallback
        // new/used flag.
        var propostaVeiculo = propostaVeiculoModulo.ObterVeiPropostaVeiculo(request.Empresa, request.Revenda, request.Proposta);

        // The profit check runs before the other-branch question, so its approval request may
        // appear first.
        SolicitaAprovacaoLucroAbaixoPermitido(request, usuario, dadosProposta, aprovacaoGerencialModulo, dadosValorVenda, dadosVeiculo, propostaVeiculo);

        RealizaPerguntaVeiculoOutraRevenda(request, dadosProposta, dadosVeiculo);
        // Throws without a dialog when the user lacks the function required by the sale type.
        VerificaPermissaoFuncaoAprovacaoGerencial(usuario, dadosProposta);
        RealizaPerguntaClienteNaoPerteceAreaAtuacaoRevenda(request, aprovacaoGerencialModulo);
        // Two duplicate-vehicle questions, each with its own answer field.
        VerificaDadosVeiculo(dadosVeiculo, veiVeiculoModulo, dadosProposta, request);
        GerRevendaModulo revendaModulo = new GerRevendaModulo(DbContext);
        // May add open-OS alerts to the response, and returns the new/used flag used by the
        // incoming-order steps.
        char veiculoNovoUsado = VerificaSituacaoVeiculo(dadosVeiculo, veiVeiculoModulo, request, usuario, dadosProposta, propostaVeiculo, response);
        var dadosMarca = revendaModulo.ObterDadosMarca(request.Empresa, request.Revenda);
        // Must run before the transaction, because it may raise the dialog asking for payment type
        // and agent.
        bool utilizaIncomingOrder = VerificaAgenteFinanceiro(request, dadosProposta, veiculoNovoUsado, dadosMarca.Marca);

        // Every confirmation has been given by this point, so any exception from here on rolls
        // everything back.
        var transaction = DbContext.IniciaTransacao();
        try
        {
            // Creates the automatic accessory service first when the workshop parameter requires
            // it.
            GravarOsAcessoario(request, usuario, dadosProposta, dadosContato.Cliente, transaction);
            // Writes GMA request and quotation records only when the GMA parameter enables them.
            RealizaProcessoEmpenhoGma(request, response, usuario, veiPropostaModulo, transaction);
            // Re-read inside the transaction. The same parameters feed the integration type, the
            // reservation and the e-commerce step.
            var parametros = new VeiParametroModulo(DbContext).ObterVeiParametro(request.Empresa, request.Revenda, transaction);
            int tipoIntegracaoFi = new AprovacaoGerencialPropostaModulo().ObterTipoIntegracaoFi(request.Empresa, parametros.ChaveFib, parametros.UsaIntegracaoAvonale);

            // Core approval of the requested negotiation, with the FI integration type computed
            // just above.
            new AprovacaoGerencialPropostaModulo(DbContext).AprovarProposta(new AprovarPropostaModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Proposta = request.Proposta,
                Negociacao = request.Negociacao,
                Usuario = usuario
            }, tipoIntegracaoFi, transaction);

            // Receives the flag from VerificaAgenteFinanceiro, which already demanded the payment
            // data before the transaction.
            CadastrarIncomingOrder(request, dadosProposta, veiculoNovoUsado, utilizaIncomingOrder, transaction);
            RealizaProcessoSalesForceChr(request, dadosProposta, dadosMarca, parametros, dadosContato, usuario, transaction);
            // Ford is also updated inside RealizaProcessoSalesForceChr, so the Ford order is set
            // to "Approved" twice.
            AtualizaSalesForceFord(request, dadosMarca.Marca, transaction);
            // Writes e-commerce records only for the e-commerce brand code.
            AvaliarEcommerceDrabetix(request, dadosProposta, veiVeiculoModulo, dadosMarca.Marca, parametros, transaction);
            DbContext.FazCommit(transaction);
            // Returned only after a successful commit, carrying any alerts added by the checks.
            return response;
        }
        catch
        {
            // Any failure after the transaction opened, including those from the brand-specific
            // steps, undoes every write made in this approval.
            DbContext.FazRollback(transaction);
            throw;
        }
    }

    /// <summary>
    /// The reservation runs only when Chrysler Salesforce is not used. With ReservaProcessos the
    /// end time extends the current reservation. For example, an end at 10:00 plus
    /// TempoReservaAprovada 24 gives 10:00 the next day.
    /// </summary>
    private void RealizaProcessoSalesForceChr(AprovarPropostaRequest request, VeiPropostaModel dadosProposta, GerRevendaDadosMarcaModel dadosmarca, VeiParametroGeralModel parametrosVeiculo, ClienteNomeModel dadosContato, int usuario, IDbTransaction transaction = null)
    {
        // UtilizaSalesForceChr short-circuits, so its parameter is read only for the two brand
        // codes it tests.
        bool utilizaSalesForceChr = UtilizaSalesForceChr(request, dadosmarca.Marca, transaction);
        VeiVeiculoModulo veiVeiculoModulo = new VeiVeiculoModulo(DbContext);
        if (!utilizaSalesForceChr)
        {
            // Example: TempoMaximoReserva 48 reserves the vehicle from now until the same time two
            // days later.
            VeiVeiculoReservaModel reserva = new()
            {
                Empresa = request.Empresa,
                Veiculo = dadosProposta.Veiculo,
                ClienteReserva = dadosContato.Cliente,
                EmpresaVendedorReserva = request.Empresa,
                RevendaVendedorReserva = request.Revenda,
                VendedorReserva = dadosProposta.Vendedor,
                DtaReserva = DateTime.Now,
                DtaFimReserva = DateTime.Now.AddHours(parametrosVeiculo.TempoMaximoReserva),
                ObservacaoReserva = null,
                Reservado = 'S'
            };
            // With ReservaProcessos "S", the end time is recalculated from the existing
            // reservation. A null existing end falls back to now.
            if ((int?)parametrosVeiculo.ReservaProcessos == (int)'S')
            {
                var reservaReal = veiVeiculoModulo.ObterDadosReserva(request.Empresa, dadosProposta.Veiculo, transaction);
                // Throws if no reservation row is found, since reservaReal is used unchecked.
                reserva.DtaFimReserva = (reservaReal.DtaFimReserva ?? DateTime.Now).AddHours(parametrosVeiculo.TempoReservaAprovada ?? 0);
            }
            // Writes the reservation in both cases; only its end time differs.
            veiVeiculoModulo.AtualizarDadosReserva(reserva, transaction);
            // The history row records TempoReservaAprovada as the hours added and the approving
            // user.
            if ((int?)parametrosVeiculo.ReservaProcessos == (int)'S')
            {
                new VeiHistoricoReservaModulo(DbContext).CriarRegistro(new VeiHistoricoReservaModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Veiculo = dadosProposta.Veiculo,
                    DataAlteracao = DateTime.Now,
                    Usuario = usuario,
                    HorasAcresc = parametrosVeiculo.TempoReservaAprovada,
                    Alteracao = "Proposta Aprovada Gerencialmente"
                }, transaction);
            }
        }
        // Runs whether or not the reservation block ran.
        AtualizaSalesForceFord(request, dadosmarca.Marca, transaction);
    }

    private void ProcessaRetornoPropostas(AprovarPropostaRequest request, GmaParametroModel gmaParametro, IEnumerable<VeiRetornoPropostaModel> retornoProposta, int usuario, VeiPropostaModulo veiPropostaModulo, IDbTransaction transaction = null)
    {
        // Every quotation line is for one unit.
        const int quantidade = 1;
        GmaSolicitacaoModulo gmaSolicitacaoModulo = new GmaSolicitacaoModulo(DbContext);
        // Numbers come from BuscaProximoNumero by table and column name, each call taking the next
        // free number.
        GmaSolicitacaoModel gmaSolicitacaoModel = new()
        {
            NroSolicitacao = _funcoesGerais.BuscaProximoNumero(1, 1, "GMA_SOLICITACAO", "NRO_SOLICITACAO"),
            Empresa = request.Empresa,
            Revenda = request.Revenda,
            Usuario = usuario,
            Departamento = new FatVendedorModulo(DbContext).ObterDepartamento(request.Empresa, request.Revenda, usuario, transaction),
            TipoGeracao = 'M'
        };
        // The request is created before the quotation, which stores the request number.
        gmaSolicitacaoModulo.CriaRegistroGmaSolicitacao(gmaSolicitacaoModel, transaction);
        GmaCotacaoModel gmaCotacaoModel = new()
        {
            Cotacao = _funcoesGerais.BuscaProximoNumero(1, 1, "GMA_COTACAO", "COTACAO"),
            Comprador = usuario,
            Situacao = '1',
            Obrigatoriedade = '0',
            DtaAbertura = DateTime.Now,
            NroSolicitacao = gmaSolicitacaoModel.NroSolicitacao,
            CriadoApollo = 'S'
        };
        new GmaCotacaoModulo(DbContext).CriaRegistroGmaCotacao(gmaCotacaoModel, transaction);
        GmaMateriaisConsumoEmpModulo gmaMateriaisConsumoEmpModulo = new GmaMateriaisConsumoEmpModulo(DbContext);
        GmaMateriaisConsumoRevModulo gmaMateriaisConsumoRevModulo = new GmaMateriaisConsumoRevModulo(DbContext);
        GmaSolicitacaoMaterialModulo gmaSolicitacaoMaterialModulo = new GmaSolicitacaoMaterialModulo(DbContext);
        GmaCotacaoMaterialModulo gmaCotacaoMaterialModulo = new GmaCotacaoMaterialModulo(DbContext);
        // Shared counter that increments once per return, so the request line and the quotation
        // line with the same number refer to the same material.
        int lancamento = 0;
        foreach (var retorno in retornoProposta)
        {
            var consumoEmpModulo = new GmaMateriaisConsumoEmpModulo(DbContext);
            // Materials are matched by the return's description text.
            var listaMateriais = consumoEmpModulo.ListarMateriais(retorno.DesTipoRetorno, transaction);
            int registroMaterial = 0;
            // No match: a new material is created for the description, filed under the GMA
            // parameter's group, subgroup and category.
            if (!listaMateriais.IsAny())
            {
                // Uses the request's company, unlike the fixed arguments used for the request and
                // quotation numbers.
                registroMaterial = _funcoesGerais.BuscaProximoNumero(request.Empresa, 1, "GMA_MATERIAIS_CONSUMO_EMP", "MATERIAL");
                GmaMateriaisConsumoEmpModel materialEmp = new GmaMateriaisConsumoEmpModel()
                {
                    Material = registroMaterial,
                    Descricao = retorno.DesTipoRetorno,
                    EmpresaItem = request.Empresa,
                    Grupo = Convert.ToInt32(gmaParametro.Grupo),
                    SubGrupo = Convert.ToInt32(gmaParametro.SubGrupo),
                    Categoria = Convert.ToInt32(gmaParametro.Categoria),
                    DtaCadastro = DateTime.Now,
                    Situacao = 'A',
                    ApresentacaoSolicitacao = "UN",
                    ApresentacaoCompra = "UN",
                    TipoCadastro = 'M',
                    ItemEstoque = registroMaterial
                };
                // Company-level material first, then its branch-level row with zero quantities and
                // zero cost.
                gmaMateriaisConsumoEmpModulo.CriaRegistroGmaMateriaisConsumoEmp(materialEmp, transaction);
                GmaMateriaisConsumoRevModel materialRev = new GmaMateriaisConsumoRevModel
                {
                    Material = registroMaterial,
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    QtdContabil = 0,
                    QtdRequisitada = 0,
                    Custo = 0
                };
                gmaMateriaisConsumoRevModulo.CriaRegistroGmaMateriaisConsumoRev(materialRev, transaction);
            }
            else
                registroMaterial = listaMateriais.First();

            lancamento++;
            GmaSolicitacaoMaterialBaseModel gmaSolicitacaoMaterialModel = new()
            {
                NroSolicitacao = gmaSolicitacaoModel.NroSolicitacao,
                Material = registroMaterial,
                Lancamento = lancamento
            };
            // Looked up by request number, material and line. An existing row is updated;
            // otherwise a new one is created with Situacao 6.
            var registroGmaSolicitacaoMaterial = gmaSolicitacaoMaterialModulo.ObterRegistroGmaSolicitacaoMaterial(gmaSolicitacaoMaterialModel, transaction);
            if (registroGmaSolicitacaoMaterial == null)
            {
                registroGmaSolicitacaoMaterial = new()
                {
                    NroSolicitacao = gmaSolicitacaoModel.NroSolicitacao,
                    Material = registroMaterial,
                    Lancamento = lancamento,
                    Situacao = 6
                };
                gmaSolicitacaoMaterialModulo.CriaRegistroGmaSolicitacaoMaterial(registroGmaSolicitacaoMaterial, transaction);
            }
            else
                gmaSolicitacaoMaterialModulo.AlteraRegistroGmaSolicitacaoMaterial(registroGmaSolicitacaoMaterial, gmaSolicitacaoMaterialModel, transaction);

            GmaCotacaoMaterialBaseModel gmaCotacaoMaterialModel = new()
            {
                Material = registroMaterial,
                Lancamento = lancamento,
                Cotacao = gmaCotacaoModel.Cotacao
            };
            // Same create-or-update rule for the quotation line.
            var registroGmaCotacaoMaterial = gmaCotacaoMaterialModulo.ObterRegistroGmaCotacaoMaterial(gmaCotacaoMaterialModel, transaction);
            if (registroGmaCotacaoMaterial == null)
            {
                // New quotation line, priced from the return value with 0 for null. Example:
                // ValRetorno 1500 gives one unit at 1500.
                registroGmaCotacaoMaterial = new()
                {
                    Material = registroMaterial,
                    Lancamento = lancamento,
                    Cotacao = gmaCotacaoModel.Cotacao,
                    Apresentacao = "UN",
                    Quantidade = quantidade,
                    ValorUnitario = (decimal)(retorno.ValRetorno ?? 0)
                };
                gmaCotacaoMaterialModulo.CriaRegistroGmaCotacaoMaterial(registroGmaCotacaoMaterial, transaction);
            }
            else
                gmaCotacaoMaterialModulo.AlteraRegistroGmaCotacaoMaterial(registroGmaCotacaoMaterial, gmaCotacaoMaterialModel, transaction);

            // The proposal links are rewritten on every iteration with the same request number.
            gmaSolicitacaoMaterialModulo.AtualizarSolicitacaoMaterialAprovacaoPropostaGerencial(gmaSolicitacaoModel.NroSolicitacao, registroMaterial, lancamento, gmaCotacaoModel.Cotacao, retorno.ValRetorno, transaction);
            gmaSolicitacaoModulo.AtualizarDadosProposta(request.Empresa, request.Revenda, request.Proposta, DateTime.Now, gmaSolicitacaoModel.NroSolicitacao, transaction);
            veiPropostaModulo.AtualizarNroSolicitacao(request.Empresa, request.Revenda, request.Proposta, gmaSolicitacaoModel.NroSolicitacao, transaction);
        }
    }

    /// <summary>
    /// Runs only when the GMA parameter UtilizaEmpenho is "S"; otherwise approval continues with no
    /// GMA records.
    /// </summary>
    private void RealizaProcessoEmpenhoGma(AprovarPropostaRequest request, AprovarPropostaResponse response, int usuario, VeiPropostaModulo veiPropostaModulo, IDbTransaction transaction = null)
    {
        GmaParametroModulo gmaParametroModulo = new GmaParametroModulo();
        GmaParametroModel gmaParametro = gmaParametroModulo.ObterRegistroGmaParametro(transaction);
        // A missing parameter record gives null, which never equals 'S'.
        if ((int?)gmaParametro?.UtilizaEmpenho == (int)'S')
        {
            IEnumerable<VeiRetornoPropostaModel> retornoProposta = new VeiRetornoModulo(DbContext).ListarRetornoProposta(request.Empresa, request.Revenda, request.Proposta, transaction);
            // Only a null list gives the alert. An empty list goes on to ProcessaRetornoPropostas,
            // which then creates the request and quotation with no lines.
            if (retornoProposta == null)
            {
                response.Alerts.Add("Não há lançamentos de F&I para proposta.");
            }
            else
            {
                ProcessaRetornoPropostas(request, gmaParametro, retornoProposta, usuario, veiPropostaModulo, transaction);
            }
        }
    }

    /// <summary>
    /// Derives the new/used flag and, when the branch blocks sales of vehicles with an open
    /// internal OS, applies that block.
    /// </summary>
    private char VerificaSituacaoVeiculo(DadosVeiculoAprovacaoPropostaModel dadosVeiculo, VeiVeiculoModulo veiVeiculoModulo, AprovarPropostaRequest request, int usuario, VeiPropostaModel dadosProposta, VeiPropostaVeiculoModel propostaVeiculo, AprovarPropostaResponse response)
    {
        // Falls back to the proposal's vehicle flag when the stock vehicle has none, using '\0'
        // when both are missing. '\0' matches neither block rule.
        char novoUsado = string.IsNullOrEmpty(dadosVeiculo?.NovoUsado) ? (propostaVeiculo?.NovoUsado ?? '\0') : dadosVeiculo.NovoUsado[0];
        // This flag is both tested below and returned to the caller.
        var veiculoNovoUsado = novoUsado;
        // Branch record holding the two block flags tested next.
        GerRevendaCompleto dadosRevenda = new GerRevendaModulo(DbContext).ObterGerRevenda(request.Empresa, request.Revenda);
        // Example: a used vehicle 'U' with BloqVendaVeicUsadoOsInt "S" runs the check; 'U' with
        // only the new-vehicle flag set does not.
        if (dadosVeiculo != null && (
                (veiculoNovoUsado == 'U' && (int?)dadosRevenda.BloqVendaVeicUsadoOsInt == (int)'S') ||
                (veiculoNovoUsado == 'N' && (int?)dadosRevenda.BloqVendaVeicNovoOsInt == (int)'S')
            ))
        {
            (bool tudoOk, IList<string> alerta) = veiVeiculoModulo.VerificarOsInternaAberta(new RequestConfimarVendaModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Proposta = request.Proposta,
                Usuario = usuario,
            }, new VeiVeiculoModel()
            {
                NovoUsado = veiculoNovoUsado,
                Veiculo = dadosProposta.Veiculo,
                Chassi = dadosVeiculo.Chassi
            }, dadosRevenda, new FatVendedorModulo(DbContext).ObterNomeVendedorAtivo(request.Empresa, request.Revenda, dadosProposta.Vendedor).Usuario, dadosProposta.Contato, 823, 824);
            // Alerts are added even when the check then fails and throws.
            response.Alerts.AddRange(alerta);
            // The availability check on the vehicle situation runs before the open-OS result is
            // acted on.
            veiVeiculoModulo.VerificarVeiculoDisponivelVenda(request.Empresa, dadosVeiculo.Situacao);
            // The message tells the user which branch parameters cause the block.
            if (!tudoOk)
                throw new BeltaroException("Proposta não pode ser aprovada pois o veículo possui Ordem de Serviço aberta, conforme marcação dos parâmetros \n[Bloquear Venda de Veículo Novo com O.S] e [Bloquear Venda de Veículo Usado com O.S] em Configuração - Cadastros - Empresas e Revendas, aba [Parâmetros], subaba [Geral].", statusCode: 412);
        }
        // Feeds VerificaAgenteFinanceiro and CadastrarIncomingOrder.
        return veiculoNovoUsado;
    }

    private void VerificaDadosVeiculo(DadosVeiculoAprovacaoPropostaModel dadosVeiculo, VeiVeiculoModulo veiVeiculoModulo, VeiPropostaModel dadosProposta, AprovarPropostaRequest request)
    {
        // Both duplicate checks need stock vehicle data, so they are skipped when it is missing.
        if (dadosVeiculo != null)
        {
            FatMovimentoVeiculoModulo fatMovimentoVeiculoModulo = new FatMovimentoVeiculoModulo(DbContext);
            FinTituloModulo finTituloModulo = new FinTituloModulo(DbContext);
            // Order matters: the paid-to-manufacturer question is asked before the longer-in-stock
            // one.
            VerificaVeiculosPagos(dadosVeiculo, veiVeiculoModulo, dadosProposta, request, finTituloModulo, fatMovimentoVeiculoModulo);
            ValidaVeiculosAntigosEstoque(dadosVeiculo, veiVeiculoModulo, dadosProposta, request, finTituloModulo, fatMovimentoVeiculoModulo);
        }
    }

    /// <summary>
    /// Each of the two duplicate-vehicle checks has its own question field. Once answered "S", the
    /// whole check is skipped; any other answer cancels.
    /// </summary>
    private void VerificaVeiculosPagos(DadosVeiculoAprovacaoPropostaModel dadosVeiculo, VeiVeiculoModulo veiVeiculoModulo, VeiPropostaModel dadosProposta, AprovarPropostaRequest request, FinTituloModulo finTituloModulo, FatMovimentoVeiculoModulo fatMovimentoVeiculoModulo)
    {
        if (string.IsNullOrEmpty(request.PerguntaExisteOutroVeiculoIgualPagoMontadora))
        {
            // Called with the same arguments as the longer-in-stock check, so both questions draw
            // from the same list.
            IEnumerable<CaracteristicasOutrosVeiculosIguaisModel> listaVeiculoIguais = veiVeiculoModulo.ListarOutrosVeiculosIguais(request.Empresa, request.Revenda, request.Proposta, dadosProposta.Veiculo, dadosVeiculo.DtaCompraFabrica);
            if (listaVeiculoIguais.IsAny())
            {
                // The first matching item throws its question, so at most one vehicle is cited per
                // pass.
                foreach (CaracteristicasOutrosVeiculosIguaisModel item in listaVeiculoIguais)
                {
                    RealizaPerguntaOutroVeiculoIgualPago(item, dadosVeiculo, request, finTituloModulo, fatMovimentoVeiculoModulo, dadosProposta);
                }
            }
        }
        else if (request.PerguntaExisteOutroVeiculoIgualPagoMontadora != "S")
            throw new BeltaroException("Operação cancelada!", statusCode: 412);
    }

    private void RealizaPerguntaOutroVeiculoIgualPago(CaracteristicasOutrosVeiculosIguaisModel item, DadosVeiculoAprovacaoPropostaModel dadosVeiculo, AprovarPropostaRequest request, FinTituloModulo finTituloModulo, FatMovimentoVeiculoModulo fatMovimentoVeiculoModulo, VeiPropostaModel dadosProposta)
    {
        // The message cites the other vehicle, but the paid-title lookup uses the movement of this
        // proposal's own vehicle.
        if (dadosVeiculo.Modelo == item.Modelo && dadosVeiculo.Cor == item.Cor && dadosVeiculo.Pacote == item.Pacote && dadosVeiculo.Opcionais == item.Opcionais && dadosVeiculo.AnoFabricacao == item.AnoFabricacao && dadosVeiculo.AnoModelo == item.AnoModelo)
        {
            // Operation of this proposal's vehicle movement. Null means no movement, and no
            // question is asked.
            var operacao = fatMovimentoVeiculoModulo.ObterOperacaoMovimento(request.Empresa, request.Revenda, dadosProposta.Veiculo);
            if (operacao != null)
            {
                // The question is raised only when that operation has a financial title.
                if (finTituloModulo.ExisteTituloOperacao(request.Empresa, request.Revenda, (long)operacao))
                {
                    BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Existe um outro veículo [{item.Veiculo}] com as mesmas características(Modelo, Catálogo, Cor, Opcionais, Ano Fabricação e Ano Modelo) e que foi pago à montadora." + " Confirma a aprovação da proposta mesmo assim?");
                    dialogo.InformacoesComplementares = new { Campo = "PerguntaExisteOutroVeiculoIgualPagoMontadora" };
                    throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogo);
                }
            }
        }
    }

    private void ValidaVeiculosAntigosEstoque(DadosVeiculoAprovacaoPropostaModel dadosVeiculo, VeiVeiculoModulo veiVeiculoModulo, VeiPropostaModel dadosProposta, AprovarPropostaRequest request, FinTituloModulo finTituloModulo, FatMovimentoVeiculoModulo fatMovimentoVeiculoModulo)
    {
        if (string.IsNullOrEmpty(request.PerguntaExisteOutroVeiculoIgualMaisTempoEstoque))
        {
            // Passing the factory purchase date limits the list to vehicles in stock longer than
            // this one.
            IEnumerable<CaracteristicasOutrosVeiculosIguaisModel> listaVeiculoIguais = veiVeiculoModulo.ListarOutrosVeiculosIguais(request.Empresa, request.Revenda, request.Proposta, dadosProposta.Veiculo, dadosVeiculo.DtaCompraFabrica);
            if (listaVeiculoIguais.IsAny())
            {
                foreach (var item in listaVeiculoIguais)
                {
                    // Uses the same matching and title test as
                    // RealizaPerguntaOutroVeiculoIgualPago; only the message and answer field
                    // differ.
                    RealizaPerguntaExisteOutroVeiculoIgual(dadosProposta, request, item, dadosVeiculo, finTituloModulo, fatMovimentoVeiculoModulo);
                }
            }
        }
        else if (request.PerguntaExisteOutroVeiculoIgualMaisTempoEstoque != "S")
            throw new BeltaroException("Operação cancelada!", statusCode: 412);

    }

    private void RealizaPerguntaExisteOutroVeiculoIgual(VeiPropostaModel dadosProposta, AprovarPropostaRequest request, CaracteristicasOutrosVeiculosIguaisModel item, DadosVeiculoAprovacaoPropostaModel dadosVeiculo, FinTituloModulo finTituloModulo, FatMovimentoVeiculoModulo fatMovimentoVeiculoModulo)
    {
        // All six characteristics must match exactly, and a difference in any one of them skips
        // the vehicle.
        if (dadosVeiculo.Modelo == item.Modelo
            && dadosVeiculo.Cor == item.Cor
            && dadosVeiculo.Pacote == item.Pacote
            && dadosVeiculo.Opcionais == item.Opcionais
            && dadosVeiculo.AnoFabricacao == item.AnoFabricacao
            && dadosVeiculo.AnoModelo == item.AnoModelo)
        {
            var operacao = fatMovimentoVeiculoModulo.ObterOperacaoMovimento(request.Empresa, request.Revenda, dadosProposta.Veiculo);
            if (operacao != null)
            {
                if (finTituloModulo.ExisteTituloOperacao(request.Empresa, request.Revenda, (long)operacao))
                {
                    BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Existe um outro veículo [{item.Veiculo}] com as mesmas características(Modelo, Catálogo, Cor, Opcionais, Ano Fabricação e Ano Modelo) e que está há mais tempo em estoque." + " Confirma a aprovação da proposta mesmo assim?");
                    dialogo.InformacoesComplementares = new { Campo = "PerguntaExisteOutroVeiculoIgualMaisTempoEstoque" };
                    throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogo);
                }
            }
        }
    }

    private void RealizaPerguntaClienteNaoPerteceAreaAtuacaoRevenda(AprovarPropostaRequest request, AprovacaoGerencialModulo aprovacaoGerencialModulo)
    {
        // Checked on every pass. The question appears only when the client's municipality is
        // outside the area.
        bool clientePertenceAreaAtuacaoRevenda = aprovacaoGerencialModulo.ClientePertenceAreaAtuacaoRevenda(request.Empresa, request.Revenda, request.Proposta);
        if (!clientePertenceAreaAtuacaoRevenda)
        {
            // No answer yet, so the question is raised; "S" continues and any other answer
            // cancels.
            if (string.IsNullOrEmpty(request.PerguntaClienteNaoPerteceAreaAtuacaoRevenda))
            {
                BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Município do cliente não pertence a área de atuação da Revenda.\r\nDeseja prosseguir com a aprovação?");
                dialogo.InformacoesComplementares = new { Campo = "PerguntaClienteNaoPerteceAreaAtuacaoRevenda" };
                throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogo);
            }
            else if (request.PerguntaClienteNaoPerteceAreaAtuacaoRevenda != "S")
                throw new BeltaroException("Operação cancelada!", statusCode: 412);
        }
    }

    /// <summary>
    /// Normal sales need function 627. Direct sales and type 'F' need 628. Other types need
    /// neither.
    /// </summary>
    private void VerificaPermissaoFuncaoAprovacaoGerencial(int usuario, VeiPropostaModel dadosProposta)
    {
        // TipoVenda is compared through int?, so a null type matches no rule and needs no
        // function.
        if ((int?)dadosProposta.TipoVenda == (int)'N')
        {
            bool temPermissao = _funcoesGerais.PermissaoFuncao(usuario, 627);
            if (!temPermissao)
                throw new BeltaroException($"Usuário não possui permissão para Aprovar Proposta do Tipo de Venda Normal. (Função: 627)", statusCode: 412);
        }

        // The two sale types checked here share one function number and one message.
        if ((int?)dadosProposta.TipoVenda == (int)'D' || (int?)dadosProposta.TipoVenda == (int)'F')
        {
            bool temPermissao = _funcoesGerais.PermissaoFuncao(usuario, 628);
            if (!temPermissao)
                throw new BeltaroException($"Usuário não possui permissão para Aprovar Proposta do Tipo de Venda Direta. (Função: 628)", statusCode: 412);
        }

    }

    /// <summary>
    /// Same question and answer field as ValidarVeiculoOutraRevenda on the rejection side.
    /// </summary>
    private void RealizaPerguntaVeiculoOutraRevenda(AprovarPropostaRequest request, VeiPropostaModel dadosProposta, DadosVeiculoAprovacaoPropostaModel dadosVeiculo)
    {
        if (dadosVeiculo != null && dadosProposta.Revenda != dadosVeiculo.RevendaOrigem)
        {
            if (string.IsNullOrEmpty(request.PerguntaVeiculoOutraRevenda))
            {
                BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Veículo pertence a filial nr. [{dadosVeiculo.RevendaOrigem}]");
                dialogo.InformacoesComplementares = new { Campo = "PerguntaVeiculoOutraRevenda" };
                throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogo);
            }
            else if (request.PerguntaVeiculoOutraRevenda != "S")
                throw new BeltaroException("Operação cancelada!", statusCode: 412);
        }
    }

    /// <summary>
    /// Creates the accessory service only when AtendAutomatico is "S", then sends the user a
    /// message about it.
    /// </summary>
    private void GravarOsAcessoario(AprovarPropostaRequest request, int usuario, VeiPropostaModel dadosProposta, int cliente, IDbTransaction transaction = null)
    {
        var parametroOficina = new OfiParametroModulo(DbContext);
        var parametroOficinaModel = parametroOficina.ObterRegistroOfiParametro(request.Empresa, request.Revenda, transaction);
        if ((int?)parametroOficinaModel.AtendAutomatico == (int)'S')
        {
            LdvAcessorioPropostaModulo ldvAcessorioPropostaModulo = new LdvAcessorioPropostaModulo(DbContext);
            // The negotiation defaults to 1 when NegociacaoFinal is null or 0. Example:
            // NegociacaoFinal 3 is passed as 3.
            string os = ldvAcessorioPropostaModulo.CriaAtendimentoAcessorio(new CriaAtendimentoAcessorioModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Proposta = request.Proposta,
                Negociacao = (dadosProposta.NegociacaoFinal == null || dadosProposta.NegociacaoFinal == 0 ? 1 : dadosProposta.NegociacaoFinal.Value),
                Usuario = usuario,
                Cliente = cliente,
            }, transaction);
            // The message goes from and to the approving user, with the number returned by
            // CriaAtendimentoAcessorio embedded in its text.
            new GerMensagemModulo(DbContext, transaction).PostGerMensagem(new GerMensagemModel()
            {
                DtaMensagem = DateTime.Now,
                UsuarioOrigem = usuario,
                UsuarioDestino = usuario,
                Assunto = "Atendimento Automatico Aprovação Gerencial",
                Mensagem = "Atendimento Gerado: " + os + ")",
                Situacao = 'N'
            });
        }
    }

    private bool UtilizaSalesForceChr(AprovarPropostaRequest request, string marca, IDbTransaction transaction = null)
    {
        // The brand test comes first, so the parameter is queried only for those two codes.
        return (marca == "CHRY" || marca == "JEEP") && (new ChrParametroModulo(DbContext).UtilizaSalesForceChr(request.Empresa, request.Revenda, transaction));
    }

    /// <summary>
    /// Acts only for the e-commerce brand code, and only when the parameter is "S" and the proposal
    /// has a vehicle.
    /// </summary>
    private void AvaliarEcommerceDrabetix(AprovarPropostaRequest request, VeiPropostaModel dadosProposta, VeiVeiculoModulo veiVeiculoModulo, string marca, VeiParametroGeralModel parametrosVeiculo, IDbTransaction transaction = null)
    {
        if (marca == "NISS")
        {
            char? utilizaEcommerce = new NisParametroModulo(DbContext).UtilizaEcommerce(request.Empresa, request.Revenda);
            if ((int?)utilizaEcommerce == (int)'S' && !string.IsNullOrEmpty(dadosProposta.Veiculo))
            {
                // In that case an approval record is always written. The status entry below also
                // needs VinculaFinanceiro 'S'.
                veiVeiculoModulo.InserirRegistroECommerce(request.Empresa, request.Revenda, dadosProposta.Veiculo, TipoRegistroECommerce.Aprovacao, transaction);
                if (parametrosVeiculo.VinculaFinanceiro == 'S')
                {
                    // Order id of the contact's reservation, stored on the status entry.
                    var orderStatusId = new NisEcommerceReservaModulo(DbContext).ObterOrderStatus(request.Empresa, request.Revenda, dadosProposta.Contato, transaction);
                    var nisEcommerceStatusModulo = new NisEcommerceStatusModulo(DbContext);
                    // Records status '2' here, where rejection records '6'.
                    nisEcommerceStatusModulo.CriaRegistroNisEcommerceStatus(new NisEcommerceStatusModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        OrderId = orderStatusId,
                        Mensagem = "Aprovação Gerencial da Proposta",
                        StatusEnvio = '2',
                        Contato = dadosProposta.Contato
                    });
                }
            }
        }
    }

    private void AtualizaSalesForceFord(AprovarPropostaRequest request, string marca, IDbTransaction transaction = null)
    {
        if (marca == "FORD")
        {
            // The ?. makes a missing parameter record count as not using SalesForce.
            if ((int?)new ForParametroModulo(DbContext).RetornaDadosForParametro(request.Empresa, request.Revenda, transaction)?.UtilizaSalesForce == (int)'S')
            {
                // Uses the status "Approved", where CancelarSalesForce uses "Canceled".
                new ForSalesPedidoModulo(DbContext).AtualizaPedidoSalesFord(request.Empresa, request.Revenda, request.Proposta, "Approved", transaction);
            }
        }
    }

    /// <summary>
    /// Returns whether incoming orders are in use. For normal sales of new vehicles it first
    /// demands payment type and agent.
    /// </summary>
    private bool VerificaAgenteFinanceiro(AprovarPropostaRequest request, VeiPropostaModel dadosProposta, char veiculoNovoUsado, string marca)
    {
        if (marca == "VW")
        {
            // Only exactly "S" counts as using incoming orders.
            var utilizaIncomingOrder = new VwbParametroModulo(DbContext).ObterCampo<string>("UTILIZA_INCOMING_ORDER", request.Empresa, request.Revenda) == "S";
            if (utilizaIncomingOrder)
            {
                // Example: TipoVenda 'N' with a used vehicle 'U' skips the agent demand but still
                // returns true.
                if ((int?)dadosProposta.TipoVenda == (int)'N' && veiculoNovoUsado == 'N')
                {
                    // This throws a null reference if AgenteFinanceiro itself is not sent.
                    if (request.AgenteFinanceiro.TipoPagamento is null || request.AgenteFinanceiro.AgenteFinanceiro is null)
                    {
                        BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.DialogoOk("É necessário selecionar o Tipo de Pagamento e o Agente Financeiro!");
                        dialogo.InformacoesComplementares = new { Campo = "SelecionarAgenteFinanceiro" };
                        // The exception message is empty; the user-facing text is in the dialog.
                        throw new BeltaroException("", dialogo: dialogo);
                    }
                }
            }
            // Returned regardless of sale type whenever the parameter is "S".
            return utilizaIncomingOrder;
        }
        // Any other brand code never uses incoming orders.
        return false;
    }

    private void VerificaPessoaPoliticamenteExposta(ClienteNomeModel dadosContato, FatClienteModulo fatClienteModulo, int usuario)
    {
        // A client with no record gives null and is not blocked.
        char? pessoaPoliticamenteExposta = fatClienteModulo.ObterRegistroFatPessoaPoliticamenteExposta(dadosContato.Cliente)?.PessoaPoliticamenteExposta;
        // A politically exposed client blocks approval unless the user has function 584.
        if ((int?)pessoaPoliticamenteExposta == (int)'S' && !_funcoesGerais.PermissaoFuncao(usuario, 584))
        {
            throw new BeltaroException("Proposta com Pessoa Politicamente Exposta. Será Necessário aprovação Especial. (Função 584)", statusCode: 412);
        }
    }

    private void VerificaNecessidadeAgendamentoEntrega(AprovarPropostaRequest request, VeiPropostaModel dadosProposta, ValorVendaModel dadosValorVenda)
    {
        // Used only when WCD is in use and the sale is normal.
        VeiAgendaEntregaModulo veiAgendaEntregaModulo = new VeiAgendaEntregaModulo(DbContext);

        var lanreriaParametroModulo = new LanreriaParametroModulo(DbContext);
        // Only branches using WCD require a delivery schedule.
        if (lanreriaParametroModulo.UtilizaWCD(request.Empresa, request.Revenda))
        {
            // Other sale types skip the schedule requirement.
            if ((int?)dadosProposta.TipoVenda == (int)'N')
            {
                //uma dat e hora nula indica que o agendamento de entrega naõ possui data prevista de entrega registrado
                bool datAgendamentoEntregaNaoExiste = veiAgendaEntregaModulo.BuscarPrevisaoEntrega(request.Empresa, request.Revenda, request.Proposta, dadosValorVenda.Veiculo) is null;
                if (datAgendamentoEntregaNaoExiste)
                {
                    // Thrown without a dialog, so no answer field can bypass it.
                    throw new BeltaroException("É necessário efetuar o agendamento da entrega para poder aprovar a proposta.", statusCode: 412);
                }
            }
        }
    }

    /// <summary>
    /// Users without function 424 on normal sales are compared against the model's minimum profit
    /// percentage and the family limits. Each shortfall goes to the approval flow, which may ask
    /// for authorisation.
    /// </summary>
    private void SolicitaAprovacaoLucroAbaixoPermitido(AprovarPropostaRequest request, int usuario, VeiPropostaModel dadosProposta, AprovacaoGerencialModulo aprovacaoGerencialModulo, ValorVendaModel dadosValorVenda, DadosVeiculoAprovacaoPropostaModel dadosVeiculo, VeiPropostaVeiculoModel propostaVeiculo)
    {
        // Both conditions are required. A user holding function 424, or any sale type other than
        // 'N', skips all profit checks.
        if ((int?)dadosProposta.TipoVenda == (int)'N' && !_funcoesGerais.PermissaoFuncao(usuario, 424))
        {
            //2mar consulta modelo que contém os dados da família.
            var veiModeloModulo = new VeiModeloModulo(DbContext);
            // propostaVeiculo and dadosModelo are used without a null check.
            var dadosModelo = veiModeloModulo.ObterRegistroVeiModelo(request.Empresa, propostaVeiculo.Modelo);

            //3mar consulta negociações aprovadas associadas a proposta que são do modelo e chassi desejado
            IEnumerable<PropostaNeogociacaoModel> listaPropostaNegociacoesAprovadas = aprovacaoGerencialModulo.ObterAprovacaoGerencialPropostaNegociacaoAsync(request.Empresa, request.Revenda, request.Proposta, dadosValorVenda.Veiculo, dadosProposta.Pedido ?? 0, dadosVeiculo.Chassi);
            // A null list skips both the model check and the family checks.
            if (listaPropostaNegociacoesAprovadas != null)
            {
                // The negotiation being approved must be in the list; otherwise approval stops
                // with 412.
                PropostaNeogociacaoModel negociacao = listaPropostaNegociacoesAprovadas.FirstOrDefault(p => p.Proposta == request.Proposta && p.Negociacao == request.Negociacao)
                    ?? throw new BeltaroException("Negociação não encontrada!", statusCode: 412);

                // Null profit counts as 0%. The value sent to approval is clamped to -99..99; for
                // example, 150 becomes 99. The comparison itself uses the unclamped value.
                double percLucro = (double)(negociacao.PerLucro ?? 0);

                double percentualParaComparar = Math.Clamp(percLucro, -99, 99);

                // Example: PerLucro 3.5 against a model minimum of 5 requests approval, sending
                // 3.5.
                if (percLucro < dadosModelo.PercentualLucro)
                {
                    GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(request.Empresa, request.Revenda, dadosProposta.Contato, usuario, 424, "Proposta com % de Lucro abaixo do informado no Cadastro do Modelo de Veículo. Função 424.\r\nSolicitar autorização?", true, null, -1, 'V', percentualParaComparar, 0, 0, 0, "", true, null, "Prop.com % de Lucro abaixo do informado no Cad. Modelo de Veículo");
                }

                // The family checks run whether or not the model check asked for approval.
                RealizaAvaliacoesLimiteLucro(negociacao, request, dadosProposta, usuario, percentualParaComparar, dadosValorVenda);
            }
        }
    }

    private void RealizaAvaliacoesLimiteLucro(PropostaNeogociacaoModel negociacao, AprovarPropostaRequest request, VeiPropostaModel dadosProposta, int usuario, double percentualParaComparar, ValorVendaModel dadosValorVenda)
    {

        //3maR O valre do percentual de lucro não atende o informado no parâmetro para a família, solicitar aprovação.
        if (negociacao.ValLucro != null && negociacao.ValLucro > 0 && negociacao.PercLucro != null && negociacao.PercLucro > 0)
        {
            // Reached only when ValLucro and PercLucro are both set and above zero. The
            // negotiation's PerLucro is compared with PercLucro, which the message calls the
            // family limit.
            if (negociacao.PerLucro < negociacao.PercLucro)
            {
                // Clamped separately here. Example: -120 becomes -99, and a null PerLucro becomes
                // 0.
                double percentualSolicitado = (double)Math.Clamp(negociacao.PerLucro ?? 0, -99, 99);
                GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(request.Empresa, request.Revenda, dadosProposta.Contato, usuario, 424, "Proposta com % de Lucro abaixo do informado no Cadastro da Família do Veículo. Função 424\r\nSolicitar autorização?", true, null, -1, 'V', percentualSolicitado, 0, 0, 0, "", true, null, "Prop. com % de Lucro abaixo do informado no Cad. Família de Veículo");
            }

            //3mar O valor do lucro dado na proposta não está de acordo com o definido na família, requer aprovação
            decimal valorLucro = new VeiculoCompartilhadoModulo(DbContext).CalculaRentabilidade(request.Empresa, request.Revenda, dadosValorVenda.Veiculo, "L", DateTime.Now);

            // The profit value comes from CalculaRentabilidade with type "L" at the current time,
            // and is compared with ValLucro.
            if (valorLucro < (decimal)negociacao.ValLucro)
            {
                // This request passes ValLucro in a different argument slot and 0 as the
                // percentage.
                GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(request.Empresa, request.Revenda, dadosProposta.Contato, usuario, 424, "Proposta com % de Lucro abaixo do informado no Cadastro da Família do Veículo. Função 424\r\nSolicitar autorização?", true, null, -1, 'V', 0, 0, (decimal)negociacao.ValLucro, 0, "", true, null, "Prop. com Vlr. de Lucro abaixo do informado no Cad. Família de Veículo");
            }
        }
    }

    /// <summary>
    /// Base64 over UTF-8 JSON lets a value travel through the dialog's extra information and come
    /// back in a later request unchanged. DeserializaParametro must reverse exactly these steps.
    /// </summary>
    string SerializaParametro(object value)
    {
        // The JSON is turned into UTF-8 bytes before Base64, so the result is plain ASCII text.
        return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(value)));
    }

    /// <summary>
    /// Throws on input that is not valid Base64 or JSON. RejeitarProposta converts that into its
    /// own error message.
    /// </summary>
    T DeserializaParametro<T>(string value)
    {
        // Reverses the steps: Base64 to bytes, UTF-8 to text, then JSON to T.
        return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(value)));
    }

    /// <summary>
    /// Depth-first walk over proposals derived from the given one. The visited set prevents
    /// infinite recursion on cycles, and it also ends up holding the starting proposal. That is why
    /// the caller treats a count above 1 as meaning related proposals exist.
    /// </summary>
    private void ListarCadeiaDePropostasRelacionadas(int empresa, int revenda, int proposta, HashSet<int> visitados, StringBuilder resultado, VeiPropostaModulo veiPropostaModulo, IDbTransaction transaction)
    {
        if (visitados.Contains(proposta))
            return;

        // Added before the children are fetched, so a cycle back to this proposal stops at the
        // check above.
        visitados.Add(proposta);

        IEnumerable<int> propostasRelacionadas = veiPropostaModulo.ListarPropostasRelacionadas(empresa, revenda, proposta, transaction);
        // A proposal with no derived ones adds no text to the chain.
        if (propostasRelacionadas.IsAny())
        {
            // The text builds lines such as "10 => 11, 12" followed by ", " separators before each
            // recursive step. It is only shown in the confirmation dialog and is never parsed.
            resultado.Append($"{proposta} => {string.Join(", ", propostasRelacionadas)}");
            // The recursion shares the visited set and the text builder, so the whole chain builds
            // up in a single walk.
            foreach (var propostaRelacionada in propostasRelacionadas)
            {
                resultado.Append(", ");
                ListarCadeiaDePropostasRelacionadas(empresa, revenda, propostaRelacionada, visitados, resultado, veiPropostaModulo, transaction);
            }
        }
    }

    /// <summary>
    /// Cancels the brand's SalesForce order. Each brand block reads its own parameter, except the
    /// block that calls SalesAtualizaPedido, which has no parameter check.
    /// </summary>
    private void CancelarSalesForce(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
    {
        GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(DbContext);
        // The brand is read inside the caller's transaction.
        var dadosmarca = gerRevendaModulo.ObterDadosMarca(empresa, revenda, transaction);

        if (dadosmarca.Marca == "FORD")
        {
            // A missing parameter record counts as not using SalesForce.
            if ((int?)new ForParametroModulo(DbContext).RetornaDadosForParametro(empresa, revenda, transaction)?.UtilizaSalesForce == (int)'S')
            {
                new ForSalesPedidoModulo(DbContext).AtualizaPedidoSalesFord(empresa, revenda, proposta, "Canceled", transaction);
            }
        }

        if (dadosmarca.Marca == "RENA")
        {
            // No transaction is passed to this call.
            new SalesForce().SalesAtualizaPedido(empresa, revenda, proposta, OperacaoPedido.Cancelar);
        }

        if (dadosmarca.Marca == "CHRY" || dadosmarca.Marca == "JEEP")
        {
            FuncoesSalesForceChryslerBD funcoesSalesForceChryslerBD = new FuncoesSalesForceChryslerBD();
            // The pedido is cancelled only when the brand parameter enables it.
            if (new ChrParametroModulo(DbContext).UtilizaSalesForceChr(empresa, revenda, transaction))
            {
                funcoesSalesForceChryslerBD.SalesChrAtualizaPedido(empresa, revenda, proposta, OperacaoPedido.Cancelar, transaction);
            }
        }
    }

    /// <summary>
    /// Items are deleted before their parent answer.
    /// </summary>
    private void ExcluirCheckList(long idResposta, IDbTransaction transaction = null)
    {
        var checkRespostaItemModulo = new FatCheckRespostaItemModulo(DbContext);
        checkRespostaItemModulo.ExcluiRespostaItem(idResposta, transaction);
        var checkRespostaModulo = new FatCheckRespostaModulo(DbContext);
        // Both deletions join the caller's transaction, so a rollback restores the checklist.
        checkRespostaModulo.ExcluiResposta(idResposta, transaction);
    }
}
