/*
 * Holds three nullable values, each tagged with the column it maps to, and any of them may be left
 * null.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento;

public class ValidationParameterFatMovimentoDescLivreRequestModel
{
    [Column("EMPRESA")]
    public int? Empresa { get; set; }

    [Column("REVENDA")]
    public int? Revenda { get; set; }

    [Column("NUMERO_NOTA_FISCAL")]
    public long? NumeroNotaFiscal { get; set; }
}
