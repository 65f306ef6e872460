/*
 * Adds init-only Empresa, EmpresaVeiculo, Revenda, Veiculo and Formula to the inherited cost
 * values. These can be set only in an object initializer, while the inherited values stay
 * settable.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo
{
    public class DadosCalculoCusteioModel : DadosValoresCusteioModel
    {

        public int Empresa { get; init; }
        public int EmpresaVeiculo { get; init; }
        public int Revenda { get; init; }
        public string Veiculo { get; init; }
        public string Formula { get; init; }
    }
}
