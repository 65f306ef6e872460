/*
 * Base for attribute requests: the company and stock item an attribute belongs to, both required
 * and mapped to columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemEstoqueAttributesBaseModel
{
    [Required]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }
}
