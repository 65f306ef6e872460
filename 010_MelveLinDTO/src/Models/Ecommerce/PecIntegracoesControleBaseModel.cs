/*
 * Holds the required ID_INTCONTROLE key, validated between 0 and 999999999999; long is needed
 * because twelve digits exceed the int maximum of 2147483647.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce;

public class PecIntegracoesControleBaseModel
{
    [Required]
    [Range(0, 999999999999.0, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
    [Column("ID_INTCONTROLE")]
    public long IdIntcontrole { get; set; }
}
