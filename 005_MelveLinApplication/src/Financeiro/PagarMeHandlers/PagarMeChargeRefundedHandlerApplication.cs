/*
 * Reverses a charge after a refund notification. Run checks the payload and loads the payment
 * title by the charge id. It then loads the QR item by the order id and the header by the company,
 * store and contact stored on the title. Headers of type 'A' cancel the order through
 * ConnectApplicationModulo; all others cancel the payment for that charge id and title.
 */
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Responses;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Application.Financeiro.PagarMeHandlers;

/// <summary>
/// Classe para tratar a resposta do pagarme para pagarmeResponse.
/// </summary>
public sealed class PagarMeChargeRefundedHandlerApplication : PagarMeHandlerBaseApplication<PagarMeResponse>
{
    private readonly PagarMeResponse _pagarMeResponse;

    /// <summary>
    /// Construtor da classe PagarMeChargeRefundedHandlerApplication.
    /// </summary>
    /// <param name="response">Objeto que representa o PagarMe.</param>
    public PagarMeChargeRefundedHandlerApplication(PagarMeResponse response) : base(response)
    {
        _pagarMeResponse = response;
    }

    /// <summary>
    /// Método Run.
    /// </summary>
    public override void Run()
    {
        // Unlike the paid handler, this one does not require Metadata.
        if (_pagarMeResponse == null || _pagarMeResponse.Payload == null || _pagarMeResponse.Payload.Data == null)
        {
            throw new BeltaroException("Não foi possível obter os dados do cancelamento.");
        }

        // The title is looked up by the charge id, the same value the paid handler stores as
        // Identificador.
        FatMeiosPagamentoTituloModel? meioPagamentoTitulo = new FatMeiosPagamentoTituloModulo().ObterPorIdentificador(_pagarMeResponse.Payload.Data.Id);

        if (meioPagamentoTitulo == null)
        {
            throw new BeltaroException("Não foi possível obter os dados do titulo do meio de pagamento.");
        }

        ConnectApplicationModulo connectApplicationModulo = new ConnectApplicationModulo();
        MeioPagamentoQRBeltaroApplicationModulo meioPagamentoQRBeltaroApplicationModulo = new MeioPagamentoQRBeltaroApplicationModulo();
        PagamentoQRBeltaroItem pagamentoQRBeltaroItem = meioPagamentoQRBeltaroApplicationModulo.BuscaItemPorIdentificador(_pagarMeResponse.Payload.Data.Order.Id);
        // The header is keyed by the QR fields stored on the title. Each cast throws
        // InvalidOperationException if its field is null.
        PagamentoQRBeltaroCapaBase pagamentoQRBeltaroCapa = meioPagamentoQRBeltaroApplicationModulo.BuscaPagamentoQRrBeltaroCapa((int)meioPagamentoTitulo.EmpresaQRBeltaro!, (int)meioPagamentoTitulo.RevendaQRBeltaro!, (long)meioPagamentoTitulo.ContatoQRBeltaro!);

        // The 'A' branch returns early, so PagamentoCancelado is never reached for it.
        if (pagamentoQRBeltaroCapa.TipoAtendimento.Equals('A'))
        {
            connectApplicationModulo.CancelaPedido(pagamentoQRBeltaroItem);
            return;
        }

        connectApplicationModulo.PagamentoCancelado(_pagarMeResponse.Payload.Data.Id, meioPagamentoTitulo);
    }
}
