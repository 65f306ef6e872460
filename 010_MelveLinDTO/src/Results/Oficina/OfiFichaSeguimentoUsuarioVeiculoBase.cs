/*
 * Base of the vehicle-user hierarchy. Range(0, 99999999) caps Cliente at eight digits, so
 * 100000000 fails validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Oficina;

public class OfiFichaSeguimentoUsuarioVeiculoBase
{
    [Required]
    [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
    public int Cliente { get; set; }

    [Required]
    [MaxLength(17)]
    public string Chassi { get; set; }
}
