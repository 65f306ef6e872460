/*
 * One payment condition line with code, description, amount and due date. It can also carry an
 * evaluation number, an advance model from Faturamento or a consortium model, all nullable.
 */
using System;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Models.Veiculo;

public class CondicaoPagamentoModel
{
    public int Condicao { get; set; }
    public string? DesCondicao { get; set; }
    public decimal ValPagamento { get; set; }
    public int? Avaliacao { get; set; }
    public string? DesPagamento { get; set; }
    public DateTime? DtaVencimento { get; set; }
    public AdiantamentoTitulosJaSelecionadosModel? Adiantamento { get; set; }
    public ConsorcioModel? Consorcio { get; set; }
}
