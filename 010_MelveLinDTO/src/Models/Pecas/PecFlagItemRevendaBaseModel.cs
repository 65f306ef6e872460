/*
 * Key pair of Empresa and Revenda, inherited by the flag request and filter models.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecFlagItemRevendaBaseModel {

	[Required]
	[Column("EMPRESA")]
	public int Empresa { get; set; }

	[Required]
	[Column("REVENDA")]
	public int Revenda { get; set; }

}
