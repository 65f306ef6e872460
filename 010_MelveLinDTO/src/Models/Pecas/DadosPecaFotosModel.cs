/*
 * Holds Empresa, Revenda and ItemEstoquePub as plain properties with no validation attributes.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class DadosPecaFotosModel {
	public int Empresa { get; set; }
	public int Revenda { get; set; }
	public string ItemEstoquePub { get; set; }
}
