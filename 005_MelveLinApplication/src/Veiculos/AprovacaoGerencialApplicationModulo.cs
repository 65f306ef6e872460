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
    private const string ACAO_REJEICAO_DEVOLVER = "DEVOLVER";
    private const string ACAO_REJEICAO_FECHAR = "FECHAR";
    private readonly FuncoesGerais _funcoesGerais;

    public AprovacaoGerencialApplicationModulo(IMelveLinDbContext dbContext = null)
        : base(dbContext)
    {
        _funcoesGerais = new FuncoesGerais();
    }

    /// <summary>
    /// Reopening is a sequence of confirmation rounds: each unanswered question throws a dialog,
    /// and the client repeats the call with the answer filled in. All checks run before the
    /// transaction, so a dialog never leaves partial writes.
    /// </summary>
    public ReabrirPropostaResponse ReabrirProposta(ReabrirPropostaRequest model)
    {
        List<string> infos = new();
        GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(DbContext);
        GerRevendaDadosMarcaModel gerRevendaDadosMarcaModel = gerRevendaModulo.ObterDadosMarca(model.Empresa, model.Revenda);
        VeiPropostaModulo veiPropostaModulo = new VeiPropostaModulo(DbContext);
        var veiPropostaModel = veiPropostaModulo.GetVeiProposta(model.Empresa, model.Revenda, model.Proposta)
            ?? throw new BeltaroException("Proposta não encontrada!", statusCode: 412);
        VeiVeiculoModulo veiVeiculoModule = new VeiVeiculoModulo(DbContext);
        var veiVeiculo = veiVeiculoModule.ObterVeiculo(model.Empresa, veiPropostaModel.Veiculo);
        string novoUsado = ObterTipoVeiculoNovoUsado(model.Empresa, model.Revenda, model.Proposta, veiVeiculo);

        ValidarSalesForce(model.Empresa, model.Revenda, gerRevendaDadosMarcaModel.Marca, novoUsado, veiPropostaModel.TipoVenda);
        // A vehicle stocked by another branch needs explicit "S". Any other non-empty answer
        // cancels.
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
        ValidarPropostaComTituloVinculado(model.Empresa, model.Revenda, model.Proposta, parametrosVeiculo);
        VeiNegociacaoModulo veiNegociacaoModulo = new VeiNegociacaoModulo(DbContext);
        var negociacao = veiNegociacaoModulo.GetVeiNegociacao(model.Empresa, model.Revenda, model.Proposta, model.Negociacao)
            ?? throw new BeltaroException("Negociação não encontrada!", statusCode: 412);

        ValidarPropostaJaAprovadaVeiculo(model.Proposta, gerRevendaDadosMarcaModel.Marca, veiPropostaModel.Situacao, negociacao.AprGerencial, parametrosVeiculo.BloqVeiculoNegociacao, veiVeiculo?.NumeroNotaNfsaida);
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

        if (tipoIntegracaoFi == 2)
        {
            ReabriVendaServicoFi(model.Empresa, model.Revenda, veiPropostaModel.PropostaFib, negociacao.DtaEnvioAnalise, infos);
        }

        int usuario = ContextUser().ToInt();
        int? codigoVendedor = new FatVendedorModulo(DbContext).BuscaUsuarioPorVendedor(model.Empresa, model.Revenda, veiPropostaModel.Vendedor);
        // The seller must map to a user, because that user receives the reopen message.
        if (codigoVendedor == null)
            throw new BeltaroException("Vendedor inválido!", statusCode: 412);

        var dbTransaction = DbContext.BeginTrasaction();
        try
        {
            veiPropostaModulo.AtualizarDadosNegociacaoReabrirProposta(model.Empresa, model.Revenda, model.Proposta, dbTransaction);
            GravarMensagem(model.Empresa, model.Revenda, model.Proposta, usuario, Convert.ToInt32(codigoVendedor), $"Proposta Nr.[{model.Proposta}] Reaberta", dbTransaction);
            new AprovacaoGerencialPropostaModulo(DbContext).AtualizarContato(new AtualizarContatoAprovacaoPropostaModel() { Empresa = model.Empresa, Revenda = model.Revenda, Contato = veiPropostaModel.Contato, Proposta = model.Proposta, Marca = gerRevendaDadosMarcaModel.Marca, Situacao = "REABRIR", AcaoRejeicao = "" }, dbTransaction);
            veiNegociacaoModulo.ReabrirNegociacao(model.Empresa, model.Revenda, model.Proposta, model.Negociacao, dbTransaction);
            var veiPagamentoModulo = new VeiPagamentoModulo(DbContext);
            if (liberaPropostaAvonale)
            {
                veiNegociacaoModulo.ReabrirProposta(model.Empresa, model.Revenda, model.Proposta, dbTransaction);
                veiPagamentoModulo.LimparFiIntegrado(model.Empresa, model.Revenda, model.Proposta, dbTransaction);
            }
            veiPagamentoModulo.AtualizarSituacaoPagamento(model.Empresa, model.Revenda, model.Proposta, dbTransaction);

            // With frozen proposal values, the stored optionals are dropped so they are rebuilt on
            // the next negotiation.
            if (parametrosVeiculo.CongelarValoresProposta == 'S')
                new VeiPropostaOpcionalModulo(DbContext).ExcluirTodosOpcionais(model.Empresa, model.Revenda, model.Proposta, dbTransaction);

            new FinTituloModulo(DbContext).RetirarVinculoTitulosCancelados(model.Empresa, model.Revenda, model.Proposta, dbTransaction);
            DbContext.CommitTransaction();
            // The message only tells TOYO dealerships that the proposal goes back to the seller.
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
            DbContext.RollbackTransaction();
            throw;
        }
    }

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


        // New-vehicle sales of type 'N' at dealerships that use Salesforce (Renault, Ford,
        // Chrysler/Jeep) cannot be reopened here; a new order must be started in Salesforce.
        if ((utilizaSalesForce || utilizaSalesForceChr || utilizaSalesForceFord) && novoUsado == "N" && (int?)tipoVenda == (int)'N')
        {
            throw new BeltaroException("Operação não permitida. Um novo pedido, para este veículo, deve ser aberto através do Salesforce.", statusCode: 412);
        }
    }

    /// <summary>
    /// Unless the parameter allows returning proposals with titles, any receivable title of type CR
    /// in situation CA blocks reopening.
    /// </summary>
    private void ValidarPropostaComTituloVinculado(int empresa, int revenda, int proposta, VeiParametroGeralModel parametrosVeiculo)
    {
        if ((int?)parametrosVeiculo.DevolverPropostaComTitulos != (int)'S')
        {
            var finTituloModulo = new MelveLin.Financeiro.Compartilhado.Modulo.FinTituloModulo(DbContext);
            var listaTituloCpr = finTituloModulo.ListarTitulos(empresa, revenda, proposta, "CR", "CA");
            if (listaTituloCpr.IsAny())
                throw new BeltaroException("Proposta com titulo vinculado. Não pode ser reaberta.", statusCode: 412);
        }
    }

    /// <summary>
    /// Prefers the stock vehicle's flag and falls back to the proposal's vehicle record. The result
    /// is "" when neither has one, and that never matches "N" in ValidarSalesForce.
    /// </summary>
    private string ObterTipoVeiculoNovoUsado(int empresa, int revenda, int proposta, VeiVeiculoModel veiVeiculo)
    {
        string novoUsado = string.Empty;
        if (veiVeiculo == null)
        {
            var propostaVeiculo = new VeiPropostaVeiculoModulo(DbContext).ObterVeiPropostaVeiculo(empresa, revenda, proposta);
            novoUsado = (propostaVeiculo?.NovoUsado.HasValue ?? false) ? propostaVeiculo?.NovoUsado.ToString() : "";
        }
        else
        {
            novoUsado = (veiVeiculo.NovoUsado.HasValue) ? veiVeiculo.NovoUsado.ToString() : "";
        }
        return novoUsado;
    }

    /// <summary>
    /// TOYO skips the check. Otherwise a proposal counts as approved when it is in situation 7 or 9
    /// with an issued invoice. It also counts when it is not in situation 8 and is either
    /// manager-approved or the vehicle is blocked by the negotiation parameter.
    /// </summary>
    private void ValidarPropostaJaAprovadaVeiculo(int proposta, string marca, char situacaoProposta, char? aprGerencial, char bloqVeiculoNegociacao, long? numeroNotaNfsaida)
    {
        if (marca == "TOYO")
        {
            return;
        }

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

    public RejeitarPropostaResponse RejeitarProposta(RejeitarPropostaRequest request)
    {
        var parametrosVeiculoModulo = new VeiParametroModulo(DbContext);
        VeiParametroGeralModel parametrosVeiculo = parametrosVeiculoModulo.ObterVeiParametro(request.Empresa, request.Revenda);
        GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(DbContext);
        var dadosmarca = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda);
        bool cancelaIncomingOrder = VerificaCancelarIncomingOrder(request.Empresa, request.Revenda, request.Proposta, dadosmarca.Marca);
        var VeiPropostaModulo = new VeiPropostaModulo(DbContext);
        VeiPropostaModel veiProposta = VeiPropostaModulo.GetVeiProposta(request.Empresa, request.Revenda, request.Proposta)
            ?? throw new BeltaroException("Proposta não encontrada!", statusCode: 412);
        var veiVeiculoModulo = new VeiVeiculoModulo(DbContext);
        var veiVeiculo = veiVeiculoModulo.ObterVeiculo(request.Empresa, veiProposta.Veiculo);

        ValidarVeiculoOutraRevenda(request, veiProposta, veiVeiculo);
        (string acaoRejeicao, string orientacao, int motivo, string subtipoRetorno, bool cancelarEcommerce) = AvaliarAcaoRejeicao(request, parametrosVeiculo, dadosmarca, cancelaIncomingOrder, veiProposta);

        // This may rewrite motivo to -1 or 0 and returns free-text reason when needed. It must run
        // after AvaliarAcaoRejeicao, which sets the initial reason code.
        var motivoCancelamentoIncomingOrder = VerificarMotivoCancelamentoIncomingOrder(request, cancelaIncomingOrder, ref motivo);

        // The checklist prompt is asked only while no answer has been given. A "S" answer later
        // lets ExcluirChecklistVeiculo delete the checklist inside the transaction.
        if (string.IsNullOrEmpty(request.PerguntaExcluirChecklistVeiculo))
        {
            VerificaExistenciaChecklistVeiculo(request.Empresa, veiProposta.Veiculo, parametrosVeiculo.QueChecklist ?? 0);
        }

        // Rejection runs in two passes. The first pass finds related proposals and asks the user
        // about them. The second pass receives the same set back, serialised, in
        // PropostasRelacionadas. If the user answers anything other than "S", the set stays empty
        // and only the main proposal is rejected.
        HashSet<int> propostasRelacionadas = new HashSet<int>();
        if (string.IsNullOrEmpty(request.PerguntaRejeitarTodasPropostasRelacionadas))
        {
            StringBuilder cadeiaPropostas = new();
            ListarCadeiaDePropostasRelacionadas(request.Empresa, request.Revenda, request.Proposta, propostasRelacionadas, cadeiaPropostas, VeiPropostaModulo, null);
            if (propostasRelacionadas.Count > 1)
            {
                BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Existe(m) [{propostasRelacionadas.Count}] proposta(s) originada(s) a partir da proposta [{request.Proposta}]. Deseja rejeitá-la(s) também?\n{cadeiaPropostas}");
                dialogo.InformacoesComplementares = new { Campo = "PerguntaRejeitarTodasPropostasRelacionadas", PropostasRelacionadas = SerializaParametro(propostasRelacionadas) };
                throw new BeltaroException("Operação necessita de confirmação", dialogo: dialogo);
            }
        }
        else if (request.PerguntaRejeitarTodasPropostasRelacionadas == "S")
        {
            if (string.IsNullOrWhiteSpace(request.PropostasRelacionadas))
                throw new InvalidOperationException("Nenhuma proposta relacionada foi informada.");

            try
            {
                propostasRelacionadas = DeserializaParametro<HashSet<int>>(request.PropostasRelacionadas);
            }
            catch
            {
                throw new InvalidOperationException("Propostas relacionadas são inválidas.");
            }
        }

        var transaction = DbContext.IniciaTransacao();
        try
        {
            // The related set includes the original proposal itself, so the loop already covers it
            // and the else branch would only repeat it.
            if (propostasRelacionadas.IsAny())
            {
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
            CancelarOsAcessorios(request.Empresa, request.Revenda, request.Proposta, transaction);
            ExcluirChecklistVeiculo(request, parametrosVeiculo.QueChecklist ?? 0, veiProposta.Veiculo, transaction);
            DbContext.FazCommit(transaction);
        }
        catch (Exception)
        {
            DbContext.FazRollback(transaction);
            throw;
        }

        var response = new RejeitarPropostaResponse
        {
            Info = new[] { "Proposta(s) rejeitada(s) com sucesso" }
        };

        // The client is told to reopen the proposal after a "return to seller" rejection.
        if (acaoRejeicao == ACAO_REJEICAO_DEVOLVER)
        {
            response.AcoesAdicionais = new[] { "REABRIR_PROPOSTA" };
        }

        return response;
    }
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
        var acaoRejeicao = "";
        var orientacao = "";
        var motivo = 0;
        var subtipoRetorno = "";
        var cancelarEcommerce = false;

        ValidarAcaoRejeicao(request);

        if (request.AcaoRejeicao.AcaoRejeitar == 0)
        {
            acaoRejeicao = ACAO_REJEICAO_DEVOLVER;
            orientacao = request.AcaoRejeicao.DescricaoRejeicao;
            if (cancelaIncomingOrder)
            {
                motivo = -1;
            }
            subtipoRetorno = "N";
        }
        else if (request.AcaoRejeicao.AcaoRejeitar == 1)
        {
            // The lost-sale reason is mandatory only when the dealership parameter requires it.
            // Otherwise closing may proceed without it.
            if ((int?)parametrosVeiculo.ObrigarVendaPerdida == (int)'S' && request.AcaoRejeicao.MotivoVendaPerdida == null)
            {
                throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Motivo da Venda Perdida"), statusCode: 412);
            }
            acaoRejeicao = ACAO_REJEICAO_FECHAR;
            subtipoRetorno = "P";
            orientacao = request.AcaoRejeicao.DescricaoRejeicao;
            if (cancelaIncomingOrder)
            {
                if (request.AcaoRejeicao.MotivoVendaPerdida != null)
                    motivo = (int)request.AcaoRejeicao.MotivoVendaPerdida;
                else
                    motivo = -1;
            }
            if (dadosmarca.Marca == "NISS")
            {
                cancelarEcommerce = VerificaCancelarEcommerceDrabetix(request.Empresa, request.Revenda, veiProposta.Veiculo);
            }
        }

        return (acaoRejeicao, orientacao, motivo, subtipoRetorno, cancelarEcommerce);
    }

    private static void ValidarVeiculoOutraRevenda(RejeitarPropostaRequest request, VeiPropostaModel veiProposta, VeiVeiculoModel veiVeiculo)
    {
        if (veiVeiculo != null && veiProposta.Revenda != veiVeiculo.RevendaOrigem)
        {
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
        string outroMotivoCancelamentoIncomingOrder = "";
        if (cancelaIncomingOrder)
        {
            var gerMotivoModulo = new GerMotivoModulo(DbContext);
            GerMotivoModel motivo = gerMotivoModulo.BuscaDetalhesMotivo(request.Empresa, request.Revenda, motivoCancelamentoIncomingOrder);
            // A found reason without a mapped incoming-order code also yields 0.
            motivoCancelamentoIncomingOrder = motivo == null ? -1 : motivo.MotivoIncomingOrder;

            if (motivoCancelamentoIncomingOrder == 0)
            {
                if (request.IncomingOrder?.MotivoCancelamento == null)
                {
                    var dialogo = ConfiguracoesComunsDeDialogo.DialogoOk("Informe o Motivo do Cancelamento do Incoming Order.");
                    dialogo.InformacoesComplementares = new { Campo = "MotivoCancelamento" };
                    throw new BeltaroException("Motivo do Cancelamento", dialogo: dialogo);
                }
                outroMotivoCancelamentoIncomingOrder = request.IncomingOrder.MotivoCancelamento;
            }
            else if (motivoCancelamentoIncomingOrder == -1)
            {
                if (request.IncomingOrder?.MotivoCancelamento == null)
                {
                    var dialogo = ConfiguracoesComunsDeDialogo.DialogoOk("Não foi encontrado nenhum motivo de Cancelamento do Incoming Order vinculado ao motivo selecionado. Digite a descrição do cancelamento.");
                    dialogo.InformacoesComplementares = new { Campo = "MotivoCancelamento" };
                    throw new BeltaroException("Motivo do Cancelamento", dialogo: dialogo);
                }
                outroMotivoCancelamentoIncomingOrder = request.IncomingOrder.MotivoCancelamento;
                if (!string.IsNullOrEmpty(outroMotivoCancelamentoIncomingOrder))
                {
                    motivoCancelamentoIncomingOrder = 0;
                }
            }
        }

        return outroMotivoCancelamentoIncomingOrder;
    }

    private void ExcluirChecklistVeiculo(RejeitarPropostaRequest request, long idQuestionario, string veiculo, IDbTransaction transaction = null)
    {
        if (request.PerguntaExcluirChecklistVeiculo == "S")
        {
            var checkRespostaModulo = new FatCheckRespostaModulo(DbContext);
            var idRespostaCheckList = checkRespostaModulo.ObterResposta(request.Empresa, idQuestionario, veiculo, transaction);
            if (idRespostaCheckList != null)
            {
                ExcluirCheckList((long)idRespostaCheckList, transaction);
            }
        }
    }

    private void CancelarOsAcessorios(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
    {
        var ParametrosOficina = new OfiParametroModulo(DbContext);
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
        if (cancelarEcommerceDrabetix)
        {
            var nisEcommerceStatusModulo = new NisEcommerceStatusModulo(DbContext);
            long lastSequence = nisEcommerceStatusModulo.UltimaSequenciaStsEcom(request.Empresa, request.Revenda, veiProposta.Contato, transaction);
            int? lastOrderstatus = nisEcommerceStatusModulo.ObterOrderStatus(request.Empresa, request.Revenda, lastSequence, transaction);
            new VeiVeiculoModulo(DbContext).InserirRegistroECommerce(request.Empresa, request.Revenda, veiProposta.Veiculo, TipoRegistroECommerce.CheckIn, transaction);
            if (lastOrderstatus != (decimal)6)
            {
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
        if (marca == "VW")
        {
            var vwbParametroModulo = new VwbParametroModulo(DbContext);
            string utilizaIncomingOrder = vwbParametroModulo.ObterCampo<string>("UTILIZA_INCOMING_ORDER", empresa, revenda);

            if (utilizaIncomingOrder == "S")
            {
                var vwbLogIncomingOrderModulo = new VwbLogIncomingOrderModulo(DbContext);
                var registrosIncomingOrder = vwbLogIncomingOrderModulo.PesquisarRegistro(empresa, revenda, proposta, "P", "", null).ToList();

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
        if ((int?)ParametrosDrabetix.UtilizaEcommerce(empresa, revenda) == (int)'S' && !string.IsNullOrEmpty(veiculo))
        {
            return true;
        }

        return false;
    }

    private void VerificaExistenciaChecklistVeiculo(int empresa, string veiculo, long idQuestionario)
    {
        var checkRespostaModulo = new FatCheckRespostaModulo();
        var idRespostaCheckList = checkRespostaModulo.ObterResposta(empresa, idQuestionario, veiculo);
        if (idRespostaCheckList != null)
        {
            BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Deseja excluir Check List do Veículo ?");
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
        CacContatoModulo cacContatoModulo = new CacContatoModulo(DbContext);
        if (model.AcaoRejeicao == ACAO_REJEICAO_FECHAR)
            cacContatoModulo.FinalizaContato(request.Empresa, request.Revenda, model.Contato, null, true, transaction);
        if (model.AcaoRejeicao == ACAO_REJEICAO_DEVOLVER)
            cacContatoModulo.AtualizarContatoDevolucaoPropostaRejeitada(request.Empresa, request.Revenda, model.Contato, transaction);

        CacContatoModel cacContatoModel = cacContatoModulo.ObterDetalheCacContato(request.Empresa, request.Revenda, model.Contato, transaction)
            ?? throw new BeltaroException("Contato não encontrado!", statusCode: 412);

        var ParametrosVeiculo = new VeiParametroModulo(DbContext);
        VeiParametroGeralModel parametrosVeiculo = ParametrosVeiculo.ObterVeiParametro(request.Empresa, request.Revenda, transaction);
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
            cacProvidenciaModel.TipoProvidencia = 'F';
            // For closing, this relies on FinalizaContato having just set the closing date. Value
            // throws if it is still null.
            cacProvidenciaModel.DtaProvidencia = cacContatoModel.DtaFechamento.Value;
            cacProvidenciaModel.DesProvidencia = $"CANCELAMENTO DA PROPOSTA NR.[{model.Proposta}]: {model.Orientacao}";
            cacProvidenciaModel.Motivo = request.AcaoRejeicao.MotivoVendaPerdida;
            cacProvidenciaModel.AgendaTipoProv = 'T';
        }

        if (model.AcaoRejeicao == ACAO_REJEICAO_DEVOLVER)
        {
            cacProvidenciaModel.TipoProvidencia = 'C';
            cacProvidenciaModel.DtaProvidencia = DateTime.Now;
            cacProvidenciaModel.DesProvidencia = "PROPOSTA DEVOLVIDA: " + model.Orientacao;
            cacProvidenciaModel.Motivo = null;
        }

        cacProvidenciaModel.PossibilidadeFechar = 0;
        new CacProvidenciaModulo(DbContext).CriaRegistroCacProvidencia(cacProvidenciaModel, transaction);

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

        if (model.CancelarIncomingOrder)
        {
            // A non-empty result from the cancellation is an error message and aborts the whole
            // transaction.
            string resultCancelaIncomingOrder = new IncomingOrderModulo(DbContext).CancelarIncomingOrder(request.Empresa, request.Revenda, request.Proposta, model.Motivo, model.OutroMotivo, transaction);
            if (!string.IsNullOrEmpty(resultCancelaIncomingOrder))
                throw new BeltaroException(resultCancelaIncomingOrder, statusCode: 412);
            CancelarSalesForce(request.Empresa, request.Revenda, model.Proposta, transaction);
        }
    }

    /// <summary>
    /// If the caller passes a transaction, it is committed or rolled back here. This is why
    /// RenegociarProposta must call this as its last step inside its own transaction.
    /// </summary>
    public void RejeitarNegociacao(RejeitarNegociacaoRequest request, IDbTransaction transaction = null)
    {
        VeiPropostaModulo veiPropostaModulo = new VeiPropostaModulo();
        VeiPropostaModel veiProposta = veiPropostaModulo.GetVeiProposta(request.Empresa, request.Revenda, request.Proposta)
                ?? throw new BeltaroException("Proposta não encontrada!", statusCode: 412);
        VeiVeiculoModulo veiVeiculoModulo = new VeiVeiculoModulo(DbContext);
        VeiVeiculoModel veiVeiculo = veiVeiculoModulo.ObterVeiculo(request.Empresa, veiProposta.Veiculo, transaction);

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

        string situacaoAtualProposta = veiPropostaModulo.ObterSituacaoProposta(request.Empresa, request.Revenda, request.Proposta);
        if (situacaoAtualProposta == "F")
            throw new BeltaroException($"Proposta com situação [{"Frente Caixa"}] não pode ser cancelada.\r\n\r\nSolicite ao responsável pela aprovação que reprove a solicitação para que seja possível o cancelamento da proposta.\r\n\r\nSe estiver com aprovação financeira no menu: [Veículos - Atendimento - Aprovação Financeira Propostas].\r\n\r\nSe estiver com aprovação gerencial no menu: [Veículos - Atendimento - Aprovação Gerencial Propostas].", statusCode: 412);

        int usuario = ContextUser().ToInt();
        int? codigoVendedor = new FatVendedorModulo().BuscaUsuarioPorVendedor(request.Empresa, request.Revenda, veiProposta.Vendedor);
        if (codigoVendedor == null)
            throw new BeltaroException("Vendedor inválido!", statusCode: 412);
        int vendedor = (int)codigoVendedor;
        // The transaction is opened only when none was supplied.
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
            // Any failure, including validation, is wrapped in a generic error after rollback.
            throw new BeltaroException(exep, "Erro ao Rejeitar Negociação", exep.ToString(), new System.Diagnostics.StackTrace(true));
        }
    }

    /// <summary>
    /// Renegotiation can reopen a pending proposal and, for Salesforce dealerships in situation 2,
    /// either reject or reopen an approved negotiation, depending on the user's answer.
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

        string situacaoAtualProposta = veiPropostaModulo.ObterSituacaoProposta(request.Empresa, request.Revenda, request.Proposta);
        if (situacaoAtualProposta == "F")
            throw new BeltaroException($"Proposta com situação [{"Frente Caixa"}] não pode ser renegociada.", statusCode: 412);

        BuscaParametrosSalesForce(request.Empresa, request.Revenda, out bool utilizaSalesForce, out bool utilizaSalesForceChr);
        // Ford Salesforce is not considered here, unlike ValidarSalesForce.
        bool renegSales = (utilizaSalesForce || utilizaSalesForceChr) && situacaoAtualProposta == "2";

        bool reabrirProposta = VerificaReabrirPropostaPendente(request, situacaoAtualProposta, renegSales);
        (bool reabrirNegociacao, bool rejeitarNegociacao) = VerificaRejeitarNegociacaoAprovada(request, negociacao, renegSales);

        var transaction = DbContext.BeginTrasaction();
        try
        {
            if (reabrirProposta)
            {
                veiPropostaModulo.AtualizarDadosNegociacaoReabrirProposta(request.Empresa, request.Revenda, request.Proposta, transaction);
            }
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
                // The answer to the other-branch question is forced to "S" because it was already
                // asked above.
                RejeitarNegociacao(rejeicaoRequest, transaction);
            }

            if (reabrirNegociacao)
                veiNegociacaoModulo.ReabrirNegociacao(request.Empresa, request.Revenda, request.Proposta, request.Negociacao, transaction);

            // The client code is read after the commit, so a failure there would trigger a
            // rollback of an already committed transaction.
            DbContext.CommitTransaction();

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
    /// Returns (reopen, reject). Any answer other than "S" or "N" returns (false, false), so
    /// nothing is changed.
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

    private static bool VerificaReabrirPropostaPendente(RenegociarNegociacaoRequest request, string situacaoAtualProposta, bool renegSales)
    {
        // The non-short-circuit | evaluates both sides, which are both plain values here.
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

    private void BuscaParametrosSalesForce(int empresa, int revenda, out bool utilizaSalesForce, out bool utilizaSalesForceChr)
    {
        utilizaSalesForce = false;
        utilizaSalesForceChr = false;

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
    /// Approval gathers all validations and confirmation dialogs before opening the transaction.
    /// Only incoming-order, e-commerce and Salesforce side effects and the GMA records are written
    /// inside it.
    /// </summary>
    public AprovarPropostaResponse AprovarProposta(AprovarPropostaRequest request)
    {
        AprovarPropostaResponse response = new();
        int usuario = ContextUser().ToInt();
        var veiPropostaModulo = new VeiPropostaModulo(DbContext);
        var dadosProposta = veiPropostaModulo.GetVeiProposta(request.Empresa, request.Revenda, request.Proposta)
            ?? throw new BeltaroException("Proposta não encontrada", statusCode: 412);

        var aprovacaoGerencialModulo = new AprovacaoGerencialModulo(DbContext);
        var dadosValorVenda = aprovacaoGerencialModulo.ObterValorVenda(request.Empresa, request.Revenda, request.Proposta, request.Negociacao);
        var clienteModulo = new FatClienteModulo(DbContext);
        var dadosContato = clienteModulo.ConsultaContatoClienteNome(request.Empresa, request.Revenda, dadosProposta.Contato);

        VerificaPessoaPoliticamenteExposta(dadosContato, clienteModulo, usuario);
        VerificaNecessidadeAgendamentoEntrega(request, dadosProposta, dadosValorVenda);

        var veiVeiculoModulo = new VeiVeiculoModulo(DbContext);
        var dadosVeiculo = veiVeiculoModulo.ObterDadosVeiculoAprovacaoProposta(request.Empresa, dadosProposta.Veiculo);
        VeiPropostaVeiculoModulo propostaVeiculoModulo = new(DbContext);
        var propostaVeiculo = propostaVeiculoModulo.ObterVeiPropostaVeiculo(request.Empresa, request.Revenda, request.Proposta);

        // The profit check runs before the other-branch question, so its approval request may
        // appear first.
        SolicitaAprovacaoLucroAbaixoPermitido(request, usuario, dadosProposta, aprovacaoGerencialModulo, dadosValorVenda, dadosVeiculo, propostaVeiculo);

        RealizaPerguntaVeiculoOutraRevenda(request, dadosProposta, dadosVeiculo);
        VerificaPermissaoFuncaoAprovacaoGerencial(usuario, dadosProposta);
        RealizaPerguntaClienteNaoPerteceAreaAtuacaoRevenda(request, aprovacaoGerencialModulo);
        VerificaDadosVeiculo(dadosVeiculo, veiVeiculoModulo, dadosProposta, request);
        GerRevendaModulo revendaModulo = new GerRevendaModulo(DbContext);
        char veiculoNovoUsado = VerificaSituacaoVeiculo(dadosVeiculo, veiVeiculoModulo, request, usuario, dadosProposta, propostaVeiculo, response);
        var dadosMarca = revendaModulo.ObterDadosMarca(request.Empresa, request.Revenda);
        // Must run before the transaction, because it may raise the dialog asking for payment type
        // and agent.
        bool utilizaIncomingOrder = VerificaAgenteFinanceiro(request, dadosProposta, veiculoNovoUsado, dadosMarca.Marca);

        var transaction = DbContext.IniciaTransacao();
        try
        {
            GravarOsAcessoario(request, usuario, dadosProposta, dadosContato.Cliente, transaction);
            RealizaProcessoEmpenhoGma(request, response, usuario, veiPropostaModulo, transaction);
            var parametros = new VeiParametroModulo(DbContext).ObterVeiParametro(request.Empresa, request.Revenda, transaction);
            int tipoIntegracaoFi = new AprovacaoGerencialPropostaModulo().ObterTipoIntegracaoFi(request.Empresa, parametros.ChaveFib, parametros.UsaIntegracaoAvonale);

            new AprovacaoGerencialPropostaModulo(DbContext).AprovarProposta(new AprovarPropostaModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Proposta = request.Proposta,
                Negociacao = request.Negociacao,
                Usuario = usuario
            }, tipoIntegracaoFi, transaction);

            CadastrarIncomingOrder(request, dadosProposta, veiculoNovoUsado, utilizaIncomingOrder, transaction);
            RealizaProcessoSalesForceChr(request, dadosProposta, dadosMarca, parametros, dadosContato, usuario, transaction);
            // Ford is also updated inside RealizaProcessoSalesForceChr, so the Ford order is set
            // to "Approved" twice.
            AtualizaSalesForceFord(request, dadosMarca.Marca, transaction);
            AvaliarEcommerceDrabetix(request, dadosProposta, veiVeiculoModulo, dadosMarca.Marca, parametros, transaction);
            DbContext.FazCommit(transaction);
            return response;
        }
        catch
        {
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
        bool utilizaSalesForceChr = UtilizaSalesForceChr(request, dadosmarca.Marca, transaction);
        VeiVeiculoModulo veiVeiculoModulo = new VeiVeiculoModulo(DbContext);
        if (!utilizaSalesForceChr)
        {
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
            if ((int?)parametrosVeiculo.ReservaProcessos == (int)'S')
            {
                var reservaReal = veiVeiculoModulo.ObterDadosReserva(request.Empresa, dadosProposta.Veiculo, transaction);
                // Throws if no reservation row is found, since reservaReal is used unchecked.
                reserva.DtaFimReserva = (reservaReal.DtaFimReserva ?? DateTime.Now).AddHours(parametrosVeiculo.TempoReservaAprovada ?? 0);
            }
            veiVeiculoModulo.AtualizarDadosReserva(reserva, transaction);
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
        AtualizaSalesForceFord(request, dadosmarca.Marca, transaction);
    }

    private void ProcessaRetornoPropostas(AprovarPropostaRequest request, GmaParametroModel gmaParametro, IEnumerable<VeiRetornoPropostaModel> retornoProposta, int usuario, VeiPropostaModulo veiPropostaModulo, IDbTransaction transaction = null)
    {
        const int quantidade = 1;
        GmaSolicitacaoModulo gmaSolicitacaoModulo = new GmaSolicitacaoModulo(DbContext);
        GmaSolicitacaoModel gmaSolicitacaoModel = new()
        {
            NroSolicitacao = _funcoesGerais.BuscaProximoNumero(1, 1, "GMA_SOLICITACAO", "NRO_SOLICITACAO"),
            Empresa = request.Empresa,
            Revenda = request.Revenda,
            Usuario = usuario,
            Departamento = new FatVendedorModulo(DbContext).ObterDepartamento(request.Empresa, request.Revenda, usuario, transaction),
            TipoGeracao = 'M'
        };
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
        int lancamento = 0;
        foreach (var retorno in retornoProposta)
        {
            var consumoEmpModulo = new GmaMateriaisConsumoEmpModulo(DbContext);
            var listaMateriais = consumoEmpModulo.ListarMateriais(retorno.DesTipoRetorno, transaction);
            int registroMaterial = 0;
            if (!listaMateriais.IsAny())
            {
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
            var registroGmaCotacaoMaterial = gmaCotacaoMaterialModulo.ObterRegistroGmaCotacaoMaterial(gmaCotacaoMaterialModel, transaction);
            if (registroGmaCotacaoMaterial == null)
            {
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

    private void RealizaProcessoEmpenhoGma(AprovarPropostaRequest request, AprovarPropostaResponse response, int usuario, VeiPropostaModulo veiPropostaModulo, IDbTransaction transaction = null)
    {
        GmaParametroModulo gmaParametroModulo = new GmaParametroModulo();
        GmaParametroModel gmaParametro = gmaParametroModulo.ObterRegistroGmaParametro(transaction);
        if ((int?)gmaParametro?.UtilizaEmpenho == (int)'S')
        {
            IEnumerable<VeiRetornoPropostaModel> retornoProposta = new VeiRetornoModulo(DbContext).ListarRetornoProposta(request.Empresa, request.Revenda, request.Proposta, transaction);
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

    private char VerificaSituacaoVeiculo(DadosVeiculoAprovacaoPropostaModel dadosVeiculo, VeiVeiculoModulo veiVeiculoModulo, AprovarPropostaRequest request, int usuario, VeiPropostaModel dadosProposta, VeiPropostaVeiculoModel propostaVeiculo, AprovarPropostaResponse response)
    {
        // Falls back to the proposal's vehicle flag when the stock vehicle has none, using '\0'
        // when both are missing. '\0' matches neither block rule.
        char novoUsado = string.IsNullOrEmpty(dadosVeiculo?.NovoUsado) ? (propostaVeiculo?.NovoUsado ?? '\0') : dadosVeiculo.NovoUsado[0];
        var veiculoNovoUsado = novoUsado;
        GerRevendaCompleto dadosRevenda = new GerRevendaModulo(DbContext).ObterGerRevenda(request.Empresa, request.Revenda);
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
            response.Alerts.AddRange(alerta);
            veiVeiculoModulo.VerificarVeiculoDisponivelVenda(request.Empresa, dadosVeiculo.Situacao);
            if (!tudoOk)
                throw new BeltaroException("Proposta não pode ser aprovada pois o veículo possui Ordem de Serviço aberta, conforme marcação dos parâmetros \n[Bloquear Venda de Veículo Novo com O.S] e [Bloquear Venda de Veículo Usado com O.S] em Configuração - Cadastros - Empresas e Revendas, aba [Parâmetros], subaba [Geral].", statusCode: 412);
        }
        return veiculoNovoUsado;
    }

    private void VerificaDadosVeiculo(DadosVeiculoAprovacaoPropostaModel dadosVeiculo, VeiVeiculoModulo veiVeiculoModulo, VeiPropostaModel dadosProposta, AprovarPropostaRequest request)
    {
        if (dadosVeiculo != null)
        {
            FatMovimentoVeiculoModulo fatMovimentoVeiculoModulo = new FatMovimentoVeiculoModulo(DbContext);
            FinTituloModulo finTituloModulo = new FinTituloModulo(DbContext);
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
            IEnumerable<CaracteristicasOutrosVeiculosIguaisModel> listaVeiculoIguais = veiVeiculoModulo.ListarOutrosVeiculosIguais(request.Empresa, request.Revenda, request.Proposta, dadosProposta.Veiculo, dadosVeiculo.DtaCompraFabrica);
            if (listaVeiculoIguais.IsAny())
            {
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
            var operacao = fatMovimentoVeiculoModulo.ObterOperacaoMovimento(request.Empresa, request.Revenda, dadosProposta.Veiculo);
            if (operacao != null)
            {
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
                    RealizaPerguntaExisteOutroVeiculoIgual(dadosProposta, request, item, dadosVeiculo, finTituloModulo, fatMovimentoVeiculoModulo);
                }
            }
        }
        else if (request.PerguntaExisteOutroVeiculoIgualMaisTempoEstoque != "S")
            throw new BeltaroException("Operação cancelada!", statusCode: 412);

    }

    private void RealizaPerguntaExisteOutroVeiculoIgual(VeiPropostaModel dadosProposta, AprovarPropostaRequest request, CaracteristicasOutrosVeiculosIguaisModel item, DadosVeiculoAprovacaoPropostaModel dadosVeiculo, FinTituloModulo finTituloModulo, FatMovimentoVeiculoModulo fatMovimentoVeiculoModulo)
    {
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
        bool clientePertenceAreaAtuacaoRevenda = aprovacaoGerencialModulo.ClientePertenceAreaAtuacaoRevenda(request.Empresa, request.Revenda, request.Proposta);
        if (!clientePertenceAreaAtuacaoRevenda)
        {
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
        if ((int?)dadosProposta.TipoVenda == (int)'N')
        {
            bool temPermissao = _funcoesGerais.PermissaoFuncao(usuario, 627);
            if (!temPermissao)
                throw new BeltaroException($"Usuário não possui permissão para Aprovar Proposta do Tipo de Venda Normal. (Função: 627)", statusCode: 412);
        }

        if ((int?)dadosProposta.TipoVenda == (int)'D' || (int?)dadosProposta.TipoVenda == (int)'F')
        {
            bool temPermissao = _funcoesGerais.PermissaoFuncao(usuario, 628);
            if (!temPermissao)
                throw new BeltaroException($"Usuário não possui permissão para Aprovar Proposta do Tipo de Venda Direta. (Função: 628)", statusCode: 412);
        }

    }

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

    private void GravarOsAcessoario(AprovarPropostaRequest request, int usuario, VeiPropostaModel dadosProposta, int cliente, IDbTransaction transaction = null)
    {
        var parametroOficina = new OfiParametroModulo(DbContext);
        var parametroOficinaModel = parametroOficina.ObterRegistroOfiParametro(request.Empresa, request.Revenda, transaction);
        if ((int?)parametroOficinaModel.AtendAutomatico == (int)'S')
        {
            LdvAcessorioPropostaModulo ldvAcessorioPropostaModulo = new LdvAcessorioPropostaModulo(DbContext);
            string os = ldvAcessorioPropostaModulo.CriaAtendimentoAcessorio(new CriaAtendimentoAcessorioModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Proposta = request.Proposta,
                Negociacao = (dadosProposta.NegociacaoFinal == null || dadosProposta.NegociacaoFinal == 0 ? 1 : dadosProposta.NegociacaoFinal.Value),
                Usuario = usuario,
                Cliente = cliente,
            }, transaction);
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
        return (marca == "CHRY" || marca == "JEEP") && (new ChrParametroModulo(DbContext).UtilizaSalesForceChr(request.Empresa, request.Revenda, transaction));
    }

    private void AvaliarEcommerceDrabetix(AprovarPropostaRequest request, VeiPropostaModel dadosProposta, VeiVeiculoModulo veiVeiculoModulo, string marca, VeiParametroGeralModel parametrosVeiculo, IDbTransaction transaction = null)
    {
        if (marca == "NISS")
        {
            char? utilizaEcommerce = new NisParametroModulo(DbContext).UtilizaEcommerce(request.Empresa, request.Revenda);
            if ((int?)utilizaEcommerce == (int)'S' && !string.IsNullOrEmpty(dadosProposta.Veiculo))
            {
                veiVeiculoModulo.InserirRegistroECommerce(request.Empresa, request.Revenda, dadosProposta.Veiculo, TipoRegistroECommerce.Aprovacao, transaction);
                if (parametrosVeiculo.VinculaFinanceiro == 'S')
                {
                    var orderStatusId = new NisEcommerceReservaModulo(DbContext).ObterOrderStatus(request.Empresa, request.Revenda, dadosProposta.Contato, transaction);
                    var nisEcommerceStatusModulo = new NisEcommerceStatusModulo(DbContext);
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
            if ((int?)new ForParametroModulo(DbContext).RetornaDadosForParametro(request.Empresa, request.Revenda, transaction)?.UtilizaSalesForce == (int)'S')
            {
                new ForSalesPedidoModulo(DbContext).AtualizaPedidoSalesFord(request.Empresa, request.Revenda, request.Proposta, "Approved", transaction);
            }
        }
    }

    private bool VerificaAgenteFinanceiro(AprovarPropostaRequest request, VeiPropostaModel dadosProposta, char veiculoNovoUsado, string marca)
    {
        if (marca == "VW")
        {
            var utilizaIncomingOrder = new VwbParametroModulo(DbContext).ObterCampo<string>("UTILIZA_INCOMING_ORDER", request.Empresa, request.Revenda) == "S";
            if (utilizaIncomingOrder)
            {
                if ((int?)dadosProposta.TipoVenda == (int)'N' && veiculoNovoUsado == 'N')
                {
                    // This throws a null reference if AgenteFinanceiro itself is not sent.
                    if (request.AgenteFinanceiro.TipoPagamento is null || request.AgenteFinanceiro.AgenteFinanceiro is null)
                    {
                        BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.DialogoOk("É necessário selecionar o Tipo de Pagamento e o Agente Financeiro!");
                        dialogo.InformacoesComplementares = new { Campo = "SelecionarAgenteFinanceiro" };
                        throw new BeltaroException("", dialogo: dialogo);
                    }
                }
            }
            return utilizaIncomingOrder;
        }
        return false;
    }

    private void VerificaPessoaPoliticamenteExposta(ClienteNomeModel dadosContato, FatClienteModulo fatClienteModulo, int usuario)
    {
        char? pessoaPoliticamenteExposta = fatClienteModulo.ObterRegistroFatPessoaPoliticamenteExposta(dadosContato.Cliente)?.PessoaPoliticamenteExposta;
        // A politically exposed client blocks approval unless the user has function 584.
        if ((int?)pessoaPoliticamenteExposta == (int)'S' && !_funcoesGerais.PermissaoFuncao(usuario, 584))
        {
            throw new BeltaroException("Proposta com Pessoa Politicamente Exposta. Será Necessário aprovação Especial. (Função 584)", statusCode: 412);
        }
    }

    private void VerificaNecessidadeAgendamentoEntrega(AprovarPropostaRequest request, VeiPropostaModel dadosProposta, ValorVendaModel dadosValorVenda)
    {
        VeiAgendaEntregaModulo veiAgendaEntregaModulo = new VeiAgendaEntregaModulo(DbContext);

        var lanreriaParametroModulo = new LanreriaParametroModulo(DbContext);
        if (lanreriaParametroModulo.UtilizaWCD(request.Empresa, request.Revenda))
        {
            if ((int?)dadosProposta.TipoVenda == (int)'N')
            {
                //uma dat e hora nula indica que o agendamento de entrega naõ possui data prevista de entrega registrado
                bool datAgendamentoEntregaNaoExiste = veiAgendaEntregaModulo.BuscarPrevisaoEntrega(request.Empresa, request.Revenda, request.Proposta, dadosValorVenda.Veiculo) is null;
                if (datAgendamentoEntregaNaoExiste)
                {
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
        if ((int?)dadosProposta.TipoVenda == (int)'N' && !_funcoesGerais.PermissaoFuncao(usuario, 424))
        {
            //2mar consulta modelo que contém os dados da família.
            var veiModeloModulo = new VeiModeloModulo(DbContext);
            // propostaVeiculo and dadosModelo are used without a null check.
            var dadosModelo = veiModeloModulo.ObterRegistroVeiModelo(request.Empresa, propostaVeiculo.Modelo);

            //3mar consulta negociações aprovadas associadas a proposta que são do modelo e chassi desejado
            IEnumerable<PropostaNeogociacaoModel> listaPropostaNegociacoesAprovadas = aprovacaoGerencialModulo.ObterAprovacaoGerencialPropostaNegociacaoAsync(request.Empresa, request.Revenda, request.Proposta, dadosValorVenda.Veiculo, dadosProposta.Pedido ?? 0, dadosVeiculo.Chassi);
            if (listaPropostaNegociacoesAprovadas != null)
            {
                PropostaNeogociacaoModel negociacao = listaPropostaNegociacoesAprovadas.FirstOrDefault(p => p.Proposta == request.Proposta && p.Negociacao == request.Negociacao)
                    ?? throw new BeltaroException("Negociação não encontrada!", statusCode: 412);

                // Null profit counts as 0%. The value sent to approval is clamped to -99..99; for
                // example, 150 becomes 99. The comparison itself uses the unclamped value.
                double percLucro = (double)(negociacao.PerLucro ?? 0);

                double percentualParaComparar = Math.Clamp(percLucro, -99, 99);

                if (percLucro < dadosModelo.PercentualLucro)
                {
                    GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(request.Empresa, request.Revenda, dadosProposta.Contato, usuario, 424, "Proposta com % de Lucro abaixo do informado no Cadastro do Modelo de Veículo. Função 424.\r\nSolicitar autorização?", true, null, -1, 'V', percentualParaComparar, 0, 0, 0, "", true, null, "Prop.com % de Lucro abaixo do informado no Cad. Modelo de Veículo");
                }

                RealizaAvaliacoesLimiteLucro(negociacao, request, dadosProposta, usuario, percentualParaComparar, dadosValorVenda);
            }
        }
    }

    private void RealizaAvaliacoesLimiteLucro(PropostaNeogociacaoModel negociacao, AprovarPropostaRequest request, VeiPropostaModel dadosProposta, int usuario, double percentualParaComparar, ValorVendaModel dadosValorVenda)
    {

        //3maR O valre do percentual de lucro não atende o informado no parâmetro para a família, solicitar aprovação.
        if (negociacao.ValLucro != null && negociacao.ValLucro > 0 && negociacao.PercLucro != null && negociacao.PercLucro > 0)
        {
            if (negociacao.PerLucro < negociacao.PercLucro)
            {
                double percentualSolicitado = (double)Math.Clamp(negociacao.PerLucro ?? 0, -99, 99);
                GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(request.Empresa, request.Revenda, dadosProposta.Contato, usuario, 424, "Proposta com % de Lucro abaixo do informado no Cadastro da Família do Veículo. Função 424\r\nSolicitar autorização?", true, null, -1, 'V', percentualSolicitado, 0, 0, 0, "", true, null, "Prop. com % de Lucro abaixo do informado no Cad. Família de Veículo");
            }

            //3mar O valor do lucro dado na proposta não está de acordo com o definido na família, requer aprovação
            decimal valorLucro = new VeiculoCompartilhadoModulo(DbContext).CalculaRentabilidade(request.Empresa, request.Revenda, dadosValorVenda.Veiculo, "L", DateTime.Now);

            if (valorLucro < (decimal)negociacao.ValLucro)
            {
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
        return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(value)));
    }

    /// <summary>
    /// Throws on input that is not valid Base64 or JSON. RejeitarProposta converts that into its
    /// own error message.
    /// </summary>
    T DeserializaParametro<T>(string value)
    {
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

        visitados.Add(proposta);

        IEnumerable<int> propostasRelacionadas = veiPropostaModulo.ListarPropostasRelacionadas(empresa, revenda, proposta, transaction);
        if (propostasRelacionadas.IsAny())
        {
            // The text builds lines such as "10 => 11, 12" followed by ", " separators before each
            // recursive step. It is only shown in the confirmation dialog and is never parsed.
            resultado.Append($"{proposta} => {string.Join(", ", propostasRelacionadas)}");
            foreach (var propostaRelacionada in propostasRelacionadas)
            {
                resultado.Append(", ");
                ListarCadeiaDePropostasRelacionadas(empresa, revenda, propostaRelacionada, visitados, resultado, veiPropostaModulo, transaction);
            }
        }
    }

    private void CancelarSalesForce(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
    {
        GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(DbContext);
        var dadosmarca = gerRevendaModulo.ObterDadosMarca(empresa, revenda, transaction);

        if (dadosmarca.Marca == "FORD")
        {
            if ((int?)new ForParametroModulo(DbContext).RetornaDadosForParametro(empresa, revenda, transaction)?.UtilizaSalesForce == (int)'S')
            {
                new ForSalesPedidoModulo(DbContext).AtualizaPedidoSalesFord(empresa, revenda, proposta, "Canceled", transaction);
            }
        }

        if (dadosmarca.Marca == "RENA")
        {
            new SalesForce().SalesAtualizaPedido(empresa, revenda, proposta, OperacaoPedido.Cancelar);
        }

        if (dadosmarca.Marca == "CHRY" || dadosmarca.Marca == "JEEP")
        {
            FuncoesSalesForceChryslerBD funcoesSalesForceChryslerBD = new FuncoesSalesForceChryslerBD();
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
        checkRespostaModulo.ExcluiResposta(idResposta, transaction);
    }

    /// <summary>
    /// The same text is used as both subject and body.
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
        var dadosProposta = new VeiPropostaModulo(DbContext).GetVeiProposta(request.Empresa, request.Revenda, request.Proposta)
            ?? throw new BeltaroException("Proposta não encontrada", statusCode: 412);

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

    public IEnumerable<ListarUltimasPropostasResponse> ListarUltimasPropostas(ListarUltimasPropostasRequest request)
    {
        // Lists proposals in situation 2, 7 or 9 for the same company, matching the current
        // proposal's vehicle by model, years, edition, colour and optionals where those are known.
        // ValorVenda sums payments of the final negotiation, or of negotiation 1 when no final
        // negotiation is set.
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

        // Unless the request says "S", results are limited to the requesting dealership.
        if(request.IncluirOutrasRevendas != "S")
        {
            queryBaseSales.Append(" and P.REVENDA = :Revenda");
        }


        var veiPropostaResult = new VeiPropostaModulo(DbContext).GetVeiProposta(request.Empresa, request.Revenda, request.Proposta) ?? throw new BeltaroException("Proposta não encontrada!", statusCode: 412);
        var veiVeiculo = new VeiVeiculoModulo(DbContext).ObterVeiculo(request.Empresa, veiPropostaResult.Veiculo);

        string modelo, cor;
        string opcionais = "";
        int? anoModelo = null, anoFabricacao = null;
        string edicao = "";
        // When the proposal has no stock vehicle, the characteristics come from the proposal's
        // vehicle record. Optionals and edition then stay empty, so those filters are not applied.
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
                // With no vehicle data at all, model and colour become "*" and both years become
                // 0. These are non-empty and non-null, so the filters are still appended with
                // these values.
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
            var veiFichaSeguimento = new OfiFichaSeguimentoModulo().ObterFichaSeguimento(veiVeiculo.Chassi);
            if (veiFichaSeguimento != null)
            {
                anoModelo = veiFichaSeguimento.AnoModelo;
                anoFabricacao = veiFichaSeguimento.AnoFabricacao;
                edicao = veiFichaSeguimento.Edicao?.ToString();
            }
        }

        // Each filter is added only when a value exists. A missing value widens the search instead
        // of excluding rows.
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

        // The proposal being evaluated is always excluded from its own list of comparable sales.
        queryBaseSales.Append(" and P.PROPOSTA <> :Proposta");

        // Every filter value is passed as a bind parameter even when its clause was not appended;
        // only the clauses added above constrain the result.
        return DbContext.ObterLista<ListarUltimasPropostasResponse>(queryBaseSales.ToString(), new { request.Empresa, Revenda = request.Revenda, request.Proposta, modelo, anoModelo = anoModelo, anoFabricacao = anoFabricacao, edicao = edicao, cor, opcionais });
    }
}
