/*
 * Request to save one attribute value on a stock item. It inherits company, item and Revenda and
 * adds the attribute type id and name and the attribute id and value. Required rejects null, empty
 * or whitespace text in each of these strings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class SalvarAttributesRequestModel : IncluiAttributesRequestModel
{
    [Required]
    [Column("ID_TIPO_ATRIBUTO")]
    public string IdTipoAtributo { get; set; }

    [Required]
    [Column("NOME_TIPO_ATRIBUTO")]
    public string NomeTipoAtributo { get; set; }

    [Required]
    [Column("ID_ATRIBUTO")]
    public string IdAtributo { get; set; }

    [Required]
    [Column("VALOR_ATRIBUTO")]
    public string ValorAtributo { get; set; }
}
