/*
 * Filter whose six members all carry Required; on the int and DateTime members that check cannot
 * fail, so only a null, empty or blank MarcaPecas is rejected.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;
public class FiltroPecGestDescarteDespachoCarcaceiroModel {

	[Required]
	public int Empresa { get; set; }

	[Required]
	public int Revenda { get; set; }

	[Required]
	public int GrupoPecas { get; set; }

	[Required]
	public string MarcaPecas { get; set; }

	[Required]
	public DateTime DataInicial { get; set; }

	[Required]
	public DateTime DataFinal { get; set; }
}
