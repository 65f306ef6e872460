/*
 * One flag assignment row linking Empresa, Revenda, TipoCod and Codigo to a Flag number, with each
 * number bounded by a digit-count Range.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;
public class PecFlagsItemRevendaBaseModel {

	[Required]
	[Column("EMPRESA")]
	[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
	public int Empresa { get; set; }

	[Required]
	[Column("REVENDA")]
	[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
	public int Revenda { get; set; }

	/// <summary>
	/// Unlike the request models, TipoCod has no pattern check here, so any character passes.
	/// </summary>
	[Required]
	[Column("TIPO_COD")]
	public char TipoCod { get; set; }


	[Required]
	[Column("CODIGO")]
	[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
	public int Codigo { get; set; }

	/// <summary>
	/// Range is inclusive: 999 passes, and 1000 fails with the three-digit message.
	/// </summary>
	[Required]
	[Column("FLAG")]
	[Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
	public int Flag { get; set; }
}
