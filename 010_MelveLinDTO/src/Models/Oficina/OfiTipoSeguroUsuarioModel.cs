/*
 * Links a TipoSeguro to a Usuario. PermissaoManutencao, when set, must be exactly 'S' or 'N'.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class OfiTipoSeguroUsuarioModel
{
    [Required]
    public int TipoSeguro { get; set; }

    [Required]
    public int Usuario { get; set; }

    [RegularExpression("[SN]")]
    public char? PermissaoManutencao { get; set; }
}
