/*
 * Financing condition result: an optional condition code, a description, a payment-type character
 * and a processing date.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo;

public class ObterCondicaoFinanciamentoModel
{
    public int? Condicao { get; set; }
    public string DesCondicao { get; set; }
    public char? TipoPagto { get; set; }
    public DateTime DataProcessamento { get; set; }
}
