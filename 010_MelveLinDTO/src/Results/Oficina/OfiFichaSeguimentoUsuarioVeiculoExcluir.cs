/*
 * Adds ClienteUsuario with the same eight-digit range. The Incluir type extends this class.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Oficina;

public class OfiFichaSeguimentoUsuarioVeiculoExcluir : OfiFichaSeguimentoUsuarioVeiculoBase
{
    [Required]
    [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
    public int ClienteUsuario { get; set; }
}
