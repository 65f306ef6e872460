/*
 * Base key inherited by OfiTipoServicoModel: Empresa, Revenda and a TipoServico code of 1 to 6
 * characters, each mapped to an upper-case column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiTipoServicoBaseModel
{
    [Required]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Required]
    [StringLength(6, MinimumLength = 1)]
    [Column("TIPO_SERVICO")]
    public string TipoServico { get; set; } = null!;
}
