/*
 * Groups a vehicle string, order and client numbers, and UfCliente text; no validation or
 * behaviour is attached.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado.AprovacaoGerencialProposta
{
    public class PropostaClienteModel
    {
        public string Veiculo { get; set; }
        
        public int Pedido { get; set; }
        
        public int Cliente { get; set; }
        
        public string UfCliente { get; set; }
    }
}
