/*
 * Pairs new field values with the old key, matching the two parameters of the
 * PecFabricanteUpdateModel constructor.
 */
namespace MelveLin.DTO.Models.Pecas;

public class PecFabricanteEstruturaUpdateModel {
	public PecFabricanteModel NovosDadosRegistro { get; set; }
	public PecFabricanteBaseModel IdentificadorRegistro { get; set; }
}
