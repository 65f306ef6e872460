/*
 * Filter input that adds TipoCod, Codigo and a free-form FlagsItemRevenda string to the inherited
 * Empresa and Revenda keys.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;
public class FiltroDadosEcommerceListaFlagsModel : PecFlagItemRevendaBaseModel{

	[RegularExpression("[AIK]", ErrorMessage = "Apenas valor (K = Kit de Itens, I = Itens ou  A= Agrupamento)")]
	[Required]
	[Column("TIPO_COD")]
	public char TipoCod { get; set; }

	public string FlagsItemRevenda { get; set; }

	[Required]
	public int Codigo { get; set; }

}
