/*
 * Holds only the IdImagem key, which PecFotoImagemModel extends.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecFotoImagemBaseModel {
	public long IdImagem { get; set; } 
}
