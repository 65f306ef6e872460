/*
 * Adds Empresa and Revenda properties to the BuscaSelRegistro base type.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinTransacaoSelRegistroModel : BuscaSelRegistro
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }
    }
}
