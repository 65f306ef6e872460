/*
 * Holds the required ID_CANONICAL key, limited by validation to 0 through 99; the other canonical
 * models in this namespace derive from it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce;

public class PecIntegracoesCanonicalBaseModel
{
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("ID_CANONICAL")]
    public int IdCanonical { get; set; }
}
