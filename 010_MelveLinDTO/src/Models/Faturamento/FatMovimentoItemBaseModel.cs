/*
 * Holds the key properties that identify one item row. The Required strings reject null or blank
 * text and cap its length, and Ordem may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento;

public class FatMovimentoItemBaseModel
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    [Required]
    public long NumeroNotaFiscal { get; set; }

    [Required]
    [MaxLength(5)]
    public string SerieNotaFiscal { get; set; }

    [Required]
    [MaxLength(3)]
    public string TipoTransacao { get; set; }

    [Required]
    public int Contador { get; set; }

    public int? Ordem { get; set; }
}
