using MelveLin.DTO.Models.Faturamento;
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using System.Data;

namespace MelveLin.Application.Financeiro.Modulos;

/// <summary>
/// Módulo de aplicação para operações relacionadas aos meios de pagamento.
/// </summary>
public class MeiosDePagamentoApplicationModulo : BaseModulo
{
    /// <summary>
    /// Busca os pagamentos de acordo com os critérios fornecidos.
    /// </summary>
    /// <param name="capa">Objeto que contém informações do QR Beltaro capa.</param>
    /// <param name="tipoDePagamento">Tipo de pagamento para filtrar os resultados.</param>
    /// <param name="tipoServicoOS">Tipo de serviço para filtrar os resultados.</param>
    /// <param name="solicitacoesOs">Solicitações de ordens de serviço para filtrar os resultados.</param>
    /// <returns>Resultado dos pagamentos de acordo com os critérios fornecidos.</returns>
    public PagamentoQRBeltaroResult BuscaPagamentos(PagamentoQRBeltaroCapa capa, string tipoDePagamento = "", string tipoServicoOS = "", string solicitacoesOs = "")
    {
        return new MeioPagamentoQRBeltaroApplicationModulo().BuscaItens(capa, tipoDePagamento, tipoServicoOS, solicitacoesOs);
    }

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

    /// <summary>
    /// Obtém a última sequência de QR Beltaro Item para uma determinada empresa, revenda e contato.
    /// </summary>
    /// <param name="empresa">ID da empresa.</param>
    /// <param name="revenda">ID da revenda.</param>
    /// <param name="contato">ID do contato.</param>
    /// <param name="transacao">Transação de IDbTransaction.</param>
    /// <returns>Última sequência de QR Beltaro Item para os parâmetros fornecidos.</returns>
    public int RetornaUltimaSequenciaQrBeltaroItem(int empresa, int revenda, long contato, IDbTransaction? transacao = null)
    {
        return new MeioPagamentoQRBeltaroApplicationModulo().RetornaUltimaSequenciaQrBeltaroItem(empresa, revenda, contato, transacao);
    }
}
