/*
 * Adds the original copy and the altered copy of the editable Oficina data to the inherited
 * request keys.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class ConfirmaDetalhesOficina : DetalhesOficinaRequest
	{
		public DadosAlteradosOficina? DadosOriginais { get; set; }
		public DadosAlteradosOficina? DadosAlterados { get; set; }
	}
}
