/*
 * Manages the manager-approval actions on a vehicle sales proposal: reopening it, rejecting or
 * renegotiating one of its negotiations, printing it, and listing other proposals for a matching
 * vehicle. The three state-changing actions follow one shape. They load the proposal and its
 * vehicle, ask for confirmation when the vehicle's origin branch differs from the proposal's, and
 * run their validations; only then do they open a transaction for the writes, rolling it back on
 * an exception. Questions are raised as a BeltaroException carrying a yes/no dialog whose Campo
 * names the request property that holds the answer, so the caller resends the same request with
 * that property filled. RenegociarProposta reuses RejeitarNegociacao inside its own transaction,
 * and GravarMensagem records the text message for reopen and reject.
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

public partial class AprovacaoGerencialApplicationModulo : BaseModulo
{
    private readonly FuncoesGerais _funcoesGerais;

    /// <summary>
    /// Hands the optional database context to BaseModulo. The methods below pass its DbContext to
    /// most modules they create, and use it to begin, commit and roll back their transactions.
    /// </summary>
    public AprovacaoGerencialApplicationModulo(IMelveLinDbContext dbContext = null)
        : base(dbContext)
    {
        _funcoesGerais = new FuncoesGerais();
    }

    /// <summary>
    /// Reopens a proposal's negotiation. Every check that can refuse the request, or stop it to ask
    /// a question, runs before the transaction opens. The writes then run on one transaction: reset
    /// the negotiation data, record a message to the seller's user, update the contact with
    /// situation REABRIR, reopen the negotiation, recompute the payment situation and unlink
    /// cancelled titles.
    /// </summary>
    public ReabrirPropostaResponse ReabrirProposta(ReabrirPropostaRequest model)
    {
        List<string> infos = new();
        GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(DbContext);
        GerRevendaDadosMarcaModel gerRevendaDadosMarcaModel = gerRevendaModulo.ObterDadosMarca(model.Empresa, model.Revenda);
        VeiPropostaModulo veiPropostaModulo = new VeiPropostaModulo(DbContext);
        // The proposal must exist; a null result becomes a 412 error before anything else is read
        // from it.
        var veiPropostaModel = veiPropostaModulo.GetVeiProposta(model.Empresa, model.Revenda, model.Proposta)
            ?? throw new BeltaroException("Proposta não encontrada!", statusCode: 412);
        VeiVeiculoModulo veiVeiculoModule = new VeiVeiculoModulo(DbContext);
        var veiVeiculo = veiVeiculoModule.ObterVeiculo(model.Empresa, veiPropostaModel.Veiculo);
        // Comes from the vehicle record when there is one, otherwise from the proposal's own
        // vehicle data, and is "" when neither has a value. Only ValidarSalesForce uses it.
        string novoUsado = ObterTipoVeiculoNovoUsado(model.Empresa, model.Revenda, model.Proposta, veiVeiculo);

        // This runs before the branch question below, so a proposal refused here is refused
        // without asking anything.
        ValidarSalesForce(model.Empresa, model.Revenda, gerRevendaDadosMarcaModel.Marca, novoUsado, veiPropostaModel.TipoVenda);
        // A missing vehicle skips the question. With a vehicle whose RevendaOrigem differs from
        // the proposal's Revenda: an empty answer raises the dialog, "S" continues, and any other
        // answer cancels with a 412 error.
        if (veiVeiculo != null && veiPropostaModel.Revenda != veiVeiculo.RevendaOrigem)
        {
            if (string.IsNullOrEmpty(model.PerguntaVeiculoOutraRevenda))
            {
                BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Veículo pertence a filial nr. [{veiVeiculo.RevendaOrigem}]");
                dialogo.InformacoesComplementares = new { Campo = "PerguntaVeiculoOutraRevenda" };
                throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogo);
            }
            else if (model.PerguntaVeiculoOutraRevenda != "S")
                throw new BeltaroException("Operação cancelada!", statusCode: 412);
        }
        VeiParametroModulo veiParametroModulo = new VeiParametroModulo(DbContext);
        var parametrosVeiculo = veiParametroModulo.ObterVeiParametro(model.Empresa, model.Revenda);
        // Unless the parameters allow proposals with titles to be returned, a proposal with a
        // linked title cannot be reopened.
        ValidarPropostaComTituloVinculado(model.Empresa, model.Revenda, model.Proposta, parametrosVeiculo);
        VeiNegociacaoModulo veiNegociacaoModulo = new VeiNegociacaoModulo(DbContext);
        var negociacao = veiNegociacaoModulo.GetVeiNegociacao(model.Empresa, model.Revenda, model.Proposta, model.Negociacao)
            ?? throw new BeltaroException("Negociação não encontrada!", statusCode: 412);

        // The vehicle's exit invoice number is passed as null when the proposal has no vehicle,
        // which ValidarPropostaJaAprovadaVeiculo treats as 0.
        ValidarPropostaJaAprovadaVeiculo(model.Proposta, gerRevendaDadosMarcaModel.Marca, veiPropostaModel.Situacao, negociacao.AprGerencial, parametrosVeiculo.BloqVeiculoNegociacao, veiVeiculo?.NumeroNotaNfsaida);
        // The integration type is worked out from the company, the ChaveFib parameter and the
        // UsaIntegracaoAvonale flag. Only the values 4 and 2 change what happens next.
        int tipoIntegracaoFi = new AprovacaoGerencialPropostaModulo().ObterTipoIntegracaoFi(model.Empresa, parametrosVeiculo.ChaveFib, parametrosVeiculo.UsaIntegracaoAvonale);
        bool liberaPropostaAvonale = false;

        if (tipoIntegracaoFi == 4)
        {
            if (string.IsNullOrEmpty(model.PerguntaLiberarPropostaEnviadaFIAvonale))
            {
                BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Deseja liberar proposta enviada para o F&I Avonale/Fandi?");
                dialogo.InformacoesComplementares = new { Campo = "PerguntaLiberarPropostaEnviadaFIAvonale" };
                throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogo);
            }
            else if (model.PerguntaLiberarPropostaEnviadaFIAvonale == "S")
                liberaPropostaAvonale = true;
        }

        // Type 2 asks the FIB service to reopen the sale. This runs before the transaction opens
        // and lies outside it; its returned text, if any, goes into infos.
        if (tipoIntegracaoFi == 2)
        {
            ReabriVendaServicoFi(model.Empresa, model.Revenda, veiPropostaModel.PropostaFib, negociacao.DtaEnvioAnalise, infos);
        }

        int usuario = ContextUser().ToInt();
        // The proposal's seller is mapped to a user code, which receives the reopen message. A
        // seller with no user stops the operation before any write.
        int? codigoVendedor = new FatVendedorModulo(DbContext).BuscaUsuarioPorVendedor(model.Empresa, model.Revenda, veiPropostaModel.Vendedor);
        if (codigoVendedor == null)
            throw new BeltaroException("Vendedor inválido!", statusCode: 412);

        // Everything from here to the commit shares this transaction, and each write takes it
        // explicitly.
        var dbTransaction = DbContext.BeginTrasaction();
        try
        {
            veiPropostaModulo.AtualizarDadosNegociacaoReabrirProposta(model.Empresa, model.Revenda, model.Proposta, dbTransaction);
            GravarMensagem(model.Empresa, model.Revenda, model.Proposta, usuario, Convert.ToInt32(codigoVendedor), $"Proposta Nr.[{model.Proposta}] Reaberta", dbTransaction);
            // The contact is updated with situation REABRIR and an empty rejection action, using
            // the brand read at the start.
            new AprovacaoGerencialPropostaModulo(DbContext).AtualizarContato(new AtualizarContatoAprovacaoPropostaModel() { Empresa = model.Empresa, Revenda = model.Revenda, Contato = veiPropostaModel.Contato, Proposta = model.Proposta, Marca = gerRevendaDadosMarcaModel.Marca, Situacao = "REABRIR", AcaoRejeicao = "" }, dbTransaction);
            veiNegociacaoModulo.ReabrirNegociacao(model.Empresa, model.Revenda, model.Proposta, model.Negociacao, dbTransaction);
            var veiPagamentoModulo = new VeiPagamentoModulo(DbContext);
            // Set only by an "S" answer to the integration-type-4 question.
            if (liberaPropostaAvonale)
            {
                veiNegociacaoModulo.ReabrirProposta(model.Empresa, model.Revenda, model.Proposta, dbTransaction);
                veiPagamentoModulo.LimparFiIntegrado(model.Empresa, model.Revenda, model.Proposta, dbTransaction);
            }
            // Runs after the optional integration clearing, so the payment situation is recomputed
            // from the already-cleared data.
            veiPagamentoModulo.AtualizarSituacaoPagamento(model.Empresa, model.Revenda, model.Proposta, dbTransaction);

            // When proposal values are frozen (parameter 'S'), the proposal's optionals are all
            // deleted so they are not kept from the approved negotiation.
            if (parametrosVeiculo.CongelarValoresProposta == 'S')
                new VeiPropostaOpcionalModulo(DbContext).ExcluirTodosOpcionais(model.Empresa, model.Revenda, model.Proposta, dbTransaction);

            // Titles linked to the proposal that are cancelled are unlinked, so they no longer tie
            // the proposal down once it is reopened.
            new FinTituloModulo(DbContext).RetirarVinculoTitulosCancelados(model.Empresa, model.Revenda, model.Proposta, dbTransaction);
            DbContext.CommitTransaction();
            // The success text depends only on the brand code; "TOYO" also states that the
            // proposal goes back to the responsible seller.
            if (gerRevendaDadosMarcaModel.Marca == "TOYO")
            {
                infos.Add("Operação realizada com sucesso. Proposta encaminhada para o Vendedor responsável.");
            }
            else
            {
                infos.Add("Operação realizada com sucesso.");
            }
            return new ReabrirPropostaResponse
            {
                Info = infos.ToArray()
            };
        }
        catch (Exception)
        {
            // Any failure in the writes, or in building the response after commit, rolls back and
            // rethrows the original exception unchanged.
            DbContext.RollbackTransaction();
            throw;
        }
    }

    /// <summary>
    /// Each brand code reads its own flag: "RENA" and "FORD" one each, and "CHRY" or "JEEP" a
    /// shared one. A Ford revenda without a parameter row counts as not using it. Other brands
    /// never refuse here.
    /// </summary>
    private void ValidarSalesForce(int empresa, int revenda, string marca, string novoUsado, char? tipoVenda)
    {
        bool utilizaSalesForce = false, utilizaSalesForceChr = false, utilizaSalesForceFord = false;

        if (marca == "RENA")
            utilizaSalesForce = new RenParametroModulo(DbContext).UtilizaSalesForce(empresa, revenda);
        if (marca == "FORD")
        {
            var parametros = new ForParametroModulo(DbContext).RetornaDadosForParametro(empresa, revenda);
            if (parametros != null)
                utilizaSalesForceFord = parametros.UtilizaSalesForce == 'S';
        }

        if (marca == "CHRY" || marca == "JEEP")
        {
            ChrParametroModulo ChrParametroModulo = new ChrParametroModulo(DbContext);
            utilizaSalesForceChr = ChrParametroModulo.UtilizaSalesForceChr(empresa, revenda);
        }


        // All three conditions must hold. For example, Ford with UtilizaSalesForce 'S', vehicle
        // type "N" and sale type 'N' throws. The same proposal with sale type 'U' or null passes,
        // because a null tipoVenda never equals 'N' after the cast.
        if ((utilizaSalesForce || utilizaSalesForceChr || utilizaSalesForceFord) && novoUsado == "N" && (int?)tipoVenda == (int)'N')
        {
            throw new BeltaroException("Operação não permitida. Um novo pedido, para este veículo, deve ser aberto através do Salesforce.", statusCode: 412);
        }
    }

    /// <summary>
    /// A null DevolverPropostaComTitulos is not equal to 'S', so it also triggers the title search.
    /// </summary>
    private void ValidarPropostaComTituloVinculado(int empresa, int revenda, int proposta, VeiParametroGeralModel parametrosVeiculo)
    {
        if ((int?)parametrosVeiculo.DevolverPropostaComTitulos != (int)'S')
        {
            var finTituloModulo = new MelveLin.Financeiro.Compartilhado.Modulo.FinTituloModulo(DbContext);
            // Searches only titles matching the "CR" and "CA" codes for this proposal. Any result
            // blocks reopening with a 412 error.
            var listaTituloCpr = finTituloModulo.ListarTitulos(empresa, revenda, proposta, "CR", "CA");
            if (listaTituloCpr.IsAny())
                throw new BeltaroException("Proposta com titulo vinculado. Não pode ser reaberta.", statusCode: 412);
        }
    }

    /// <summary>
    /// A proposal without a stock vehicle falls back to the vehicle data stored on the proposal. A
    /// missing record or empty value on either side yields "", which never matches the "N" that
    /// ValidarSalesForce checks for.
    /// </summary>
    private string ObterTipoVeiculoNovoUsado(int empresa, int revenda, int proposta, VeiVeiculoModel veiVeiculo)
    {
        string novoUsado = string.Empty;
        if (veiVeiculo == null)
        {
            var propostaVeiculo = new VeiPropostaVeiculoModulo(DbContext).ObterVeiPropostaVeiculo(empresa, revenda, proposta);
            // Both null-conditional checks cover the case where no proposal vehicle record exists.
            novoUsado = (propostaVeiculo?.NovoUsado.HasValue ?? false) ? propostaVeiculo?.NovoUsado.ToString() : "";
        }
        else
        {
            novoUsado = (veiVeiculo.NovoUsado.HasValue) ? veiVeiculo.NovoUsado.ToString() : "";
        }
        return novoUsado;
    }

    /// <summary>
    /// Throws when the proposal is already approved, already invoiced or blocked by negotiation.
    /// The "TOYO" brand returns first and skips the whole check.
    /// </summary>
    private void ValidarPropostaJaAprovadaVeiculo(int proposta, string marca, char situacaoProposta, char? aprGerencial, char bloqVeiculoNegociacao, long? numeroNotaNfsaida)
    {
        if (marca == "TOYO")
        {
            return;
        }

        // && binds tighter than ||, so this reads (situation '7' or '9' with a non-zero invoice)
        // or (situation not '8' with approval 'A' or negotiation lock 'S'). Traces: '9' with
        // invoice 1234 throws; '8' with approval 'A' passes; '2' with lock 'S' throws; '7' with no
        // invoice, no approval and no lock passes.
        bool propostaJaAprovadaOuNegociada = (situacaoProposta == '7' || situacaoProposta == '9') && (numeroNotaNfsaida ?? 0) != 0 ||
                (situacaoProposta != '8' &&
                 ((int?)aprGerencial == (int)'A' || bloqVeiculoNegociacao == 'S'));

        if (propostaJaAprovadaOuNegociada)
            throw new BeltaroException($"Proposta [{proposta}] já aprovada e/ou existente para este veículo", statusCode: 412);
    }
    private void ReabriVendaServicoFi(int empresa, int revenda, int? propostaFib, DateTime? dtaEnvioAnalise, List<string> result)
    {
        if ((propostaFib ?? 0) > 0)
        {
            // The cast is safe here because the check above proves the value is non-null and
            // positive.
            var resultPropostaFi = new FibBrasilService().ReabrirVenda(empresa, revenda, (int)propostaFib);
            if (!string.IsNullOrEmpty(resultPropostaFi))
            {
                result.Add(resultPropostaFi);
            }
        }
        else if (dtaEnvioAnalise != null)
        {
            throw new BeltaroException("Venda cancelada no F&I System. Não poderá ser reaproveitada por ter sido cancelada no Apollo sem ter sido fechada no F&I System.", statusCode: 412);
        }
    }

    /// <summary>
    /// Rejects one negotiation and records a message to the seller's user. A caller may pass its
    /// own transaction, which is then the one used, committed and rolled back here. Without one, a
    /// new transaction is started.
    /// </summary>
    public void RejeitarNegociacao(RejeitarNegociacaoRequest request, IDbTransaction transaction = null)
    {
        VeiPropostaModulo veiPropostaModulo = new VeiPropostaModulo();
        VeiPropostaModel veiProposta = veiPropostaModulo.GetVeiProposta(request.Empresa, request.Revenda, request.Proposta)
                ?? throw new BeltaroException("Proposta não encontrada!", statusCode: 412);
        VeiVeiculoModulo veiVeiculoModulo = new VeiVeiculoModulo(DbContext);
        // The vehicle lookup runs on the caller's transaction when one was given, so it sees rows
        // that transaction has already written.
        VeiVeiculoModel veiVeiculo = veiVeiculoModulo.ObterVeiculo(request.Empresa, veiProposta.Veiculo, transaction);

        // Same branch question as in ReabrirProposta. RenegociarProposta pre-answers it with "S",
        // since it already asked.
        if (veiVeiculo != null && veiProposta.Revenda != veiVeiculo.RevendaOrigem)
        {
            if (string.IsNullOrEmpty(request.PerguntaVeiculoOutraRevenda))
            {
                BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Veículo pertence a filial nr. [{veiVeiculo.RevendaOrigem}]");
                dialogo.InformacoesComplementares = new { Campo = "PerguntaVeiculoOutraRevenda" };
                throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogo);
            }
            else if (request.PerguntaVeiculoOutraRevenda != "S")
                throw new BeltaroException("Operação cancelada!", statusCode: 412);
        }

        // The situation is read by its own query rather than taken from the loaded model. "F"
        // refuses the cancellation and points the user to the approval menus.
        string situacaoAtualProposta = veiPropostaModulo.ObterSituacaoProposta(request.Empresa, request.Revenda, request.Proposta);
        if (situacaoAtualProposta == "F")
            throw new BeltaroException($"Proposta com situação [{"Frente Caixa"}] não pode ser cancelada.\r\n\r\nSolicite ao responsável pela aprovação que reprove a solicitação para que seja possível o cancelamento da proposta.\r\n\r\nSe estiver com aprovação financeira no menu: [Veículos - Atendimento - Aprovação Financeira Propostas].\r\n\r\nSe estiver com aprovação gerencial no menu: [Veículos - Atendimento - Aprovação Gerencial Propostas].", statusCode: 412);

        int usuario = ContextUser().ToInt();
        int? codigoVendedor = new FatVendedorModulo().BuscaUsuarioPorVendedor(request.Empresa, request.Revenda, veiProposta.Vendedor);
        if (codigoVendedor == null)
            throw new BeltaroException("Vendedor inválido!", statusCode: 412);
        // The null check just above makes this cast safe.
        int vendedor = (int)codigoVendedor;
        // Uses the caller's transaction when there is one, otherwise starts a new one.
        transaction ??= DbContext.IniciaTransacao();
        try
        {
            new VeiNegociacaoModulo(DbContext).RejeitarNegociacao(request.Empresa, request.Revenda, request.Proposta, request.Negociacao, usuario, transaction);
            string mensagem = $"Proposta/Negociação [{request.Proposta}/{request.Negociacao}] Rejeitada";
            GravarMensagem(request.Empresa, request.Revenda, request.Proposta, usuario, vendedor, mensagem, transaction);
            DbContext.FazCommit(transaction);
        }
        catch (Exception exep)
        {
            DbContext.FazRollback(transaction);
            // Any failure inside the writes is wrapped in a new BeltaroException with a fixed
            // title, the original text and a stack trace. The validation exceptions thrown before
            // the try reach the caller unwrapped.
            throw new BeltaroException(exep, "Erro ao Rejeitar Negociação", exep.ToString(), new System.Diagnostics.StackTrace(true));
        }
    }

    /// <summary>
    /// Prepares a proposal for renegotiation. Depending on its situation and the answers to up to
    /// two questions, it reopens the proposal, rejects the approved negotiation or reopens it. It
    /// then returns the contact's customer and the vehicle code for the next screen.
    /// </summary>
    public RenegociarNegociacaoResponse RenegociarProposta(RenegociarNegociacaoRequest request)
    {
        var veiPropostaModulo = new VeiPropostaModulo(DbContext);
        VeiPropostaModel propostaOriginal = veiPropostaModulo.GetVeiProposta(request.Empresa, request.Revenda, request.Proposta)
            ?? throw new BeltaroException("Proposta não encontrada!", statusCode: 412);
        var veiNegociacaoModulo = new VeiNegociacaoModulo(DbContext);
        VeiNegociacaoModel negociacao = veiNegociacaoModulo.GetVeiNegociacao(request.Empresa, request.Revenda, request.Proposta, request.Negociacao)
            ?? throw new BeltaroException("Negociação não encontrada!", statusCode: 412);
        VeiVeiculoModulo veiVeiculoModulo = new VeiVeiculoModulo(DbContext);
        VeiVeiculoModel veiVeiculo = veiVeiculoModulo.ObterVeiculo(request.Empresa, propostaOriginal.Veiculo);

        if (veiVeiculo != null && propostaOriginal.Revenda != veiVeiculo.RevendaOrigem)
        {
            if (string.IsNullOrEmpty(request.PerguntaVeiculoOutraRevenda))
            {
                BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Veículo pertence a filial nr. [{veiVeiculo.RevendaOrigem}]");
                dialogo.InformacoesComplementares = new { Campo = "PerguntaVeiculoOutraRevenda" };
                throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogo);
            }
            else if (request.PerguntaVeiculoOutraRevenda != "S")
                throw new BeltaroException("Operação cancelada!", statusCode: 412);
        }

        // As in RejeitarNegociacao, situation "F" cannot be renegotiated.
        string situacaoAtualProposta = veiPropostaModulo.ObterSituacaoProposta(request.Empresa, request.Revenda, request.Proposta);
        if (situacaoAtualProposta == "F")
            throw new BeltaroException($"Proposta com situação [{"Frente Caixa"}] não pode ser renegociada.", statusCode: 412);

        // Only the Renault and Chrysler/Jeep flags take part here.
        BuscaParametrosSalesForce(request.Empresa, request.Revenda, out bool utilizaSalesForce, out bool utilizaSalesForceChr);
        // The SalesForce path applies only to a proposal in situation "2" at a revenda whose brand
        // flag is set.
        bool renegSales = (utilizaSalesForce || utilizaSalesForceChr) && situacaoAtualProposta == "2";

        // The pending-proposal question is checked before the approved-negotiation one, so when
        // both apply the caller gets them one at a time, in this order. Neither answer has been
        // acted on until both return.
        bool reabrirProposta = VerificaReabrirPropostaPendente(request, situacaoAtualProposta, renegSales);
        (bool reabrirNegociacao, bool rejeitarNegociacao) = VerificaRejeitarNegociacaoAprovada(request, negociacao, renegSales);

        var transaction = DbContext.BeginTrasaction();
        try
        {
            if (reabrirProposta)
            {
                veiPropostaModulo.AtualizarDadosNegociacaoReabrirProposta(request.Empresa, request.Revenda, request.Proposta, transaction);
            }
            // Runs the full rejection, including its message, on this transaction. The branch
            // answer is preset to "S" so it does not raise the question again.
            if (rejeitarNegociacao)
            {
                RejeitarNegociacaoRequest rejeicaoRequest = new()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Proposta = request.Proposta,
                    Negociacao = request.Negociacao,
                    PerguntaVeiculoOutraRevenda = "S"
                };
                RejeitarNegociacao(rejeicaoRequest, transaction);
            }

            // Reached only when the user answered "N" to rejecting an approved negotiation, so at
            // most one of rejection and reopening happens.
            if (reabrirNegociacao)
                veiNegociacaoModulo.ReabrirNegociacao(request.Empresa, request.Revenda, request.Proposta, request.Negociacao, transaction);

            DbContext.CommitTransaction();

            // The customer lookup runs after commit and is done without a transaction.
            CacContatoModulo cacContatoModulo = new CacContatoModulo(DbContext);
            int? codigoCliente = cacContatoModulo.ObterCliente(request.Empresa, request.Revenda, propostaOriginal.Contato);
            return new RenegociarNegociacaoResponse { CodCliente = codigoCliente, CodVeiculo = propostaOriginal.Veiculo };
        }
        catch (Exception)
        {
            DbContext.RollbackTransaction();
            throw;
        }
    }

    /// <summary>
    /// Applies only to the SalesForce path when the negotiation is approved ('A'). The result is
    /// (reopen, reject): "S" gives (false, true), "N" gives (true, false), and any other non-empty
    /// answer, like a case that does not apply, gives (false, false), so nothing happens to the
    /// negotiation.
    /// </summary>
    private static (bool reabrirNegociacao, bool rejeitarNegociacao) VerificaRejeitarNegociacaoAprovada(RenegociarNegociacaoRequest request, VeiNegociacaoModel negociacao, bool renegSales)
    {
        if (renegSales && (int?)negociacao.AprGerencial == (int)'A')
        {
            if (string.IsNullOrEmpty(request.PerguntaRejeitarNegociacaoAprovada))
            {
                BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Rejeitar a Negociação Aprovada?");
                dialogo.InformacoesComplementares = new { Campo = "PerguntaRejeitarNegociacaoAprovada" };
                throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogo);
            }
            else if (request.PerguntaRejeitarNegociacaoAprovada == "S")
                return (false, true);
            else if (request.PerguntaRejeitarNegociacaoAprovada == "N")
                return (true, false);
        }
        return (false, false);
    }

    /// <summary>
    /// Situation "1", or the SalesForce path, requires confirming that the proposal will be
    /// reopened. An empty answer raises the dialog, "S" returns true, and anything else cancels
    /// with a 412 error.
    /// </summary>
    private static bool VerificaReabrirPropostaPendente(RenegociarNegociacaoRequest request, string situacaoAtualProposta, bool renegSales)
    {
        // The non-short-circuit | evaluates both sides, but with two plain bools the result
        // matches ||.
        if (situacaoAtualProposta == "1" | renegSales)
        {
            if (string.IsNullOrEmpty(request.PerguntaReabrirPropostaPendente))
            {
                BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Proposta com situação [{"Pendente"}] não pode ser alterada.");
                dialogo.InformacoesComplementares = new { Campo = "PerguntaReabrirPropostaPendente" };
                throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogo);
            }
            else if (request.PerguntaReabrirPropostaPendente != "S")
                throw new BeltaroException("Operação cancelada!", statusCode: 412);
            else
                return true;
        }
        return false;
    }

    /// <summary>
    /// Both flags start false, so a brand other than "RENA", "CHRY" or "JEEP" reports no SalesForce
    /// use. Unlike ValidarSalesForce, the "FORD" flag is not read here.
    /// </summary>
    private void BuscaParametrosSalesForce(int empresa, int revenda, out bool utilizaSalesForce, out bool utilizaSalesForceChr)
    {
        utilizaSalesForce = false;
        utilizaSalesForceChr = false;

        // The brand is read again here, separately from the lookup in ReabrirProposta.
        var dadosmarca = new GerRevendaModulo(DbContext).ObterDadosMarca(empresa, revenda);
        if (dadosmarca.Marca == "RENA")
        {
            utilizaSalesForce = new RenParametroModulo(DbContext).UtilizaSalesForce(empresa, revenda);
        }
        if (dadosmarca.Marca == "CHRY" || dadosmarca.Marca == "JEEP")
        {
            utilizaSalesForceChr = new ChrParametroModulo(DbContext).UtilizaSalesForceChr(empresa, revenda);
        }
    }

    /// <summary>
    /// Records a message from one user to another about the proposal, using the same text for
    /// subject and body, on the transaction given, if any.
    /// </summary>
    private void GravarMensagem(int empresa, int revenda, int proposta, int usuarioOrigem, int usuarioDestino, string mensagem, IDbTransaction transaction = null)
    {
        var aprovacaoGerencialPropostaModulo = new AprovacaoGerencialPropostaModulo(DbContext);
        MensagemAprovacaoPropostaModel model = new MensagemAprovacaoPropostaModel()
        {
            Empresa = empresa,
            Revenda = revenda,
            Proposta = proposta,
            UsuarioOrigem = usuarioOrigem,
            UsuarioDestino = usuarioDestino,
            Assunto = mensagem,
            Mensagem = mensagem
        };
        aprovacaoGerencialPropostaModulo.GravarMensagem(model, transaction);
    }

    /// <summary>
    /// The proposal PDF of the approval screen: the same "ImprimirProposta" report the proposal
    /// screen prints (ImprimirPropostaModulo), for the proposal's vehicle and its contact's customer,
    /// waiting for the file.
    /// </summary>
    public byte[] ImprimirProposta(AprovacaoGerencialPropostaBaseRequest request)
    {
        // A missing proposal stops printing with a 412 error before the customer lookup.
        var dadosProposta = new VeiPropostaModulo(DbContext).GetVeiProposta(request.Empresa, request.Revenda, request.Proposta)
            ?? throw new BeltaroException("Proposta não encontrada", statusCode: 412);

        // The report needs a customer code, and the proposal holds only a contact. The customer is
        // read from the proposal's contact row.
        int cliente = DbContext.ObterScalar<int>(@"SELECT CLIENTE FROM CAC_CONTATO
                                                   WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato",
            new { request.Empresa, request.Revenda, dadosProposta.Contato });

        return new ImprimirPropostaModulo().GeraArqProposta(new MelveLin.DTO.Models.Veiculo.Proposta.ImprimirPropostaRequestModel
        {
            Empresa = request.Empresa,
            Revenda = request.Revenda,
            Proposta = request.Proposta,
            Cliente = cliente,
            Veiculo = dadosProposta.Veiculo,
            AguardaImpressao = true
        }).Arquivo;
    }

    /// <summary>
    /// Lists other proposals in the company whose vehicle matches the current proposal's vehicle by
    /// model, years, edition, color and optionals, with client, seller, sale value and approval
    /// date. A fixed SQL base is extended with one AND clause per attribute that is known.
    /// </summary>
    public IEnumerable<ListarUltimasPropostasResponse> ListarUltimasPropostas(ListarUltimasPropostasRequest request)
    {
        // Proposals are restricted to situations '2', '7' and '9'. VEI_COR and VEI_MODELO are
        // inner-joined on V's columns, so only proposals that have a VEI_VEICULO row come back,
        // despite the outer join to it.
        StringBuilder queryBaseSales = new StringBuilder(@"Select P.EMPRESA Empresa,
                                    P.DTA_EMISSAO DtaEmissao,
                                    P.REVENDA Revenda,
                                    P.PROPOSTA Proposta,
                                    (Select NOME FROM FAT_CLIENTE
                                      where CLIENTE = C.CLIENTE) NomeCliente,
                                    (Select CLIENTE FROM FAT_CLIENTE
                                      where CLIENTE = C.CLIENTE) Cliente,
                                    (Select MAX(NOME) FROM FAT_VENDEDOR
                                      where EMPRESA = P.EMPRESA and
                                            REVENDA = P.REVENDA and
                                            VENDEDOR = P.VENDEDOR) Vendedor,
                                    V.MODELO Modelo, 
                                    S.ANO_FABRICACAO AnoFabricacao,
                                    S.ANO_MODELO AnoModelo,
                                    S.EDICAO Edicao,
                                    CASE WHEN P.NEGOCIACAO_FINAL IS NULL
                                         THEN (SELECT SUM(VAL_PAGAMENTO) FROM VEI_PAGAMENTO
                                                WHERE EMPRESA    = P.EMPRESA
                                                  AND REVENDA    = P.REVENDA
                                                  AND PROPOSTA   = P.PROPOSTA
                                                  AND NEGOCIACAO = 1)
                                         ELSE (SELECT SUM(VAL_PAGAMENTO) FROM VEI_PAGAMENTO
                                                WHERE EMPRESA    = P.EMPRESA
                                                  AND REVENDA    = P.REVENDA
                                                  AND PROPOSTA   = P.PROPOSTA
                                                  AND NEGOCIACAO = P.NEGOCIACAO_FINAL)
                                    END ValorVenda,
                                    (N.DTA_APR_GERENCIAL) DtaVenda,
                                    V.OPCIONAIS Opcionais,
                                    M.DES_MODELO DesModelo, 
                                    v.VEICULO Veiculo, 
                                    COR.DES_COR DesCor
                               from VEI_PROPOSTA P
                                    inner join CAC_CONTATO C
                                       on (P.EMPRESA = C.EMPRESA and
                        	           P.REVENDA = C.REVENDA and
                        	           P.CONTATO = C.CONTATO)
                                    inner join FAT_VENDEDOR E
                                       on (P.EMPRESA  = E.EMPRESA and
                                       P.REVENDA  = E.REVENDA and
                                       P.VENDEDOR = E.VENDEDOR)
                                    left outer join VEI_NEGOCIACAO N
                                       on (P.EMPRESA = N.EMPRESA and
                                       P.REVENDA = N.REVENDA and
                                       P.PROPOSTA = N.PROPOSTA and
                                       P.NEGOCIACAO_FINAL = N.NEGOCIACAO)
                                   left outer join VEI_VEICULO V
                                       on (P.EMPRESA = V.EMPRESA and
                                       P.VEICULO = V.VEICULO)
                                   left outer join OFI_FICHA_SEGUIMENTO S
                                       on (V.CHASSI = S.CHASSI)
                                   inner join VEI_COR COR
                                       on (v.EMPRESA = COR.EMPRESA AND V.COR = COR.COR)
                                   inner join VEI_MODELO m
                                       on (v.empresa = m.empresa
                                       and v.modelo = m.modelo)
                                   left join VEI_MODELO_EDICAO VME
                                       on (S.EMPRESA = VME.EMPRESA and
                                       S.MODELO = VME.MODELO and
                                       S.ANO_MODELO = VME.ANO_MODELO and 
                                       S.EDICAO = VME.EDICAO)
                                  left outer join FAT_MOVIMENTO_CAPA NFV
                                       on (V.EMPRESA_NFSAIDA = NFV.EMPRESA and
                                       V.REVENDA_NFSAIDA = NFV.REVENDA and
                                       V.NUMERO_NOTA_NFSAIDA = NFV.NUMERO_NOTA_FISCAL and
                                       V.SERIE_NOTA_FISCAL_NFSAIDA = NFV.SERIE_NOTA_FISCAL and
                                       V.TIPO_TRANSACAO_NFSAIDA = NFV.TIPO_TRANSACAO and
                                       V.CONTADOR_NFSAIDA = NFV.CONTADOR)
                                where  P.EMPRESA = :Empresa
                                   and (P.NEGOCIACAO_FINAL = N.NEGOCIACAO 
                                   and P.NEGOCIACAO_FINAL IS NOT NULL or
                                       P.NEGOCIACAO_FINAL IS NULL)
                                   and (P.SITUACAO = '2' or P.SITUACAO = '7' or P.SITUACAO ='9')");

        // Any value other than "S" keeps the list to the request's revenda.
        if(request.IncluirOutrasRevendas != "S")
        {
            queryBaseSales.Append(" and P.REVENDA = :Revenda");
        }


        // The current proposal's vehicle supplies the filter values. A missing proposal stops with
        // a 412 error.
        var veiPropostaResult = new VeiPropostaModulo(DbContext).GetVeiProposta(request.Empresa, request.Revenda, request.Proposta) ?? throw new BeltaroException("Proposta não encontrada!", statusCode: 412);
        var veiVeiculo = new VeiVeiculoModulo(DbContext).ObterVeiculo(request.Empresa, veiPropostaResult.Veiculo);

        string modelo, cor;
        string opcionais = "";
        int? anoModelo = null, anoFabricacao = null;
        string edicao = "";
        // Without a stock vehicle, the proposal's own vehicle data gives model, color and years,
        // while optionals and edition stay "" so their filters are skipped.
        if (veiVeiculo == null)
        {
            var veiProposta = new VeiPropostaVeiculoModulo(DbContext).ObterVeiPropostaVeiculo(request.Empresa, request.Revenda, request.Proposta);
            if (veiProposta != null)
            {
                modelo = veiProposta.Modelo;
                cor = veiProposta.Cor;
                anoModelo = veiProposta.AnoModelo;
                anoFabricacao = veiProposta.AnoFabrica;
            }
            else
            {
                // With no vehicle data at all, model and color become "*" and both years 0. These
                // are non-empty and non-null, so their filters are still appended and the query
                // compares against those literal values.
                modelo = "*";
                cor = "*";
                anoModelo = 0;
                anoFabricacao = 0;
            }
        }
        else
        {
            modelo = veiVeiculo.Modelo;
            cor = veiVeiculo.Cor;
            opcionais = veiVeiculo.Opcionais;
            // Years and edition come from the follow-up record found by chassis. When none exists,
            // the years stay null and the edition stays "", so those filters are left out.
            var veiFichaSeguimento = new OfiFichaSeguimentoModulo().ObterFichaSeguimento(veiVeiculo.Chassi);
            if (veiFichaSeguimento != null)
            {
                anoModelo = veiFichaSeguimento.AnoModelo;
                anoFabricacao = veiFichaSeguimento.AnoFabricacao;
                edicao = veiFichaSeguimento.Edicao?.ToString();
            }
        }

        // Each filter is added only when its value is present: null or "" strings and null years
        // add nothing. For example, model "X1", years null, color "02" adds just the model and
        // color clauses.
        if (!string.IsNullOrEmpty(modelo))
            queryBaseSales.Append(" and V.MODELO = :modelo");

        if (anoModelo != null)
            queryBaseSales.Append(" and S.ANO_MODELO = :anoModelo");

        if (anoFabricacao != null)
            queryBaseSales.Append(" and S.ANO_FABRICACAO = :anoFabricacao");

        if (!string.IsNullOrEmpty(edicao))
            queryBaseSales.Append(" and S.EDICAO = :edicao");

        if (!string.IsNullOrEmpty(cor))
            queryBaseSales.Append(" and V.COR = :cor");

        if (!string.IsNullOrEmpty(opcionais))
            queryBaseSales.Append(" and V.OPCIONAIS = :opcionais");

        // The current proposal is always excluded, so it never lists itself.
        queryBaseSales.Append(" and P.PROPOSTA <> :Proposta");

        // Every named value goes into the parameter object, whether or not its clause was appended
        // above.
        return DbContext.ObterLista<ListarUltimasPropostasResponse>(queryBaseSales.ToString(), new { request.Empresa, Revenda = request.Revenda, request.Proposta, modelo, anoModelo = anoModelo, anoFabricacao = anoFabricacao, edicao = edicao, cor, opcionais });
    }
}
