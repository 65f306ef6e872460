/*
 * Extends BuscaSelRegistro with Empresa, Revenda, a DepartamentoCampanha string and a
 * MultiplaEscolha flag that defaults to false.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroVendedorCampanhaRequest : BuscaSelRegistro
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string DepartamentoCampanha { get; set; }

        public bool MultiplaEscolha { get; set; }
    }
}
