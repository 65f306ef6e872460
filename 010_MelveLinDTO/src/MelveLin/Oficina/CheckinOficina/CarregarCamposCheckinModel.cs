/*
 * Request keyed by Empresa, Revenda and Bandeira for loading check-in form fields; annotations cap
 * Empresa at 999999, Revenda at 99 and Bandeira at 4 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace MelveLin.Oficina.CheckinOficina;

public class CarregarCamposCheckinModel
{
	[Required]
	[Range(0, 999999)]
	public int Empresa { get; set; }

	[Required]
	[Range(0, 99)]
	public int Revenda { get; set; }

	[Required]
	[MaxLength(4)]
	public string Bandeira { get; set; }
}
