/*
 * Pairs a company with a model, mapped to EMPRESA and MODELO; a validator rejects a null, empty or
 * whitespace-only model, or one longer than 20 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiModeloBaseModel
{
  [Required, Column("EMPRESA")]
  public int Empresa { get; set; }
  [Required, MaxLength(20), Column("MODELO")]
  public string Modelo { get; set; }
}
