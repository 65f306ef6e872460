/*
 * Holds one new duplicate from a renegotiation, with its value, due date and status.
 */
namespace MelveLin.DTO.Results.Financeiro;

public class RenegociacaoNovoTituloDuplicataResult
{
public string Duplicata { get; set; }
public decimal Valor { get; set; }
public DateTime DataVencimento { get; set; }
public string Status { get; set; }
}
