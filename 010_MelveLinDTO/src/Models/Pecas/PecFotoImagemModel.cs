/*
 * Adds an IdFoto link and the Imagem string to the IdImagem key.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecFotoImagemModel : PecFotoImagemBaseModel {
	public long IdFoto { get; set; }
	public string Imagem { get; set; }
}
