/*
 * Pairs an optional stock item number with a quantity held as a double.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosCancelAgendamentoResponse
    {
        public int? ItemEstoque { get; set; }

        [Required()]
        public double Quantidade { get; set; }
    }
}
