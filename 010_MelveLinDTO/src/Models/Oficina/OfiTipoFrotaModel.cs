/*
 * Fleet-type row mapped to named columns. TipoFrota is a long key, and Descricao is required and
 * limited to 50 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiTipoFrotaModel
{
    [Required]
    [Column("TIPO_FROTA")]
    public long TipoFrota { get; set; }

    [Required]
    [MaxLength(50)]
    [Column("DESCRICAO")]
    public string Descricao { get; set; } = null!;

    [Column("TIPO_FROTA_RENAULT")]
    public int? TipoFrotaRenault { get; set; }
}
