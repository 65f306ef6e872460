using MelveLin.DTO.Models.Faturamento;
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using System.Data;

namespace MelveLin.Application.Financeiro.Modulos;

public partial class MeiosDePagamentoApplicationModulo
{
    /// <summary>
    /// Cria um pagamento com base no modelo de pagamento fornecido.
    /// </summary>
    /// <param name="pagamento">Modelo de pagamento contendo detalhes necessários para a criação.</param>
    /// <returns>Retorna o resultado da criação.</returns>
    /// <exception cref="BeltaroException">Lança uma BeltaroException em caso de erro durante a criação.</exception>
    public string CriaPagamento(PagamentoQRBeltaroModel pagamento)
    {
        string mensagemPadrao = "Não foi possível criar o pagamento.";
        try
        {
            // Any other type returns the default message instead of throwing.
            switch (pagamento.Item.Tipo)
            {
                case 'C': return new ConnectApplicationModulo().CriaPagamentoPosConnect(pagamento);
                case 'Q': return new MeioPagamentoQRBeltaroApplicationModulo().CriaPagamentoQRBeltaro(pagamento);
            }

            return mensagemPadrao;
        }
        catch (Exception e)
        {
            // Every failure, including those from the delegated calls, is wrapped in a
            // BeltaroException with the default message prefixed.
            throw new BeltaroException(mensagemPadrao + e.Message);
        }
    }

    /// <summary>
    /// Cancela um pagamento com base nos detalhes do pagamento fornecidos.
    /// </summary>
    /// <param name="pagamento">Detalhes do pagamento a ser cancelado.</param>
    /// <param name="perguntaCancelarPagamento">Questionamento para cancelar o pagamento.</param>
    /// <returns>Retorna uma mensagem indicando o resultado do cancelamento.</returns>
    /// <exception cref="BeltaroException">Lança uma BeltaroException em caso de erro durante o cancelamento.</exception>
    public string CancelaPagamento(PagamentoQRBeltaroItem pagamento, string perguntaCancelarPagamento = null)
    {
        // Unlike creation, an unknown type throws here.
        switch (pagamento.Tipo)
        {
            case 'C': new ConnectApplicationModulo().FecharPedidoPosConnect(pagamento, perguntaCancelarPagamento);
                break;
            case 'Q': new MeioPagamentoQRBeltaroApplicationModulo().CancelaPagamentoOnline(pagamento, perguntaCancelarPagamento);
                break;
            default: throw new BeltaroException($"Não foi possível cancelar a solicitação. Tipo '{pagamento.Tipo}' inválidoo.");
        }

        // This message is returned only when the delegated cancel did not throw.
        return "Solicitação cancelada.";
    }
}
