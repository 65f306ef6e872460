using MelveLin.DTO.Models.Faturamento;
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using System.Data;

namespace MelveLin.Application.Financeiro.Modulos;

/// <summary>
/// Módulo de aplicação para operações relacionadas aos meios de pagamento.
/// </summary>
public partial class MeiosDePagamentoApplicationModulo : BaseModulo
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
