using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// A sale together with its items and payment conditions. The lists are not created here, so they
/// start as null rather than empty.
/// </summary>
public class PecDetalhesAtendimentoBalcaoModel : PecConsultaAtendimentoBalcaoModel
{
    /// <summary>
    /// Itens do Atendimento
    /// </summary>
    public List<PecConsultaItensAtendimentoBalcaoModel> ItensDoAtendimento { get; set; }

    /// <summary>
    /// Condições de Pagamento
    /// </summary>
    public List<PecConsultaCondicoesPagamentoAtendimentoBalcaoModel> CondicoesPagamento { get; set; }

    /// <summary>
    /// AutoBusca order details for the sale.
    /// </summary>
    public PecAutoBuscaModel InformacoesAutoBusca { get; set; }
}
