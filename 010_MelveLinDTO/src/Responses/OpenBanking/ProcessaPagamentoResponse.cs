/*
 * Holds the outcome of processing one payment as a plain property bag with no JSON attributes, so
 * a serializer uses the property names as they stand. Valor is decimal, unlike the integer amounts
 * in the JSON-mapped responses.
 */
namespace MelveLin.DTO.Responses.OpenBanking;
using System;


public class ProcessaPagamentoResponse
{
    public int Empresa { get; set; } = default!;
    public int Revenda { get; set; } = default!;
    public int Titulo { get; set; } = default!;
    public string Duplicata { get; set; } = default!;
    public int Cliente { get; set; } = default!;
    public string Nome { get; set; } = default!;
    public DateTime DataPagamento { get; set; } = default!;
    public decimal Valor { get; set; } = default!;
    public string Status { get; set; } = default!; 
}
