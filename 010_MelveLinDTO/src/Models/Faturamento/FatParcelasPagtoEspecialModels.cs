/*
 * The base type carries the identifying fields Empresa (0 to 999999), Condicao (0 to 999) and an
 * optional Parcela (0 to 99). The derived model adds an unvalidated PerAmortEspecial double, so
 * each parcela record is those identifiers plus that one value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento;

public class FatParcelasPagtoEspecialBaseModel {
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
    [Column("CONDICAO")]
    public int Condicao { get; set; }

    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("PARCELA")]
    public int? Parcela { get; set; }
}

public class FatParcelasPagtoEspecialModel : FatParcelasPagtoEspecialBaseModel {
  [Column("PER_AMORT_ESPECIAL")]
  public double? PerAmortEspecial { get; set; }
}
