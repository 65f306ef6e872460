/*
 * Adds an Empresa number to the members inherited from BuscaSelRegistro.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class SelRegistroFamiliaGrupoModel : BuscaSelRegistro
    {
        public int Empresa { get; set; }
    }
}
