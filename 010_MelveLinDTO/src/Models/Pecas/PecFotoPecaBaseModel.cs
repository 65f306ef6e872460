/*
 * Holds IdFoto, Empresa and ItemEstoquePub; PecFotoPecaModel extends this type and
 * PecFotoPecaRequestModel wraps it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecFotoPecaBaseModel{
	public long IdFoto { get; set; }
	public int Empresa { get; set; }
	public string ItemEstoquePub { get; set; }
}
