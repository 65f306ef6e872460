/*
 * Flag definition whose Id runs from 0 to 999 and whose optional Nome holds at most 50 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecFlagItemEstoqueModel {

	[Required]
	[Column("ID")]
	[Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
	public int Id { get; set; }

	[Column("NOME")]
	[MaxLength(50)]
	public string Nome { get; set; }

}
