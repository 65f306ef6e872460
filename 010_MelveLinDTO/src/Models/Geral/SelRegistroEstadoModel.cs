/*
 * Declares no members, so it carries only what BuscaSelRegistro defines.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Geral
{
    public class SelRegistroEstadoModel : BuscaSelRegistro
    {
    }
}
