/*
 * Extends BuscaSelRegistro with Empresa, Revenda and a RevendasSelecionadas string;
 * SelRegistroComDepartamento builds on it.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroVendedorRevendasRequest : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string RevendasSelecionadas { get; set; }
    }
}
