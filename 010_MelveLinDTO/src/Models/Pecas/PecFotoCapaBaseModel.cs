/*
 * Holds only the IdFoto key, which PecFotoCapaModel extends.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecFotoCapaBaseModel {
	public long IdFoto { get; set; }
}
