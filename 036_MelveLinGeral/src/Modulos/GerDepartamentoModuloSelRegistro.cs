/*
 * Extends BuscaSelRegistro with two integer filters, Empresa and Revenda, a nullable
 * MutiplaEscolha flag and a Revendas string, all plain settable properties.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral.Modulos
{
    public class GerDepartamentoModuloSelRegistro : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public bool? MutiplaEscolha { get; set; }
        public string Revendas { get; set; }
    }
}
