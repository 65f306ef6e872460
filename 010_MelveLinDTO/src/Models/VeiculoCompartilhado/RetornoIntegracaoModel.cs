/*
 * Integration result holding an IntegracaoFi code, a Mensagem text and a Reserva flag that is
 * false unless set.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornoIntegracaoModel 
    {
        public int IntegracaoFi { get; set; }
        public string Mensagem { get; set; }
        public bool Reserva { get; set; }
    }
}
