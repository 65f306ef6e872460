/*
 * Adds to PecItemEstoqueBaseModel a required description that is capped at 90 characters under
 * data-annotation validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemEstoqueBaseDescModel : PecItemEstoqueBaseModel
{
	[Required, MaxLength(90), Column("DES_ITEM_ESTOQUE")]
	public string DesItemEstoque { get; set; }
}
