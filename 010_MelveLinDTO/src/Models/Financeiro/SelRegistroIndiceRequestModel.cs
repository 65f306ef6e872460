/*
 * Adds an Empresa filter to the inherited BuscaSelRegistro selection request.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Financeiro
{
    public class SelRegistroIndiceRequestModel : BuscaSelRegistro
    {
        public int Empresa { get; set; }
    }
}
