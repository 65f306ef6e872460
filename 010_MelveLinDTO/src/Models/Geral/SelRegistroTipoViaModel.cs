/*
 * Reuses BuscaSelRegistro unchanged and adds no members of its own.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Geral
{
    public class SelRegistroTipoViaModel : BuscaSelRegistro
    {
    }
}
