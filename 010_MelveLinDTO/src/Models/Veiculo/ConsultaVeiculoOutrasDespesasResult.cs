/*
 * One row of the OutrasDespesas lookup: a vehicle code and its DesModelo.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ConsultaVeiculoOutrasDespesasResult
    {
        public string Veiculo { get; set; }
        public string DesModelo { get; set; }
    }
}
