/*
 * Wraps a PecFotoPecaBaseModel together with a separate Revenda value.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;
public class PecFotoPecaRequestModel {
	public PecFotoPecaBaseModel Foto { get; set; }
	public int Revenda { get; set; }
}
