/*
 * Request keyed by IdRetornoGarantia, from 0 to 9999999999, with an optional ItemScania of at most
 * 7 characters; a null ItemScania passes MaxLength, so the item can be omitted.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaRetornoGarantiaItensBuscaItemPecRequest
{
    [Required]
    [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    [Column("ID_RETORNO_GARANTIA")]
    public long IdRetornoGarantia { get; set; }
    /////////////////////////////////////////////////////////////////
    [MaxLength(7, ErrorMessage = "Campo pode ter no máximo de 7 caracteres")]
    [Column("ITEM_SCANIA")]
    public string? ItemScania { get; set; }
}
