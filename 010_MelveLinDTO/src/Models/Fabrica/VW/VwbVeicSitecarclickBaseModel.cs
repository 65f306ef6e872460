/*
 * A base record holding Empresa, Veiculo and DataHora, the fields that
 * VwbVeicSitecarclickUpdateModel copies into its Original* properties. DataHora is nullable and
 * has no validation attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW;

public class VwbVeicSitecarclickBaseModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    /// By default Required rejects null, empty and whitespace-only strings, and MaxLength caps
    /// Veiculo at 20 characters.
    /// </summary>
    [Required]
    [MaxLength(20)]
    [Column("VEICULO")]
    public string Veiculo { get; set; }

    [Column("DATA_HORA")]
    public DateTime? DataHora { get; set; }
}
