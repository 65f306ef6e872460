/*
 * Detail key of company, dealership and an invoice number and series. NumeroNotaFiscal is a long,
 * and only Empresa and Revenda carry ranges, 1–999999 and 1–99.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ObterDetalhamentoMovHistConversaoRequest
{
    [Required]
    [Range(1, 999999, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int Empresa { get; set; }

    [Required]
    [Range(1, 99, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int Revenda { get; set; }

    [Required]
    public long NumeroNotaFiscal { get; set; }

    [Required]
    public string SerieNotaFiscal { get; set; }
}
