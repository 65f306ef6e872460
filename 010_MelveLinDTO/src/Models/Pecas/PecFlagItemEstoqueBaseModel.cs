/*
 * Key pair of Empresa and Revenda mapped to the EMPRESA and REVENDA columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecFlagItemEstoqueBaseModel {

	[Required]
	[Column("EMPRESA")]
	public int Empresa { get; set; }

	[Required]
	[Column("REVENDA")]
	public int Revenda { get; set; }

}
