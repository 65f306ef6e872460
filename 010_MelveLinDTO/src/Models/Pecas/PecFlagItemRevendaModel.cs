/*
 * Same shape and limits as PecFlagItemEstoqueModel: Id from 0 to 999, and an optional Nome of up
 * to 50 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecFlagItemRevendaModel {

		[Required]
		[Column("ID")]
		[Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
		public int Id { get; set; }

		[Column("NOME")]
		[MaxLength(50)]
		public string Nome { get; set; }

}
