/*
 * Extends the IdFoto key with CaminhoArquivo, UrlWeb and DataInclusao.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecFotoCapaModel : PecFotoCapaBaseModel {

	public string CaminhoArquivo { get; set; }
	public string UrlWeb { get; set; }
	/// <summary>
	/// Defaults to the local time at construction unless it is assigned.
	/// </summary>
	public DateTime DataInclusao { get; set; } = DateTime.Now;
}
