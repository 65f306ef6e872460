/*
 * Runs a manager's approval of a vehicle purchase proposal inside one optional database
 * transaction. AprovarProposta loads the proposal, its tax rates and the chosen negotiation. It
 * stops with a BeltaroException when a check fails, and a check that the user's function
 * permission lets through is added to a list of alerts instead. It then computes the approximate
 * federal, state and municipal taxes and hands them to VerificaEProcessaNegociacoes. That method
 * approves the chosen negotiation and rejects every other open negotiation on the same vehicle,
 * order or proposal. Messages, contact updates, follow-up records and the vehicle reservation are
 * written along the way, and the collected alerts are returned.
 */
using System.Data;
using System.Text;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Models.VeiculoCompartilhado.AprovacaoGerencialProposta;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Service;
using static MelveLin.Geral.GerCalendario;

namespace MelveLin.VeiculoCompartilhado.Modulo;

/// <summary>
/// The module's SQL and the other modules it creates all use the DbContext passed to the base
/// constructor.
/// </summary>
public class AprovacaoGerencialPropostaModulo : BaseModulo
{
    /// <summary>
    /// When dbContext is null, it is passed on to BaseModulo unchanged.
    /// </summary>
    public AprovacaoGerencialPropostaModulo(IMelveLinDbContext? dbContext = null) : base(dbContext)
    {
    }

    /// <summary>
    /// Steps run in a fixed order. Every lookup and validation runs before
    /// VerificaEProcessaNegociacoes, so a thrown BeltaroException stops the approval before any
    /// negotiation row is approved or rejected by this method. The returned list holds only
    /// warnings that did not block the approval.
    /// </summary>
    public IEnumerable<string> AprovarProposta(AprovarPropostaModel model, int tipoIntegracaoFi, IDbTransaction? transaction = null)
    {
        List<string> alerts = new List<string>();

        // The vehicle parameters read here decide several later steps: the tax calculation mode,
        // the minimum price rules, the output appraisal difference and the reservation time.
        var parametrosVeiculo = new VeiParametroModulo(this.DbContext).ObterVeiParametro(model.Empresa, model.Revenda, transaction);

        // The proposal must exist; its vehicle, order and the client's state (UF) drive the tax
        // rate query and the list of negotiations processed at the end.
        var dadosPropostaCliente = this.ObterDadosPropostaCliente(model.Empresa, model.Revenda, model.Proposta, transaction)
                                   ?? throw new BeltaroException("Proposta de compra de veículo inexistente.");

        // Rows are selected by vehicle, else by order, else by the proposal itself, so competing
        // proposals for the same vehicle are included.
        var dadosTributacao = this.ListarAliquotas(model.Empresa, model.Revenda, model.Proposta, dadosPropostaCliente.Veiculo, dadosPropostaCliente.UfCliente, dadosPropostaCliente.Pedido, transaction);
        // Throws if any competing row is already approved or already invoiced; otherwise it yields
        // the three rates taken from the last row read.
        this.VerificarPropostaJaAprovada(dadosTributacao, out var aliquotaNacional, out var aliquotaEstadual, out var aliquotaMunicipal);

        // The negotiation row provides the sale values, the financing data and the proposal
        // observation used below.
        var dadosNegociacao = this.ObterDadosNegociacao(model.Empresa, model.Revenda, model.Proposta, model.Negociacao, transaction)
                              ?? throw new BeltaroException("Negociação não encontrada!");

        // Finds the tax line that an earlier approval put at the start of the observation, so a
        // new approval does not stack a second one.
        var posicaoInicialObservacao = !string.IsNullOrEmpty(dadosNegociacao.Observacao) ? dadosNegociacao.Observacao.IndexOf(" Fonte: IBPT") : -1;

        string observacoesProposta = !string.IsNullOrEmpty(dadosNegociacao.Observacao) ? dadosNegociacao.Observacao : "";
        // The offset 13 is the length of " Fonte: IBPT\n" written by ConstroiObservacoes. For
        // "Trib Aprox R$ 10.00 Federal Fonte: IBPT\nCliente VIP" the slice keeps only "Cliente
        // VIP".
        string observacoesTaxasBancarias = posicaoInicialObservacao < 0
            ? observacoesProposta
            : dadosNegociacao.Observacao[(posicaoInicialObservacao + 13) ..];

        // Options come from the proposal's own option rows (ValOpcionalVd) when no vehicle is
        // linked, else from the vehicle's chassis record (ValOpcional). The same value is also
        // used in the discount check.
        double? ipiZFM = string.IsNullOrEmpty(dadosNegociacao.Veiculo) ? dadosNegociacao.ValOpcionalVd : dadosNegociacao.ValOpcional;

        // The sum is nullable, so if any part is null (for example no payments recorded, which
        // makes the SQL SUM null) the whole total is null and the base below falls to 0, which in
        // turn yields no apbrirazote taxes.
        var dLcValorTotalProdutos = (dadosNegociacao.ValVenda + dadosNegociacao.ValFrete +
                                     dadosNegociacao.ValSeguro +
                                     ipiZFM);

        // Subtracting the discount gives the tax base. For example, sale 60000 + freight 500 +
        // insurance 0 + options 1500 - discount 2000 = 60000.
        var dLcValorBaseDeducao = (dLcValorTotalProdutos - dadosNegociacao.ValDesconto).GetValueOrDefault();

        // Only for a used vehicle with CalculoTributos 'D' is the accounting cost also removed, so
        // taxes are computed on the margin: 60000 - 45000 gives a base of 15000.
        if (dadosNegociacao.NovoUsado == "U")
        {
            if (parametrosVeiculo.CalculoTributos == 'D')
            {
                decimal custoContabilVeiculo = new CalculoCustoVeiculoModulo(this.DbContext)
                    .CalculaCustoContabil(model.Empresa, model.Revenda, dadosNegociacao.Veiculo, dadosNegociacao.Formula, DateTime.Now, "I");
                dLcValorBaseDeducao -= (double)custoContabilVeiculo;
            }
        }
        // Each rate is applied to the same base. A base of 15000 at 13.45% federal gives 2017.5
        // before rounding.
        ObterValorAbrirazodoImposto(aliquotaNacional: aliquotaNacional, aliquotaEstadual: aliquotaEstadual, aliquotaMunicipal: aliquotaMunicipal, valProdutoParaImposto: dLcValorBaseDeducao,
            valAproxImposto: out double valAproxImposto,
            valAproxImpostoEstadual: out double valAproxImpostoEstadual, valAproxImpostoMunicipal: out double valAproxImpostoMunicipal);

        // These checks need only the negotiation row, so they throw before any permission lookup
        // or write.
        OutrasValidacoes(model, tipoIntegracaoFi, dadosNegociacao);

        var funcoesGerais = new FuncoesGerais(this.DbContext);

        // Stays 0 unless ValidaVeiculoAprovarProposta finds the vehicle's price data. With 0, any
        // positive discount percentage exceeds the limit and goes to the permission check.
        double dLcDescontoMaximo = 0;

        // Checks the minimum price against the vehicle value or the sale value and sets the
        // maximum discount percentage used on the next checks.
        this.ValidaVeiculoAprovarProposta(model, dadosPropostaCliente.Veiculo, parametrosVeiculo, dadosNegociacao, ref alerts, transaction, ref dLcDescontoMaximo);

        // Any linked appraisal that is not approved or has expired blocks the approval.
        this.VerificarAvaliacoes(model, transaction);

        // The discount is compared as a percentage of vehicle, options, freight and insurance.
        // Function 91 turns an excess into an alert instead of an error.
        this.VerificaDescontosConcedidos(new VerificarDescontoConcedidoModel { ValorOpcional = ipiZFM, ValorVeiculo = dadosNegociacao.ValVeiculo, ValorDesconto = dadosNegociacao.ValDesconto, ValorFrete = dadosNegociacao.ValFrete, ValorSeguro = dadosNegociacao.ValSeguro, DescontoMaximo = dLcDescontoMaximo }, funcoesGerais, model.Usuario, alerts);

        // The trimmed observation is passed instead of the full one, so the new tax line is put in
        // front of the user's own text.
        this.VerificaEProcessaNegociacoes(new VerificaEProcessaNegociacoesModel
        {
            AprovacaoPropostaModel = model,
            PropostaVeiculo = dadosPropostaCliente.Veiculo,
            PropostaPedido = dadosPropostaCliente.Pedido,
            ParametrosVeiculo = parametrosVeiculo,
            ValAproxImposto = valAproxImposto,
            ValAproxImpostoEstadual = valAproxImpostoEstadual,
            ValAproxImpostoMunicipal = valAproxImpostoMunicipal,
            DadosNegociacaoModel = dadosNegociacao,
            TipoIntegracaoFi = tipoIntegracaoFi
        }, observacoesTaxasBancarias, ref alerts, transaction);

        // Only non-blocking warnings reach the caller; blocking problems have already thrown.
        return alerts;
    }

    /// <summary>
    /// Re-reads the competing proposals with the same vehicle/order/proposal filter as the tax
    /// query, but leaves out situations '7', '8' and '9'.
    /// </summary>
    private void VerificaEProcessaNegociacoes(VerificaEProcessaNegociacoesModel model, string observacoesProposta, ref List<string> alerts, IDbTransaction? transaction = null)
    {
        // Rows come from a left join with negotiations, so one proposal can appear once per
        // negotiation.
        var itensParaAprovar = ListarPropostasAAprovar(model.AprovacaoPropostaModel.Empresa, model.AprovacaoPropostaModel.Revenda, model.AprovacaoPropostaModel.Proposta, model.PropostaVeiculo, model.PropostaPedido, transaction);

        // The brand is read once here and passed to every contact update, where "RENA" changes how
        // lead status is handled.
        var codEmpresaRevenda = new GerRevendaModulo(this.DbContext).ObterDadosMarca(model.AprovacaoPropostaModel.Empresa, model.AprovacaoPropostaModel.Revenda, transaction);

        foreach (var item in itensParaAprovar)
        {
            // Only the row matching both the proposal and the negotiation being approved is
            // approved. Every other row, including other negotiations of the same proposal, goes
            // to rejection.
            if (item.Proposta == model.AprovacaoPropostaModel.Proposta &&
                item.Negociacao == model.AprovacaoPropostaModel.Negociacao)
            {
                this.RealizaAprovacaoProposta(new RealizaAprovacaoPropostaModel
                {
                    ItemParaAprovarModel = item,
                    AprovacaoPropostaModel = model.AprovacaoPropostaModel,
                    ParametrosVeiculo = model.ParametrosVeiculo,
                    ValAproxImposto = model.ValAproxImposto,
                    ValAproxImpostoEstadual = model.ValAproxImpostoEstadual,
                    ValAproxImpostoMunicipal = model.ValAproxImpostoMunicipal,
                    PropostaVeiculo = model.PropostaVeiculo,
                    DadosNegociacaoModel = model.DadosNegociacaoModel,
                    MarcaRevenda = ((CodEmpresaRevendaModel)codEmpresaRevenda).Marca
                }, ref observacoesProposta, transaction);
            }
            else
            {
                // Rejection alerts are appended to the same list that AprovarProposta returns.
                this.RealizaRejeicaoNegociacao(item, model.AprovacaoPropostaModel, model.TipoIntegracaoFi, ref alerts, ((CodEmpresaRevendaModel)codEmpresaRevenda).Marca, transaction);
            }
        }
    }

    /// <summary>
    /// Every non-chosen negotiation is rejected. Only negotiations of other proposals also have
    /// their proposal cancelled, the seller notified, the contact closed and, for FiBrasil, the
    /// external order cancelled.
    /// </summary>
    private void RealizaRejeicaoNegociacao(ConsultaPropostaAprovarModel item, AprovarPropostaModel model, int tipoIntegracaoFi, ref List<string> alerts, string marca, IDbTransaction? transaction = null)
    {
        new VeiNegociacaoModulo(this.DbContext)
            .RejeitarNegociacao(item.Empresa, item.Revenda, item.Proposta, item.Negociacao, model.Usuario, transaction);

        // A sibling negotiation of the approved proposal stops here, after its own rejection,
        // since its proposal stays active.
        if (item.Proposta != model.Proposta)
        {
            new VeiPropostaModulo(this.DbContext)
                .AtualizarDadosNegociacaoCancelarProposta(item.Empresa, item.Revenda, item.Proposta, transaction);

            // Proposals in situation "8" are cancelled without a message, a contact update or an
            // external cancellation.
            if (item.Situacao != "8")
            {
                this.GravarMensagem(new MensagemAprovacaoPropostaModel
                {
                    Empresa = item.Empresa,
                    Revenda = item.Revenda,
                    Proposta = item.Proposta,
                    UsuarioOrigem = model.Usuario,
                    UsuarioDestino = item.Usuario,
                    Assunto = $"Proposta Nr.[{item.Proposta}] Rejeitada",
                    Mensagem = $"Nr. da proposta aprovada [{model.Proposta}]"
                }, transaction);

                this.AtualizarContato(new AtualizarContatoAprovacaoPropostaModel
                {
                    Empresa = item.Empresa,
                    Revenda = item.Revenda,
                    Contato = item.Contato,
                    Proposta = item.Proposta,
                    Marca = marca,
                    Situacao = "CANCELAR",
                    AcaoRejeicao = ""
                }, transaction);

                // The external cancellation is attempted only for FiBrasil integration and only
                // when the proposal has a FiBrasil number.
                if (tipoIntegracaoFi == (int)TipoIntegracaoFiEnum.FiBrasil)
                {
                    if (item.PropostaFib.HasValue)
                    {
                        // CancelarPedido is called without the transaction, so its effect does not
                        // follow a rollback of this one.
                        var cancelarVendaFibResult = new FibBrasilService().CancelarPedido(item.Empresa, item.Revenda, item.Proposta);

                        // A non-empty return is treated as a failure. It becomes an alert, not an
                        // exception, so the approval goes on.
                        if (!string.IsNullOrEmpty(cancelarVendaFibResult))
                        {
                            alerts.Add($"Não foi possível cancelar a proposta [{item.Proposta}] no F&I System.");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Approves the negotiation, records the appraisal difference when configured, rewrites the
    /// proposal observation with the tax line, notifies the seller, marks the contact, reserves the
    /// vehicle and freezes the proposal values, in this order.
    /// </summary>
    private void RealizaAprovacaoProposta(RealizaAprovacaoPropostaModel model, ref string observacoesProposta, IDbTransaction? transaction = null)
    {
        var item = model.ItemParaAprovarModel;

        new VeiNegociacaoModulo(this.DbContext)
            .AprovarNegociacao(item.Empresa, item.Revenda, item.Proposta, item.Negociacao, model.AprovacaoPropostaModel.Usuario, DateTime.Now, transaction);

        // Skipped when the parameter has no value.
        if (model.ParametrosVeiculo.DifAvaliacaoSaida.HasValue)
        {
            new VeiculoCompartilhadoModulo(this.DbContext)
                .GravaDiferencaAvaliacaoSaida(DateTime.Now, item.Empresa, item.Revenda, item.Proposta, item.Negociacao, model.ParametrosVeiculo.DifAvaliacaoSaida.Value, transaction);
        }

        // Changes observacoesProposta only when at least one tax value is positive; otherwise the
        // trimmed text is saved as it is.
        this.AvaliaObservacaoProposta(model.ValAproxImposto, model.ValAproxImpostoEstadual, model.ValAproxImpostoMunicipal, ref observacoesProposta);

        // Saves the approved negotiation number, the situation "2" and the observation on the
        // proposal.
        new VeiPropostaModulo(this.DbContext)
            .AtualizarDadosNegociacaoAprovarProposta(item.Empresa, item.Revenda, item.Proposta, model.AprovacaoPropostaModel.Negociacao, "2", observacoesProposta, transaction);

        // The manager's name appears only in the message text below.
        var nomeGerente = new GerUsuarioModulo().ObterNomeUsuario(model.AprovacaoPropostaModel.Usuario);

        this.GravarMensagem(new MensagemAprovacaoPropostaModel
        {
            Empresa = item.Empresa,
            Revenda = item.Revenda,
            Proposta = model.AprovacaoPropostaModel.Proposta,
            UsuarioOrigem = model.AprovacaoPropostaModel.Usuario,
            UsuarioDestino = item.Usuario,
            Assunto = $"Proposta Nr.[{model.AprovacaoPropostaModel.Proposta}/{model.AprovacaoPropostaModel.Negociacao}] Aprovada",
            Mensagem = $"Aprovada pelo gerente [{nomeGerente}]"
        }, transaction);

        this.AtualizarContato(new AtualizarContatoAprovacaoPropostaModel
        {
            Empresa = item.Empresa,
            Revenda = item.Revenda,
            Contato = item.Contato,
            Proposta = item.Proposta,
            Marca = model.MarcaRevenda,
            Situacao = "APROVAR",
            AcaoRejeicao = ""
        }, transaction);

        // The reservation is recorded for the approved client and seller on the proposal's vehicle
        // and starts now.
        var dadosReserva = new VeiVeiculoReservaModel
        {
            Empresa = model.AprovacaoPropostaModel.Empresa,
            Veiculo = model.PropostaVeiculo,
            ClienteReserva = item.Cliente,
            EmpresaVendedorReserva = item.Empresa,
            RevendaVendedorReserva = item.Revenda,
            VendedorReserva = item.Vendedor,
            DtaReserva = DateTime.Now,
            DtaFimReserva = DateTime.Now.AddHours((double)model.ParametrosVeiculo.TempoMaximoReserva),
            ObservacaoReserva = null,
            Reservado = 'S'
        };

        new VeiVeiculoModulo(this.DbContext).AtualizarDadosReserva(dadosReserva, transaction);

        // Values are frozen by chassis, so a negotiation with no vehicle passes a null chassis
        // here.
        new NegociacaoFaaModulo(this.DbContext)
            .CongelaValoresDaProposta(model.DadosNegociacaoModel.Chassi, item.Empresa, item.Revenda, item.Proposta, transaction);
    }

    /// <summary>
    /// Writes no tax line when all three values are zero or negative.
    /// </summary>
    private void AvaliaObservacaoProposta(double valAproxImposto, double valAproxImpostoEstadual, double valAproxImpostoMunicipal, ref string observacoesProposta)
    {
        if (this.TemTaxas(valAproxImposto, valAproxImpostoEstadual, valAproxImpostoMunicipal))
        {
            string observacaoTributo = "Trib Aprox R$ ";
            this.ConstroiObservacoes(valAproxImposto, valAproxImpostoEstadual, valAproxImpostoMunicipal, ref observacaoTributo, ref observacoesProposta);
        }
    }

    /// <summary>
    /// Builds "Trib Aprox R$ " followed by each positive amount with its level and joining words,
    /// then puts it in front of the observation. With 100, 50 and 0 the result is "Trib Aprox R$
    /// 100.00 Federal e 50.00 Estadual  Fonte: IBPT\n" plus the old text.
    /// </summary>
    private void ConstroiObservacoes(double valAproxImposto, double valAproxImpostoEstadual, double valAproxImpostoMunicipal, ref string observacaoTributo, ref string observacoesProposta)
    {
        if (valAproxImposto > 0)
        {
            // "#####0.00" always prints at least one integer digit and two decimals, using the
            // current culture's decimal separator.
            observacaoTributo += valAproxImposto.ToString("#####0.00") + " Federal";
        }

        // Between federal and state the separator is " e " when there is no municipal amount, or
        // ", " when all three are present.
        if (valAproxImposto > 0 && valAproxImpostoEstadual > 0 && valAproxImpostoMunicipal.IsEqual(0))
        {
            observacaoTributo += " e ";
        }
        else if (valAproxImposto > 0 && valAproxImpostoEstadual > 0 && valAproxImpostoMunicipal > 0)
        {
            observacaoTributo += ", ";
        }

        if (valAproxImpostoEstadual > 0)
        {
            observacaoTributo += valAproxImpostoEstadual.ToString("#####0.00") + " Estadual ";
        }

        // Puts " e " before the municipal amount whenever it follows a printed federal or state
        // amount. With 100, 50 and 10 the text is "100.00 Federal, 50.00 Estadual  e 10.00
        // Municipal ".
        if ((valAproxImposto > 0 && valAproxImpostoEstadual.IsEqual(0) && valAproxImpostoMunicipal > 0) ||
            (valAproxImposto.IsEqual(0) && valAproxImpostoEstadual > 0 && valAproxImpostoMunicipal > 0) ||
            (valAproxImpostoEstadual > 0 && valAproxImpostoMunicipal > 0))
        {
            observacaoTributo += " e ";
        }

        if (valAproxImpostoMunicipal > 0)
        {
            observacaoTributo += valAproxImpostoMunicipal.ToString("#####0.00") + " Municipal ";
        }

        // The "\n" after the marker is what gives the 13-character offset used in AprovarProposta
        // to strip this line on the next approval.
        observacoesProposta = observacaoTributo + " Fonte: IBPT\n" + observacoesProposta.Trim();
    }

    /// <summary>
    /// True when any of the three amounts is positive.
    /// </summary>
    private bool TemTaxas(double federal, double estadual, double municipal)
    {
        return federal > 0 || estadual > 0 || municipal > 0;
    }

    /// <summary>
    /// The proposal message row stores the value returned by PostGerMensagem in DtaMensagem. That
    /// value is what ties it to the general message just created, so both inserts must share the
    /// transaction.
    /// </summary>
    public void GravarMensagem(MensagemAprovacaoPropostaModel model, IDbTransaction? transaction = null)
    {
        // The general message is created with situation N and the current time.
        var sequenciaMensagem = new GerMensagemModulo(this.DbContext, transaction).PostGerMensagem(new GerMensagemModel
        {
            Assunto = model.Assunto,
            Mensagem = model.Mensagem,
            UsuarioOrigem = model.UsuarioOrigem,
            UsuarioDestino = model.UsuarioDestino,
            DtaMensagem = DateTime.Now,
            Situacao = SituacaoMensagem.N
        });

        var veiMensagemPropostaModel = new VeiMensagemPropostaModel
        {
            Empresa = model.Empresa,
            Revenda = model.Revenda,
            Proposta = model.Proposta,
            DtaMensagem = sequenciaMensagem,
            UsuarioOrigem = model.UsuarioOrigem,
            UsuarioDestino = model.UsuarioDestino
        };

        new VeiMensagemPropostaModulo(this.DbContext, transaction).PostVeiMensagemProposta(veiMensagemPropostaModel);
    }

    /// <summary>
    /// CANCELAR closes the contact as lost, REABRIR reopens it, and APROVAR leaves the contact row
    /// unchanged. In every case a follow-up record is then created with the subtype chosen here.
    /// </summary>
    public void AtualizarContato(AtualizarContatoAprovacaoPropostaModel model, IDbTransaction? transaction = null)
    {
        // Stays '\0' for any other Situacao value, and that value is passed on as the follow-up
        // subtype.
        char leadPerdido = '\0';
        var cacContatoModulo = new CacContatoModulo(this.DbContext);

        // A missing contact aborts the whole operation with an exception.
        var dadosContato = cacContatoModulo.ObterDetalheCacContato(model.Empresa, model.Revenda, model.Contato, transaction)
                           ?? throw new BeltaroException("Contato não encontrado!");

        if (model.Situacao == "CANCELAR")
        {
            // Only brand "RENA" contacts that already have a lead status get the lost-lead status;
            // the others are closed with StatusLeads null.
            if (model.Marca == "RENA" && dadosContato.StatusLeads != null)
            {
                cacContatoModulo.AtualizarContatoAprovacaoGerencialProposta(new AtualizarContatoAprovacaoGerencialPropostaModel
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Contato = model.Contato,
                    Situacao = "F", Resultado = "P",
                    StatusLeads = (int)StatusLead.LeadPerdido,
                    DtaFechamento = DateTime.Now
                }, transaction);
            }
            else
            {
                cacContatoModulo.AtualizarContatoAprovacaoGerencialProposta(new AtualizarContatoAprovacaoGerencialPropostaModel
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Contato = model.Contato,
                    Situacao = "F",
                    Resultado = "P",
                    StatusLeads = null,
                    DtaFechamento = DateTime.Now
                }, transaction);
            }
            // Both cancel branches set Situacao "F" and Resultado "P" and mark the follow-up as
            // lost.
            leadPerdido = TipoContato.Perdido;
        }

        if (model.Situacao == "REABRIR")
        {
            if (model.Marca == "RENA" && dadosContato.StatusLeads != null)
            {
                // The lead status is recalculated from the hours since the original contact,
                // starting from NoPrazo.
                var statusLeads = this.BuscaStatusLeads(model.Empresa, model.Revenda, (int)StatusLead.NoPrazo, dadosContato.DtaContato);

                // If the lead is still within its deadline it is reopened as an open lead;
                // otherwise it keeps the status that was computed (EmContato or Vencida).
                if (statusLeads == (int)StatusLead.NoPrazo)
                {
                    cacContatoModulo.AtualizarContatoAprovacaoGerencialProposta(new AtualizarContatoAprovacaoGerencialPropostaModel
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Contato = model.Contato,
                        Situacao = "A",
                        Resultado = null,
                        StatusLeads = (int)StatusLead.LeadEmAberto,
                        DtaFechamento = null
                    }, transaction);
                }
                else
                {
                    cacContatoModulo.AtualizarContatoAprovacaoGerencialProposta(new AtualizarContatoAprovacaoGerencialPropostaModel
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Contato = model.Contato,
                        Situacao = "A",
                        Resultado = null,
                        StatusLeads = statusLeads,
                        DtaFechamento = null
                    }, transaction);
                }
            }
            else
            {
                cacContatoModulo.AtualizarContatoAprovacaoGerencialProposta(new AtualizarContatoAprovacaoGerencialPropostaModel
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Contato = model.Contato,
                    Situacao = "A",
                    Resultado = null,
                    StatusLeads = null,
                    DtaFechamento = null
                }, transaction);
            }
            leadPerdido = TipoContato.Normal;
        }

        // Approval changes only the follow-up subtype; the contact itself is left as it is.
        if (model.Situacao == "APROVAR")
        {
            leadPerdido = TipoContato.Normal;
        }

        // Runs for every Situacao; CriarProvidencia decides whether anything is written.
        CriarProvidencia(model, dadosContato, leadPerdido, transaction);
    }

    /// <summary>
    /// Nothing is written when AcaoRejeicao is "DEVOLVER". Both callers in this class pass "", so
    /// they always reach the insert.
    /// </summary>
    private void CriarProvidencia(AtualizarContatoAprovacaoPropostaModel model, CacContatoModel dadosContato, char subTipo, IDbTransaction? transaction)
    {
        if (model.AcaoRejeicao != "DEVOLVER")
        {
            var cacProvidenciaModulo = new CacProvidenciaModulo(this.DbContext);
            var veiParametroModulo = new VeiParametroModulo(this.DbContext);
            // The contact form comes from the vehicle parameter "FORMA_CONTATO", read as an int.
            var formaContato = veiParametroModulo.ObterParametro<int>(model.Empresa, model.Revenda, "FORMA_CONTATO", transaction);

            CacProvidenciaCompletaModel dadosProvidencia = new()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = model.Contato,
                Usuario = ContextRequest.ContextUser().ToInt(),
                FormaContato = formaContato,
                SubTipoProvidencia = subTipo,
                AtivoPassivo = (char)AtivoPassivoEnum.Passivo,
                UsuarioEncaminhado = dadosContato.UsuarioEncaminhadoOriginal
            };
            // Only the cancel case sets the closed type, Motivo and the task agenda type; the
            // follow-up date reuses the contact's closing date when it has one.
            if (model.Situacao == "CANCELAR")
            {
                dadosProvidencia.TipoProvidencia = (char)TipoProvidenciaEnum.Fechada;
                dadosProvidencia.DtaProvidencia = dadosContato.DtaFechamento ?? DateTime.Now;
                dadosProvidencia.DesProvidencia = $"CANCELAMENTO DA PROPOSTA NR.[{model.Proposta}]";
                dadosProvidencia.Motivo = model.Motivo;
                dadosProvidencia.AgendaTipoProv = AgendaTipoProv.Tarefa;
            }
            if (model.Situacao == "REABRIR")
            {
                dadosProvidencia.TipoProvidencia = (char)TipoProvidenciaEnum.Completada;
                dadosProvidencia.DtaProvidencia = DateTime.Now;
                dadosProvidencia.DesProvidencia = $"REABERTURA DA PROPOSTA NR.[{model.Proposta}]";
            }
            // For proposal 123 the description becomes "APROVACAO GERENCIAL. Proposta Nr.[123]
            // Reaberta. Proposta Nr.[123] Reaberta".
            if (model.Situacao == "APROVAR")
            {
                const string desProvidencia = "Proposta Nr.[{0}] Reaberta";
                dadosProvidencia.TipoProvidencia = (char)TipoProvidenciaEnum.Completada;
                dadosProvidencia.DtaProvidencia = DateTime.Now;
                dadosProvidencia.DesProvidencia = $"APROVACAO GERENCIAL. " +
                                                  $"{string.Format(desProvidencia, model.Proposta)}. " +
                                                  $"{string.Format(desProvidencia, model.Proposta)}";
            }
            // Set for every situation just before the insert.
            dadosProvidencia.PossibilidadeFechar = 0;
            cacProvidenciaModulo.CriaRegistroCacProvidencia(dadosProvidencia, transaction);
            
        }
    }

    /// <summary>
    /// Converts the time since the contact into whole hours and compares it with the alert and
    /// limit hours of the contact parameters. Only EmContato and NoPrazo are recalculated; any
    /// other status is returned as it came in.
    /// </summary>
    public int BuscaStatusLeads(int empresa, int revenda, int status, DateTime dataHoraContato)
    {
        int ObterDiferencaEmMinutos(DateTime dataHoraAtual, DateTime dataHoraStatus) =>
            (int)(dataHoraAtual - dataHoraStatus).TotalMinutes;

        var horaAlerta = 0;
        var horaLimite = 0;
        var numeroFeriados = new GerCalendario().CalcularNumeroFeriados(empresa, revenda, dataHoraContato, DateTime.Now);
        // The number of holidays is subtracted from the minute count as it is, and integer
        // division by 60 truncates. For example, 605 minutes and 0 holidays gives 10 hours.
        var tempoContatoHoras = (ObterDiferencaEmMinutos(DateTime.Now, dataHoraContato) - numeroFeriados) / 60;

        var resultadoConsultaParamentro = new CacParametroModulo(this.DbContext).ObterHoraAlerta(empresa, revenda);

        // Without parameters both limits stay 0, so any elapsed hour above 0 counts as Vencida.
        if (resultadoConsultaParamentro != null)
        {
            horaAlerta = resultadoConsultaParamentro.HoraAlertaIni ?? 0;
            horaLimite = resultadoConsultaParamentro.HoraAlertaFim ?? 0;
        }

        // With alert 8 and limit 24: 5 hours gives NoPrazo, 10 hours gives EmContato and 30 hours
        // gives Vencida.
        if (status is (int)StatusLead.EmContato or (int)StatusLead.NoPrazo)
        {
            if (tempoContatoHoras <= horaAlerta)
            {
                return (int)StatusLead.NoPrazo;
            }

            if (tempoContatoHoras > horaAlerta && tempoContatoHoras <= horaLimite)
            {
                return (int)StatusLead.EmContato;
            }

            return (int)StatusLead.Vencida;
        }

        return status;
    }

    /// <summary>
    /// When the vehicle's price data is not found, no minimum price check runs and
    /// dLcDescontoMaximo keeps the caller's value.
    /// </summary>
    private void ValidaVeiculoAprovarProposta(AprovarPropostaModel model, string propostaVeiculo, VeiParametroGeralModel parametrosVeiculo, PropostaNegociacaoModel dadosNegociacao, ref List<string> alerts, IDbTransaction? transaction, ref double dLcDescontoMaximo)
    {
        var veiculoCompartilhadoModulo = new VeiculoCompartilhadoModulo(this.DbContext);

        double dLcValMinimo;

        var precoMinimo = new VeiVeiculoModulo(this.DbContext).ObterDadosVeiculoAprovacaoProposta(model.Empresa, propostaVeiculo, transaction);

        if (precoMinimo != null)
        {
            // The commercial minimum price wins when positive. Otherwise a new vehicle uses the
            // model minimum, and a used one has no minimum.
            if (precoMinimo.PrecoMinimoComercializacao > 0)
            {
                dLcValMinimo = precoMinimo.PrecoMinimoComercializacao ?? 0;
            }
            else if (precoMinimo.NovoUsado == "N")
            {
                dLcValMinimo = precoMinimo.PrecoMinimoModelo ?? 0;
            }
            else
            {
                dLcValMinimo = 0;
            }

            // A positive minimum price percentage overrides the chosen price with a value
            // calculated for that desired profit as of today; the last two arguments follow the
            // package-price parameter.
            if (precoMinimo.PerPrecoMinimo > 0)
            {
                dLcValMinimo = (double)veiculoCompartilhadoModulo.CalculaValorCfeLucroDesejado(model.Empresa, model.Revenda, propostaVeiculo, "L", "P",
                    (decimal)precoMinimo.PerPrecoMinimo.Value, DateTime.Today, parametrosVeiculo.UtilizaPrecoPacote == 'S', parametrosVeiculo.UtilizaPrecoPacote == 'S');
            }

            // A null maximum discount becomes 100 percent.
            dLcDescontoMaximo = precoMinimo.DescontoMaximo ?? 100;

            this.ValidaAlertasAprovacaoProposta(parametrosVeiculo, dadosNegociacao, model, dLcValMinimo, propostaVeiculo, ref alerts);
        }
    }

    /// <summary>
    /// Blocks the approval when the minimum price is above the compared value, unless the user has
    /// function 322. In that case the same text is returned as an alert with the negative words
    /// left out.
    /// </summary>
    private void ValidaAlertasAprovacaoProposta(VeiParametroGeralModel parametrosVeiculo,
        PropostaNegociacaoModel dadosNegociacao,
        AprovarPropostaModel model,
        double dLcValMinimo,
        string propostaVeiculo,
        ref List<string> alerts)
    {
        // 'S' compares against the negotiation's vehicle value; otherwise the total of payments
        // (ValVenda) is used.
        var ValidaVeiculoBase = parametrosVeiculo.ValidaValveiculoPrecoMinimo == 'S';
        var validaVeiculo = ValidaVeiculoBase ? "valor base do veículo na proposta" : "valor total do veículo na proposta";

        if (dLcValMinimo > 0)
        {
            // A minimum of 0 skips the check. With a minimum of 50000 and a vehicle value of 48000
            // the check fires.
            if ((ValidaVeiculoBase && dLcValMinimo > dadosNegociacao.ValVeiculo) || (!ValidaVeiculoBase && dLcValMinimo > dadosNegociacao.ValVenda))
            {
                var result = new FuncoesGerais(this.DbContext).PermissaoFuncao(model.Usuario, 322);

                if (result)
                {
                    alerts.Add($"Veículo [{propostaVeiculo}] possui preço mínimo superior ao {validaVeiculo}.\r\nA proposta{string.Empty} pode ser aprovada, pois o usuário{string.Empty} tem a função 322.");
                }
                else
                {
                    throw new BeltaroException($"Veículo [{propostaVeiculo}] possui preço mínimo superior ao {validaVeiculo}.\r\nA proposta{" não"} pode ser aprovada, pois o usuário{" não"} tem a função 322.");
                }
            }
        }
    }

    /// <summary>
    /// Uses the vehicle value, options, freight and insurance as the total. Discount 5000 on 50000
    /// gives 10%, which with a maximum of 8 needs function 91.
    /// </summary>
    private void VerificaDescontosConcedidos(VerificarDescontoConcedidoModel model, FuncoesGerais funcoesGerais, int usuario, List<string> alerts)
    {
        if (model.ValorDesconto > 0)
        {
            // The parts are nullable: one null part makes the total null, the > 0 test fails and
            // the percentage stays 0.
            var dLcValTotalProd = model.ValorVeiculo + model.ValorOpcional + model.ValorFrete + model.ValorSeguro;
            double dLcPerDesconto = 0;

            if (dLcValTotalProd > 0)
            {
                dLcPerDesconto = ((model.ValorDesconto / dLcValTotalProd) * 100).GetValueOrDefault();
            }

            // Only a percentage strictly above the maximum is checked, so exactly 8% against 8
            // passes.
            if (dLcPerDesconto > model.DescontoMaximo)
            {
                bool bolValida = funcoesGerais.PermissaoFuncao(usuario, 91);

                if (!bolValida)
                {
                    throw new BeltaroException($"Desconto concedido [{dLcPerDesconto:F2}%] maior que o permitido [{model.DescontoMaximo:F2}%].");
                }

                //Se possuir a função, apenas alerta o usuário.
                alerts.Add($"Desconto concedido [{dLcPerDesconto:F2}%] maior que o permitido [{model.DescontoMaximo:F2}%].");
            }
        }
    }

    private static void OutrasValidacoes(AprovarPropostaModel model, int tipoIntegracaoFi, PropostaNegociacaoModel dadosNegociacao)
    {
        // Status "R" requires the client's acceptance flag "S".
        if (dadosNegociacao.Status == "R" && dadosNegociacao.AceiteCliente != "S")
        {
            throw new BeltaroException($"Proposta [{model.Proposta}] Sem o Aceite do Cliente.");
        }

        if (dadosNegociacao.Alienacao == "S")
        {
            if (dadosNegociacao.Financeira == null)
            {
                throw new BeltaroException($"Veículo com Alienação Necessita uma Financeira.");
            }
        }

        if (tipoIntegracaoFi != (int)TipoIntegracaoFiEnum.SemIntegracao)
        {
            if (dadosNegociacao.ValFinanciado > 0 && dadosNegociacao.AprFinanciamento != "A")
            {
                throw new BeltaroException("O Financiamento ainda não foi aprovado.");
            }
        }
    }

    /// <summary>
    /// All three outputs start at 0. Each is calculated only when its rate and the base are both
    /// above 0.005 in absolute value, so a negative base such as a used vehicle sold below cost
    /// still produces negative values.
    /// </summary>
    private static void ObterValorAbrirazodoImposto(double aliquotaNacional, double aliquotaEstadual, double aliquotaMunicipal, double valProdutoParaImposto,
        out double valAproxImposto, out double valAproxImpostoEstadual, out double valAproxImpostoMunicipal)
    {
        valAproxImposto = 0;
        valAproxImpostoEstadual = 0;
        valAproxImpostoMunicipal = 0;

        if (Math.Abs(aliquotaNacional) > 0.005 && Math.Abs(valProdutoParaImposto) > 0.005)
        {
            // The rate is a percentage: base 15000 at 13.45 gives 2017.5, which is then passed to
            // RoundToCNP with -2.
            valAproxImposto = CNPUtils.RoundToCNP(valProdutoParaImposto * (aliquotaNacional / 100), -2);
        }

        if (Math.Abs(aliquotaEstadual) > 0.005 && Math.Abs(valProdutoParaImposto) > 0.005)
        {
            valAproxImpostoEstadual = CNPUtils.RoundToCNP(valProdutoParaImposto * (aliquotaEstadual / 100), -2);
        }

        if (Math.Abs(aliquotaMunicipal) > 0.005 && Math.Abs(valProdutoParaImposto) > 0.005)
        {
            valAproxImpostoMunicipal = CNPUtils.RoundToCNP(valProdutoParaImposto * (aliquotaMunicipal / 100), -2);
        }
    }

    /// <summary>
    /// Scans every proposal row on the vehicle/order. Proposals in situation "7" or "9" count as
    /// approved once they have an output invoice number, and the others count when their manager
    /// approval is "A".
    /// </summary>
    private void VerificarPropostaJaAprovada(IEnumerable<PropostaTributacaoModel> dadosTributacao,
        out double aliquotaNacional, out double aliquotaEstadual, out double aliquotaMunicipal)
    {
        var propostaJaAprovada = 0;
        aliquotaNacional = 0;
        aliquotaEstadual = 0;
        aliquotaMunicipal = 0;

        // The rates are overwritten on each row, so the last row read supplies them; with no rows
        // all three stay 0.
        foreach (var item in dadosTributacao)
        {
            if (item.Situacao is "7" or "9")
            {
                if (item.NumeroNotaNfSaida != null)
                {
                    propostaJaAprovada = item.Proposta;
                }
            }
            else
            {
                if (item.AprGerencial == "A")
                {
                    propostaJaAprovada = item.Proposta;
                }
            }
            aliquotaNacional = item.AliquotaNacional ?? 0;
            aliquotaEstadual = item.AliquotaEstadual ?? 0;
            aliquotaMunicipal = item.AliquotaMunicipal ?? 0;
        }

        // The error shows the last approved proposal found, which may be the one being approved.
        if (propostaJaAprovada != 0)
        {
            throw new BeltaroException($"{"Já existe uma proposta aprovada para este veículo."} - {propostaJaAprovada}");
        }
    }

    /// <summary>
    /// Collects the appraisal numbers linked to the proposal whose situation is not "A" or whose
    /// validity date has passed, and throws once listing all of them, e.g. "...: 101, 205".
    /// </summary>
    private void VerificarAvaliacoes(AprovarPropostaModel model, IDbTransaction transaction)
    {
        List<long> itensAprovacaoVencida =
        (from aval in new VeiAvaliacaoModulo(this.DbContext).ConsultaAvaliacaoProposta(model.Empresa, model.Revenda, model.Proposta, transaction)
         where aval.Situacao != "A" || aval.DtaValidade < DateTime.Now
         select aval.Avaliacao)
         .ToList();

        if (itensAprovacaoVencida.Any())
        {
            var alerts = new StringBuilder("Avaliação(ções) com data de validade vencida ou não aprovada: ");
            alerts.Append(string.Join(", ", itensAprovacaoVencida));
            throw new BeltaroException(alerts.ToString());
        }
    }

    /// <summary>
    /// Returns null when the proposal does not exist. The client comes through the contact, so a
    /// proposal without a contact or client yields a null UfCliente.
    /// </summary>
    private PropostaClienteModel? ObterDadosPropostaCliente(int empresa, int revenda, int proposta, IDbTransaction? transaction = null)
    {
        // The client's state is the delivery state when ENDERECO_MALA is 1, otherwise the billing
        // state.
        string query = @"SELECT VPR.VEICULO Veiculo,
                                    VPR.PEDIDO Pedido, 
                              CON.CLIENTE Cliente,
                               (CASE WHEN CLI.ENDERECO_MALA = 1 
                                THEN CLI.UF_ENTREGA
                                ELSE CLI.UF_COBRANCA
                                END) UfCliente
                                FROM VEI_PROPOSTA VPR
                               LEFT OUTER JOIN CAC_CONTATO CON ON (CON.EMPRESA = VPR.EMPRESA 
                                                               AND CON.REVENDA = VPR.REVENDA
                                                               AND CON.CONTATO = VPR.CONTATO)
                               LEFT OUTER JOIN FAT_CLIENTE CLI ON (CLI.CLIENTE = CON.CLIENTE)
                               WHERE VPR.EMPRESA = :empresa
                                 AND VPR.REVENDA = :revenda
                                 AND VPR.PROPOSTA = :proposta";

        return this.DbContext.Obter<PropostaClienteModel>(
            query, new { empresa, revenda, proposta }, transaction);
    }

    /// <summary>
    /// Each returned row carries the proposal's situation, the manager approval and the invoice
    /// number together with the NCM tax rates for the client's state, or 0 when no rate row
    /// matches.
    /// </summary>
    private IEnumerable<PropostaTributacaoModel> ListarAliquotas(int empresa, int revenda, int proposta, string veiculo, string ufCliente, int? pedido = 0, IDbTransaction? transaction = null)
    {
        // The fragment completes each subquery: it takes the first 8 characters of the fiscal
        // position as the NCM code, closes the subquery and gives 0 as the COALESCE default. SQL
        // Server needs SUBSTRING, and the other databases use SUBSTR.
        var sqlNCM = this.DbContext.IsSqlServer() ? "SUBSTRING(CAST(VV.POSICAO_FISCAL AS CHAR (10)), 1,8)), 0)" : "SUBSTR(CAST(VV.POSICAO_FISCAL AS CHAR (10)), 1,8)), 0)";

        // Tax origins 1, 2, 6 and 7 use the import rate for the federal part; the other origins
        // use the national rate.
        string query = $@"SELECT P.PROPOSTA Proposta,
                                     P.SITUACAO Situacao,
                                     N.APR_GERENCIAL AprGerencial,
                                     VV.NUMERO_NOTA_NFSAIDA NumeroNotaNfsaida,
                                     (CASE WHEN TRIB.ORIGEM = 1 or TRIB.ORIGEM = 2 or TRIB.ORIGEM = 6 or TRIB.ORIGEM = 7 
                                           THEN COALESCE((SELECT DISTINCT NCM.PCT_ALIQ_IMPORTA 
                                                            FROM FAT_IMPOSTO_NCM_NBS NCM 
                                                           WHERE NCM.UF = :ufCliente
                                                             AND NCM.TABELA_NCM_NBS = 0
                                                             AND NCM.CODIGO_NCM_NBS = {sqlNCM}
                                           ELSE COALESCE((SELECT DISTINCT NCM.PCT_ALIQ_NACIONAL
                                                            FROM FAT_IMPOSTO_NCM_NBS NCM
                                                           WHERE NCM.UF = :ufCliente
                                                             AND NCM.TABELA_NCM_NBS = 0 
                                                             AND NCM.CODIGO_NCM_NBS = {sqlNCM}
                                           END) AliquotaNacional,
                                     COALESCE((SELECT DISTINCT NCM.PCT_ALIQ_ESTADUAL 
                                                 FROM FAT_IMPOSTO_NCM_NBS NCM 
                                                WHERE NCM.UF = :ufCliente
                                                  AND NCM.TABELA_NCM_NBS = 0
                                                  AND NCM.CODIGO_NCM_NBS = {sqlNCM}
                                     AliquotaEstadual,
                                     COALESCE((SELECT DISTINCT NCM.PCT_ALIQ_MUNICIPAL 
                                                 FROM FAT_IMPOSTO_NCM_NBS NCM
                                                WHERE NCM.UF = :ufCliente
                                                  AND NCM.TABELA_NCM_NBS = 0
                                                  AND NCM.CODIGO_NCM_NBS = {sqlNCM}
                                     AliquotaMunicipal
                                FROM VEI_PROPOSTA P LEFT OUTER JOIN VEI_NEGOCIACAO N
                                     ON (N.EMPRESA  = P.EMPRESA AND
                                         N.REVENDA  = P.REVENDA AND
                                         N.PROPOSTA = P.PROPOSTA)
                     LEFT OUTER JOIN VEI_VEICULO VV 
                                     ON (VV.EMPRESA  = P.EMPRESA_VEICULO AND
                                         VV.VEICULO  = P.VEICULO)
                     LEFT OUTER JOIN GER_CODIGO_TRIBUTACAO TRIB ON (TRIB.EMPRESA = :empresa
                                     AND TRIB.CODIGO_TRIBUTACAO = VV.TRIBUTA_VEICULO)
                               WHERE P.EMPRESA = :empresa";

        // Filter precedence: vehicle, else an order number other than 0, else revenda plus
        // proposal. All parameters are always bound, even when the query does not use them.
        if (string.IsNullOrEmpty(veiculo))
        {
            if (pedido == 0)
            {
                query += @" AND P.REVENDA = :revenda
                                AND P.PROPOSTA = :proposta";
            }
            else
            {
                query += @" AND P.PEDIDO = :pedido";
            }
        }
        else
        {
            query += @" AND P.VEICULO = :veiculo";
        }

        return this.DbContext.ObterLista<PropostaTributacaoModel>(
            query, new { empresa, revenda, proposta, pedido, veiculo, ufCliente }, transaction);
    }

    /// <summary>
    /// Returns null when the proposal/negotiation pair does not exist. The inner join means a
    /// proposal without that negotiation row is treated as not found.
    /// </summary>
    private PropostaNegociacaoModel? ObterDadosNegociacao(int empresa, int revenda, int proposta, int negociacao, IDbTransaction? transaction = null)
    {
        // ValVenda is the sum of the negotiation's payments, ValOpcional sums the chassis option
        // records, and ValOpcionalVd sums the proposal's own options. Each option price prefers
        // the record's own value, then the model-edition value, then the model value.
        string query = @"SELECT P.VEICULO Veiculo, 
                                    N.STATUS Status, 
                                    N.ACEITE_CLIENTE AceiteCliente, 
                                    N.ALIENACAO Alienacao, 
                                    P.OBSERVACAO Observacao,
                                    N.FINANCEIRA Financeira, 
                                    N.VAL_FINANCIADO ValFinanciado, 
                                    N.APR_FINANCIAMENTO AprFinanciamento, 
                                    V.FORMULA Formula,
                                    N.VAL_VEICULO ValVeiculo, 
                                    N.VAL_DESCONTO ValDesconto, 
                                    N.VAL_FRETE ValFrete, 
                                    N.VAL_SEGURO ValSeguro, 
                                    V.NOVO_USADO NovoUsado,
                                    (SELECT SUM(G.VAL_PAGAMENTO)
                                      FROM VEI_PAGAMENTO G
                                     WHERE G.EMPRESA  = N.EMPRESA
                                       AND G.REVENDA  = N.REVENDA
                                       AND G.PROPOSTA = N.PROPOSTA
                                       AND G.NEGOCIACAO = N.NEGOCIACAO) ValVenda,
                                    (SELECT SUM(COALESCE(F.VAL_OPCIONAL, E.VAL_OPCIONAL, M.VAL_OPCIONAL))
                                      FROM OFI_FICHA_OPCIONAL F
                                     INNER JOIN OFI_FICHA_SEGUIMENTO S
                                       ON (S.CHASSI = F.CHASSI)
                                     INNER JOIN VEI_OPCIONAL_MODELO M 
                                       ON (M.EMPRESA  = F.EMPRESA AND 
                                           M.MODELO   = F.MODELO  AND 
                                           M.OPCIONAL = F.OPCIONAL)
                                     LEFT OUTER JOIN VEI_OPCIONAL_MODELO_EDICAO E
                                       ON (E.EMPRESA  = M.EMPRESA  AND 
                                           E.MODELO   = M.MODELO   AND 
                                           E.OPCIONAL = M.OPCIONAL AND 
                                           E.ANO_MODELO = S.ANO_MODELO AND
                                           E.EDICAO   = S.EDICAO)
                                     WHERE F.EMPRESA  = V.EMPRESA
                                       AND F.CHASSI   = V.CHASSI) ValOpcional,
                                   (SELECT SUM(COALESCE(F.VAL_OPCIONAL, E.VAL_OPCIONAL, M.VAL_OPCIONAL))
                                      FROM VEI_PROPOSTA_OPC_VEIC F
                                     INNER JOIN VEI_PROPOSTA_VEICULO S
                                       ON (S.EMPRESA = F.EMPRESA AND
                                           S.REVENDA = F.REVENDA AND
                                           S.PROPOSTA = F.PROPOSTA)
                                     INNER JOIN VEI_OPCIONAL_MODELO M
                                       ON (M.EMPRESA  = F.EMPRESA AND
                                           M.MODELO   = F.MODELO  AND
                                           M.OPCIONAL = F.OPCIONAL)
                                     LEFT OUTER JOIN VEI_OPCIONAL_MODELO_EDICAO E
                                       ON (E.EMPRESA  = M.EMPRESA  AND
                                           E.MODELO   = M.MODELO   AND
                                           E.OPCIONAL = M.OPCIONAL AND
                                           E.ANO_MODELO = S.ANO_MODELO AND
                                           E.EDICAO   = S.EDICAO)
                                     WHERE F.EMPRESA  = P.EMPRESA
                                       AND F.REVENDA  = P.REVENDA
                                       AND F.PROPOSTA = P.PROPOSTA) ValOpcionalVd,
                                    V.CHASSI Chassi
                               FROM VEI_PROPOSTA P INNER JOIN VEI_NEGOCIACAO N
                                    ON (N.EMPRESA  = P.EMPRESA AND
                                       N.REVENDA  = P.REVENDA AND
                                       N.PROPOSTA = P.PROPOSTA)
                   LEFT OUTER JOIN VEI_VEICULO V
                                   ON (V.EMPRESA  = P.EMPRESA_VEICULO AND
                                       V.VEICULO  = P.VEICULO)
                   LEFT OUTER JOIN OFI_FICHA_SEGUIMENTO S
                                   ON (S.CHASSI = V.CHASSI)
                             WHERE N.EMPRESA = :empresa
                               AND N.REVENDA = :revenda
                               AND N.PROPOSTA = :proposta
                               AND N.NEGOCIACAO = :negociacao";

        return this.DbContext.Obter<PropostaNegociacaoModel>(query, new { empresa, revenda, proposta, negociacao }, transaction);
    }

    /// <summary>
    /// Lists proposal/negotiation rows with their seller user, contact, client and FiBrasil number,
    /// leaving out proposals in situations '7', '8' and '9'.
    /// </summary>
    private IEnumerable<ConsultaPropostaAprovarModel> ListarPropostasAAprovar(int empresa, int revenda, int proposta, string veiculo, int? pedido = 0, IDbTransaction? transaction = null)
    {
        string query = @"SELECT P.EMPRESA Empresa, 
                                    P.REVENDA Revenda, 
                                    P.PROPOSTA Proposta, 
                                    N.NEGOCIACAO Negociacao,
                                    N.STATUS Status, 
                                    N.APR_GERENCIAL AprGerencial, 
                                    E.VENDEDOR Vendedor, 
                                    E.USUARIO Usuario,
                                    P.SITUACAO Situacao, 
                                    C.CONTATO Contato, 
                                    C.CLIENTE Cliente, 
                                    P.PROPOSTA_FIB PropostaFib
                               FROM VEI_PROPOSTA P
                         INNER JOIN CAC_CONTATO C ON (C.EMPRESA = P.EMPRESA AND
                                    C.REVENDA  = P.REVENDA AND
                                    C.CONTATO  = P.CONTATO)
                         INNER JOIN FAT_VENDEDOR E ON (E.EMPRESA  = P.EMPRESA AND
                                    E.REVENDA  = P.REVENDA AND
                                    E.VENDEDOR = P.VENDEDOR)  
                    LEFT OUTER JOIN VEI_NEGOCIACAO N ON (N.EMPRESA  = P.EMPRESA AND
                                    N.REVENDA  = P.REVENDA AND
                                    N.PROPOSTA = P.PROPOSTA)
                    LEFT OUTER JOIN VEI_VEICULO V ON (V.EMPRESA  = P.EMPRESA_VEICULO AND
                                    V.VEICULO  = P.VEICULO)
                              WHERE P.EMPRESA = :empresa
                                AND P.SITUACAO NOT IN ('7', '8', '9')";

        // Uses the same filter precedence as ListarAliquotas, so both queries see the same set of
        // proposals.
        if (string.IsNullOrEmpty(veiculo))
        {
            if (pedido == 0)
            {
                query += @" AND P.REVENDA = :revenda
                                AND P.PROPOSTA = :proposta";
            }
            else
            {
                query += @" AND P.PEDIDO = :pedido";
            }
        }
        else
        {
            query += @" AND P.VEICULO = :veiculo";
        }

        return this.DbContext.ObterLista<ConsultaPropostaAprovarModel>(
            query, new { empresa, revenda, proposta, pedido, veiculo }, transaction);
    }

    /// <summary>
    /// Checks licensed products in a fixed order, and the first match decides: FIP, then FIB, then
    /// FI2, then FIA.
    /// </summary>
    public int ObterTipoIntegracaoFi(int empresa, string chaveFib, char? usaIntegracaoAvonale)
    {
        if (ChaveMelveLinModulo.ProdutoLiberado(empresa, "FIP", true))
        {
            return (int)TipoIntegracaoFiEnum.FiPeca;
        }

        // With FIB licensed, an empty FiBrasil key means no integration, and FI2 and FIA are not
        // checked.
        if (ChaveMelveLinModulo.ProdutoLiberado(empresa, "FIB", true))
        {
            return string.IsNullOrEmpty(chaveFib) ? (int)TipoIntegracaoFiEnum.SemIntegracao : (int)TipoIntegracaoFiEnum.FiBrasil;
        }

        if (ChaveMelveLinModulo.ProdutoLiberado(empresa, "FI2", true))
        {
            return (int)TipoIntegracaoFiEnum.FiServ;
        }

        // FIA counts only when its flag is 'S'; otherwise the result is no integration.
        return ChaveMelveLinModulo.ProdutoLiberado(empresa, "FIA", true) && usaIntegracaoAvonale == 'S'
            ? (int)TipoIntegracaoFiEnum.FiAvonale
            : (int)TipoIntegracaoFiEnum.SemIntegracao;
    }
}
