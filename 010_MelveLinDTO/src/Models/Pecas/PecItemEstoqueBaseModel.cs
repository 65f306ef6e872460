/*
 * Key of a stock item, made of company and item number and mapped to the EMPRESA and ITEM_ESTOQUE
 * columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemEstoqueBaseModel
{
    [Required]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }
}
