/*
 * Carries an OS number of up to seven digits and an optional service-type character.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Pecas;

public class OfiOrdemModel
{
    [Required]
    [Range(0,9999999,ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    public int NroOs { get; set; }
    public char? TipoServicoOs { get; set; }
}
