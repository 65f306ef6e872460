/*
 * Request keyed by the inherited Empresa and Revenda plus TipoCod and Codigo, with Column
 * attributes giving the database column names.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class GetPecFlagItemRevendaRequestModel : PecFlagItemRevendaBaseModel {

	[RegularExpression("[AIK]", ErrorMessage = "Apenas valor (K = Kit de Itens, I = Itens e A= Agrupado)")]
	[Required]
	[Column("TIPO_COD")]
	public char TipoCod { get; set; }

	[Required]
	[Column("CODIGO")]
	public int Codigo { get; set; }

}
