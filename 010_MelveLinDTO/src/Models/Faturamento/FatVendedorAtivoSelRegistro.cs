/*
 * Extends BuscaSelRegistro with Empresa, Revenda and a DepartamentosSelecionados string, none of
 * them validated here.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatVendedorAtivoSelRegistro : BuscaSelRegistro
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string DepartamentosSelecionados { get; set; }
    }
}
