/*
 * Holds the required ID_FILA key, validated to 0 through 9999, which PecIntegracoesFilaModel
 * extends.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce;

public class PecIntegracoesFilaBaseModel
{
    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    [Column("ID_FILA")]
    public int IdFila { get; set; }
}
