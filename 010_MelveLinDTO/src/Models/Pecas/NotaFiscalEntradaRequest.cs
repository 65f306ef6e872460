/*
 * Builds the incoming-invoice request on ResultadoSelRegistroTransacao, so it also carries
 * Empresa, Revenda, Contato, Usuario and a TipoTransacao of at most three characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class NotaFiscalEntradaRequest : ResultadoSelRegistroTransacao
{
    public int Cliente { get; set; }
    [Range(0, 999999999999)]
    [Required]
    public long NumeroNotaFiscal { get; set; }
    [MaxLength(5)]
    [Required]
    public string SerieNotaFiscal { get; set; }
    public int? Fornecedor { get; set; }
    /// <summary>
    /// Required never fails on a DateTime; a date that is never set stays DateTime.MinValue.
    /// </summary>
    [Required]
    public DateTime DataNotaFiscal { get; set; }
    public int? Departamento { get; set; }
    public char ImportarImpostosForaUF { get; set; }
    [Required]
    public string TipoTransacaoModalNF { get; set; }
}
