/*
 * Points to one movement by company, dealership, transaction type, invoice number, series and
 * Contador. The two strings fail Required when null or blank, and only Empresa and Revenda are
 * range-checked.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ObterDetalhamentoMovimentoRequest
{
    [Required]
    [Range(1, 999999, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int Empresa { get; set; }

    [Required]
    [Range(1, 99, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int Revenda { get; set; }

    [Required]
    public string TipoTransacao { get; set; }

    [Required]
    public long NumeroNotaFiscal { get; set; }

    [Required]
    public string SerieNotaFiscal { get; set; }

    [Required]
    public int Contador { get; set; }
}
