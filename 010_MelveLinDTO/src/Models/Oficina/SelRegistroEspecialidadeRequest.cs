/*
 * Adds no members to BuscaSelRegistro and only gives that search its own request type.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Oficina
{
	public class SelRegistroEspecialidadeRequest : BuscaSelRegistro
	{
	}
}
