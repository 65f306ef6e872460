/*
 * Declares an empty FatGrupoClienteModel and SelRegistroFatGrupoClienteModel, which adds nothing
 * to BuscaSelRegistro.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatGrupoClienteModel
    {
    }

    public class SelRegistroFatGrupoClienteModel : BuscaSelRegistro
    {
    }
}
