/*
 * Row mapped to the TIPO_SEGURO and DES_TIPO_SEGURO columns; the description is required and
 * capped at 40 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiTipoSeguroModel
{
    [Required]
    [Column("TIPO_SEGURO")]
    public int TipoSeguro { get; set; }

    [Required]
    [MaxLength(40)]
    [Column("DES_TIPO_SEGURO")]
    public string DesTipoSeguro { get; set; } = null!;
}
