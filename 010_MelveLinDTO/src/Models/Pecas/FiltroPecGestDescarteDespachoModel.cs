/*
 * Filter in which only Empresa, Revenda and Cliente are marked Required, while every other
 * criterion is nullable and can be left out.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;
public class FiltroPecGestDescarteDespachoModel {

	[Required]
	public int Empresa { get; set; }

	[Required]
	public int Revenda { get; set; }

	public long? NroRecibo { get; set; }

	/// <summary>
	/// Cliente is nullable, so unlike the plain int keys Required does reject a missing value here.
	/// </summary>
	[Required]
	public int? Cliente { get; set; }

	public long? NumeroNF { get; set; }
	public int? GrupoPecas { get; set; }
	public string MarcaPecas { get; set; }
	public DateTime? DataEmissao { get; set; }
	public DateTime? DataVencimento { get; set; }
}
