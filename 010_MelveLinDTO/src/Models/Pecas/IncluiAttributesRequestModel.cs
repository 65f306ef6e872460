/*
 * Request that names a stock item by company and item number and adds a required Revenda, mapped
 * to the REVENDA column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class IncluiAttributesRequestModel : PecItemEstoqueAttributesBaseModel
{
    [Required]
    [Column("REVENDA")]
    public int Revenda { get; set; }
}
