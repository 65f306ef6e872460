/*
 * Reuses BuscaSelRegistro under a unit-of-measure name and adds no members.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelRegistroUnidadeMedida : BuscaSelRegistro
    {
    }
}
