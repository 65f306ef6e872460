/*
 * Settles a paid charge notification. Run checks the payload and finds the QR item by the order
 * id. It then loads the store's Connect payment conditions, the item's header and a card
 * reference, and picks a condition and payment type for pix, credit or debit. It marks the item
 * paid or wrong-value by comparing amounts in cents. Headers of type 'A' go to
 * ProcessaAdiantamento and all others to ProcessaPagamento; each builds models and hands them to
 * ConnectApplicationModulo. Three named signals are then sent through ControlSignalR.
 */
using System.Globalization;
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.Connect;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.Modulos.Faturamento;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using static MelveLin.DTO.Models.Financeiro.FinRefPagtoCartaoUpdateModel;

namespace MelveLin.Application.Financeiro.PagarMeHandlers;

/// <summary>
/// Classe para tratar a resposta do pagarme para pagarmeResponse.
/// </summary>
public sealed class PagarMeChargePaidHandlerApplication : PagarMeHandlerBaseApplication<PagarMeResponse>
{
    /// <summary>
    /// Run reads only this field, so it must be the response passed to the constructor.
    /// </summary>
    private readonly PagarMeResponse _pagarMeResponse;

    /// <summary>
    /// Construtor da classe PagarMeChargePaidHandlerApplication.
    /// </summary>
    /// <param name="response">Objeto que representa o PagarMe.</param>
    public PagarMeChargePaidHandlerApplication(PagarMeResponse response) : base(response)
    {
        // The base class builds its own model through a JSON round trip; this field keeps the
        // original reference instead.
        _pagarMeResponse = response;
    }

    /// <summary>
    /// Método Run
    /// </summary>
    public override void Run()
    {
        // One instance serves both the item lookup and the header lookup below.
        MeioPagamentoQRBeltaroApplicationModulo meioPagamentoQRBeltaroApplicationModulo = new MeioPagamentoQRBeltaroApplicationModulo();

        // Metadata is checked up front because the card reference lookup and the credit or debit
        // branch read it on every path.
        if (_pagarMeResponse == null || _pagarMeResponse.Payload == null || _pagarMeResponse.Payload.Data == null || _pagarMeResponse.Payload.Data.Metadata == null)
        {
            throw new BeltaroException("Não foi possível obter os dados da transação.");
        }

        ResponseData responseData = _pagarMeResponse.Payload.Data;
        // The order id from the payload is matched against the identifier stored on the QR item;
        // with no match, processing stops.
        PagamentoQRBeltaroItem pagamentoQRBeltaroItem = meioPagamentoQRBeltaroApplicationModulo.BuscaItemPorIdentificador(responseData.Order.Id);

        if (pagamentoQRBeltaroItem == null)
        {
            throw new BeltaroException("Item de pagamento com id " + responseData.Order.Id + " não encontrado.");
        }

        // These are the per-company and per-store condition codes for the Connect terminal; Pix,
        // Credito, Debito, Adiantamento and AdiantamentoPix are read below.
        CondicoesPagamentoConnectModel condicaoPagamentoPosConnect = new GerRevendaModulo().ObterCondicoesPagamentoConnect(pagamentoQRBeltaroItem.Empresa, pagamentoQRBeltaroItem.Revenda);

        // The header's TipoAtendimento picks which processing path runs, and its Cliente is passed
        // to either path.
        PagamentoQRBeltaroCapaBase pagamentoQRBeltaroCapa = meioPagamentoQRBeltaroApplicationModulo.BuscaPagamentoQRrBeltaroCapa(pagamentoQRBeltaroItem.Empresa, pagamentoQRBeltaroItem.Revenda, pagamentoQRBeltaroItem.Contato);

        // condicaoDePagamento starts at 0 and is set on every branch below. The advance condition
        // defaults to Adiantamento and is replaced only for pix.
        int condicaoDePagamento = 0, condicaoDePagamentoAdiantamento = condicaoPagamentoPosConnect.Adiantamento;
        string tipoDePagamento = "";

        // Card reference lookup by brand, instalments and credit or debit. It runs for pix too, so
        // a missing InstallmentQuantity defaults to a single instalment.
        FinRefConnectRetornoModel refPagtoCartaoConnect = new FinRefPagtoCartaoModulo().ConsultaReferenciaConnect(new FinRefConnectModel
        {
            DescBandeira = responseData.Metadata.SchemeName,
            QtdParcelas = responseData.Metadata.InstallmentQuantity ?? 1,
            TipoCartao = responseData.Metadata.AccountFundingSource == "credit" ? "C" : "D",
            Empresa = pagamentoQRBeltaroItem.Empresa,
            RevendaCorrente = pagamentoQRBeltaroItem.Revenda,
        });

        // The method name is compared case-sensitively against lowercase "pix"; any other method
        // is treated as a card.
        if (responseData.PaymentMethod.Equals("pix"))
        {
            tipoDePagamento = "PIX";
            condicaoDePagamento = condicaoPagamentoPosConnect.Pix;
            condicaoDePagamentoAdiantamento = condicaoPagamentoPosConnect.AdiantamentoPix;
        }
        else
        {
            // Card payments need the funding source to tell credit from debit, so an empty value
            // stops processing here.
            if (String.IsNullOrEmpty(responseData.Metadata.AccountFundingSource))
            {
                throw new BeltaroException("Não foi possível obter as informações do pagamento retornadas pelo WebSocket PagarMe.");
            }

            // These checks only require that some condition exists: either a card reference found
            // above or a nonzero Credito or Debito code. Any source other than credit, prepaid or
            // debit is rejected.
            switch (responseData.Metadata.AccountFundingSource)
            {
                case "credit":

                    if (refPagtoCartaoConnect == null && condicaoPagamentoPosConnect.Credito == 0)
                    {
                        throw new BeltaroException("Não há meio de pagamento de crédito cadastrado para o POS Connect.");
                    }

                    break;
                // Prepaid is handled as debit, both here and in the condition chosen below.
                case "prepaid" or "debit":

                    if (refPagtoCartaoConnect == null && condicaoPagamentoPosConnect.Debito == 0)
                    {
                        throw new BeltaroException("Não há meio de pagamento de débito cadastrado para o POS Connect.");
                    }

                    break;
                default:
                    throw new BeltaroException("Não foi possível definir o tipo do pagamento.");
            }

            // The condition defaults to credit and switches to debit for prepaid or debit. A card
            // reference, when one was found, overrides this condition further down.
            condicaoDePagamento = condicaoPagamentoPosConnect.Credito;
            tipoDePagamento = "CREDITO";

            if (responseData.Metadata.AccountFundingSource != "credit")
            {
                condicaoDePagamento = condicaoPagamentoPosConnect.Debito;
                tipoDePagamento = "DEBITO";
            }
        }

        // The stored value is turned into cents by formatting it with two decimals and stripping
        // the separator. For example, 123.45 becomes "123.45" and then "12345", which matches a
        // PaidAmount of 12345. A mismatch still goes on with processing but flags the item. Values
        // of 21,474,836.48 or more make Convert.ToInt32 throw an OverflowException.
        if (responseData.PaidAmount == Convert.ToInt32(pagamentoQRBeltaroItem.Valor.ToString("F2").Replace(".", string.Empty).Replace(",", string.Empty)))
        {
            pagamentoQRBeltaroItem.Status = SituacaoPagamentoQRBeltaro.Pago;
        }
        else
        {
            pagamentoQRBeltaroItem.Status = SituacaoPagamentoQRBeltaro.ValorIncorreto;
        }

        // A matching card reference takes priority over the Connect condition chosen above. It
        // also fills the bank, condition and administrator fee on the item; Condicao and
        // TaxaAdministradora are read with .Value, so the reference must carry both.
        if (refPagtoCartaoConnect != null)
        {
            condicaoDePagamento = refPagtoCartaoConnect.Condicao.Value;
            pagamentoQRBeltaroItem.Banco = refPagtoCartaoConnect.Banco;
            pagamentoQRBeltaroItem.Condicao = refPagtoCartaoConnect.Condicao;
            pagamentoQRBeltaroItem.TaxaAdministradora = (decimal)refPagtoCartaoConnect.TaxaAdministradora.Value;
        }

        // 'A' is compared as a char. The advance path receives both the advance condition and the
        // payment condition, while the other path receives only the payment condition.
        if (pagamentoQRBeltaroCapa.TipoAtendimento.Equals('A'))
        {
            ProcessaAdiantamento(pagamentoQRBeltaroItem, condicaoDePagamentoAdiantamento, condicaoDePagamento, pagamentoQRBeltaroCapa.Cliente, responseData, tipoDePagamento);
        }
        else
        {
            ProcessaPagamento(pagamentoQRBeltaroItem, pagamentoQRBeltaroCapa, condicaoDePagamento, tipoDePagamento, responseData);
        }

        // These signals are sent only after processing succeeds, because any exception above skips
        // them.
        ControlSignalR.EnviaSinal("ConectarAtualizaCondicaoPagamentoAtendimentoBalcao", "AtualizaCondicaoPagamentoAtendimentoBalcao", true);
        ControlSignalR.EnviaSinal("ConectarAtualizaStatusMeiosDePagamentos", "AtualizaStatusMeiosDePagamentos", true);
        ControlSignalR.EnviaSinal("ConectarAtualizaAdiantamentosConnect", "AtualizaAdiantamentosConnect", true);
    }

    /// <summary>
    /// Método ProcessaPagamento
    /// </summary>
    /// <param name="item"> é uma instância da classe PagamentoQRBeltaroItem</param>
    /// <param name="capa">É uma instância da classe PagamentoQRBeltaroCapaBase</param>
    /// <param name="condicaoDePagamento"> representa a condicão do pagamento.</param>
    /// <param name="tipoDePagamento">é a string do tipo de pagamento.</param>
    /// <param name="responseData"> É a resposta da API de pagamento.</param>
    public void ProcessaPagamento(PagamentoQRBeltaroItem item, PagamentoQRBeltaroCapaBase capa, int condicaoDePagamento, string tipoDePagamento, ResponseData responseData)
    {
        ConnectApplicationModulo connectApplicationModulo = new ConnectApplicationModulo();
        OfiOrdemServicoModulo ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
        OfiFormaPagamentoOsModulo ofiFormaPagamentoOsModulo = new OfiFormaPagamentoOsModulo();
        // The contact supplies the operation type as the first character of Origem, so an empty
        // Origem throws on the index.
        CacDetalheContatoModel cacDetalheContatoModel = new CacContatoModulo().DadosContato(item.Empresa, item.Revenda, item.Contato);

        // When this company and store flag is set, the first OS request is appended to the service
        // type and the requests are copied onto the OS payment row.
        bool encerrarOsPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(item.Empresa, item.Revenda);

        // Diferenca takes the item's stored value, while the models below use the gateway's
        // Amount.
        DadosConfirmarPagamentosModel dadosConfirmarPagamentos = new DadosConfirmarPagamentosModel
        {
            RemoveuAlgumaCondicao = false,
            TipoOperacao = cacDetalheContatoModel.Origem[0],
            TipoTransacao = cacDetalheContatoModel.TipoTransacao,
            InformaOutros = 1,
            Diferenca = item.Valor,
            Cliente = capa.Cliente,
            NotaDespesa = false,
            ClienteEmissaoNf = capa.Cliente,
            Empresa = item.Empresa,
            Revenda = item.Revenda,
            Contato = item.Contato,
            Usuario = 0,
            CodigoOrigem = 0,
        };

        // Amount arrives in cents and is divided by 100d; for example, 12345 gives 123.45 as a
        // double. NumeroDeDias starts at 0 and is replaced when an OS is found.
        PecConsultaCondicoesPagamentoAtendimentoBalcaoModel consultaCondicoesPagamentoAtendimentoBalcao = new PecConsultaCondicoesPagamentoAtendimentoBalcaoModel
        {
            Empresa = item.Empresa,
            Revenda = item.Revenda,
            Contato = item.Contato,
            Condicao = condicaoDePagamento,
            Contador = 0,
            NumeroDeDias = 0,
            Valor = responseData.Amount / 100d,
        };

        // PaidAt is parsed with the invariant culture, so the result does not depend on the
        // server's locale. Valor is cast back to decimal from the double above.
        FatMeiosPagamentoTituloModel meioPagamentoTitulo = new()
        {
            TipoPagamento = tipoDePagamento,
            Valor = (decimal)consultaCondicoesPagamentoAtendimentoBalcao.Valor,
            DataAprovacao = DateTime.Parse(responseData.PaidAt, CultureInfo.InvariantCulture),
            NSU = responseData.Code,
            Identificador = responseData.Id,
            EmpresaQRBeltaro = item.Empresa,
            RevendaQRBeltaro = item.Revenda,
            ContatoQRBeltaro = item.Contato,
            SequenciaQRBeltaro = item.Sequencia,
            EmpresaFormaDePagamento = item.Empresa,
            RevendaFormaDePagamento = item.Revenda,
            ContatoFormaDePagamento = item.Contato,
            CondicaoFormaDePagamento = consultaCondicoesPagamentoAtendimentoBalcao.Condicao,
            NumeroDeDiasFormaDePagamento = consultaCondicoesPagamentoAtendimentoBalcao.NumeroDeDias
        };

        // Pix always records one instalment with no brand or authorization code. Cards take the
        // gateway's instalment count, defaulting to 1.
        if (meioPagamentoTitulo.TipoPagamento.Equals("PIX"))
        {
            meioPagamentoTitulo.QuantidadeParcelas = 1;
        }
        else
        {
            meioPagamentoTitulo.QuantidadeParcelas = responseData.Metadata.InstallmentQuantity ?? 1;
            meioPagamentoTitulo.Bandeira = responseData.Metadata.SchemeName;
            meioPagamentoTitulo.CodigoAutorizacao = responseData.Metadata.AuthorizationCode;
        }

        // This stays null when the item has no service type or no OS number is found, and is
        // passed on as null in that case.
        OfiFormaPagamentoOsModel? ofiFormaPagamentoOs = null;

        if (item.TipoServicoOS.HasValue)
        {
            // The comparison numeroOs > 0 is false for null, so a missing OS number skips this
            // whole block.
            int? numeroOs = ofiOrdemServicoModulo.ObterNroOs(item.Empresa, item.Revenda, item.Contato);

            if (numeroOs > 0)
            {
                // For example, with TipoServicoOS 3, the flag on and SolicitacoesOs "'12','15'",
                // this yields "312".
                string tipoServicoOSAux = ObterTipoServicoOSAux(item.TipoServicoOS.Value.ToString(), encerrarOsPorSolicitacao, item.SolicitacoesOs);

                // Origin 'G' is used both for this lookup and for the row created below.
                int numeroDeDiasOfiFormaPagamentoOs = ofiFormaPagamentoOsModulo.BuscaNroDiasOfiFormaPagamentoOs(item.Empresa, item.Revenda, numeroOs.Value, tipoServicoOSAux, 'G', condicaoDePagamento);

                // The returned day count is raised by one, so 2 becomes 3. That value is used for
                // the OS row, the balcony condition and both day fields on the title.
                numeroDeDiasOfiFormaPagamentoOs++;

                // The row records the full paid value at 100 percent for this condition; the
                // requests are kept only when the flag is on.
                ofiFormaPagamentoOs = new()
                {
                    Empresa = item.Empresa,
                    Revenda = item.Revenda,
                    NroOs = numeroOs.Value,
                    TipoServicoOs = tipoServicoOSAux,
                    Origem = 'G',
                    Condicao = condicaoDePagamento,
                    NroDias = numeroDeDiasOfiFormaPagamentoOs,
                    Valor = (decimal)consultaCondicoesPagamentoAtendimentoBalcao.Valor,
                    Percentual = 100,
                    SolicitacoesOs = encerrarOsPorSolicitacao ? item.SolicitacoesOs : ""
                };

                // This keeps the balcony condition's day count equal to the OS row's.
                consultaCondicoesPagamentoAtendimentoBalcao.NumeroDeDias = numeroDeDiasOfiFormaPagamentoOs;

                meioPagamentoTitulo.EmpresaFormaDePagamentoOS = item.Empresa;
                meioPagamentoTitulo.RevendaFormaDePagamentoOS = item.Revenda;
                meioPagamentoTitulo.NumeroOS = numeroOs.Value;
                meioPagamentoTitulo.TipoServicoOS = tipoServicoOSAux;
                meioPagamentoTitulo.OrigemOS = 'G';
                meioPagamentoTitulo.CondicaoFormaDePagamentoOS = condicaoDePagamento;
                meioPagamentoTitulo.NumeroDeDiasFormaDePagamentoOS = numeroDeDiasOfiFormaPagamentoOs;
                meioPagamentoTitulo.NumeroDeDiasFormaDePagamento = numeroDeDiasOfiFormaPagamentoOs;
            }
        }

        // All models go to a single call, and the OS row may be null.
        connectApplicationModulo.PagamentoEfetuado(item, dadosConfirmarPagamentos, consultaCondicoesPagamentoAtendimentoBalcao, meioPagamentoTitulo, ofiFormaPagamentoOs);
    }

    /// <summary>
    /// Método ProcessaAdiantamento
    /// </summary>
    /// <param name="item"> é uma instância da classe PagamentoQRBeltaroItem</param>
    /// <param name="condicaoPagamentoAdiantamento">  representa a condicão do pagamento adiantamento.</param>
    /// <param name="condicaoPagamento"> representa a condicão do pagamento.</param>
    /// <param name="cliente">representa o cliente.</param>
    /// <param name="responseData"> É a resposta da API de pagamento.</param>
    /// <param name="tipoDePagamento">é a string do tipo de pagamento.</param>
    public void ProcessaAdiantamento(PagamentoQRBeltaroItem item, int condicaoPagamentoAdiantamento, int condicaoPagamento, int cliente, ResponseData responseData, string tipoDePagamento)
    {
        ConnectApplicationModulo connectApplicationModulo = new ConnectApplicationModulo();
        FatCondicaoPagamento fatCondicaoPagamento = new FatCondicaoPagamento();

        // Both conditions must have an origin registered. These lookups use the company only, not
        // the store.
        int? origemAdiantamento = fatCondicaoPagamento.GetCondicaoPagamento(item.Empresa, condicaoPagamentoAdiantamento).Origem;

        if (!origemAdiantamento.HasValue)
        {
            throw new BeltaroException($"Não há origem cadastrada para a condicação de pagamento POS Connect {condicaoPagamentoAdiantamento}.");
        }

        int? origemCartao = fatCondicaoPagamento.GetCondicaoPagamento(item.Empresa, condicaoPagamento).Origem;

        if (!origemCartao.HasValue)
        {
            throw new BeltaroException($"Não há origem cadastrada para a condicação de pagamento POS Connect {condicaoPagamento}.");
        }

        // The department comes from the item's contact record.
        int departamento = new CacContatoModulo().DadosContato(item.Empresa, item.Revenda, item.Contato).Departamento;

        // Valor again converts cents with /100d, and PaidAt is parsed with the invariant culture,
        // as in ProcessaPagamento.
        AdiantamentoConnectEfetuadoModel adiantamentoEfetuado = new()
        {
            Empresa = item.Empresa,
            Revenda = item.Revenda,
            Item = item,
            CondicaoPagamentoAdiantamento = condicaoPagamentoAdiantamento,
            CondicaoPagamentoCartao = condicaoPagamento,
            Cliente = cliente,
            Valor = responseData.Amount / 100d,
            DataPagamento = DateTime.Parse(responseData.PaidAt, CultureInfo.InvariantCulture),
            OrigemAdiantamento = origemAdiantamento.Value,
            OrigemCartao = origemCartao.Value,
            Departamento = departamento,
            NSU = responseData.Code,
            TipoPagamento = tipoDePagamento,
            Identificador = responseData.Id,
        };

        // The instalment rule matches the payment path: pix forces 1, and cards use the gateway
        // count or 1.
        if (adiantamentoEfetuado.TipoPagamento.Equals("PIX"))
        {
            adiantamentoEfetuado.Parcelas = 1;
        }
        else
        {
            adiantamentoEfetuado.Parcelas = responseData.Metadata.InstallmentQuantity ?? 1;
            adiantamentoEfetuado.NumeroAutorizacaoCartao = responseData.Metadata.AuthorizationCode;
            adiantamentoEfetuado.Bandeira = responseData.Metadata.SchemeName;
        }

        connectApplicationModulo.AdiantamentoEfetuado(adiantamentoEfetuado);
    }

    /// <summary>
    /// The first comma-separated request, with single quotes removed, is appended only when the
    /// flag is on and the list is not empty. Otherwise the input is returned unchanged.
    /// </summary>
    private string ObterTipoServicoOSAux(string tipoServicoOS, bool encerrarOsPorSolicitacao, string solicitacoesOS)
    {
        if (encerrarOsPorSolicitacao && !String.IsNullOrEmpty(solicitacoesOS))
        {
            tipoServicoOS += solicitacoesOS.Split(",")[0].Replace("'", "");
        }

        return tipoServicoOS;
    }
}
