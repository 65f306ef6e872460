/*
 * Describes one earlier title in a renegotiation by its company, reseller and title keys, plus its
 * duplicate, status, dates and value.
 */
namespace MelveLin.DTO.Results.Financeiro;

public class RenegociacaoAntigoTituloResult
{
public int Empresa { get; set; }
public int Revenda { get; set; }
public long Titulo { get; set; }
public string Duplicata { get; set; }
public string Status { get; set; }
public DateTime DataVencimento { get; set; }
public DateTime DataEmissao { get; set; }
public decimal Valor { get; set; }
}
