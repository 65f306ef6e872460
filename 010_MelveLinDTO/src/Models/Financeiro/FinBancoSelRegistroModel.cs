/*
 * Adds Empresa and Revenda filters to the inherited BuscaSelRegistro selection request.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinBancoSelRegistroModel : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
