/*
 * Extends VeiVeiculoModel with NomeVendedor, NomeCliente, DesModelo, Proposta and Placa for
 * reservation query rows. Proposta is a nullable long, and ExistProposta is a single char.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ConsultaReservaVeiculoModel : VeiVeiculoModel
    {
        public string NomeVendedor { get; set; }
        public string NomeCliente { get; set; }
        public string DesModelo { get; set; }
        public long? Proposta { get; set; }
        public string Placa { get; set; }
        
        public char ExistProposta { get; set; }
    }
}
