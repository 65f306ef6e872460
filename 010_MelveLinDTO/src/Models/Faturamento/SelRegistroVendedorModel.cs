/*
 * Extends BuscaSelRegistro with Empresa, Revenda and Usuario ints and adds no validation.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroVendedorModel : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }
}
