/*
 * Carries a list of vehicle codes together with one new dealership price and the Empresa they
 * share.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AlteraPecoConcessionariaVeiculoModel
    {
        public List<string> Veiculos { get; set; }
        public decimal PrecoNovoConcessionaria { get; set; }
        public int Empresa { get; set; }
    }
}
