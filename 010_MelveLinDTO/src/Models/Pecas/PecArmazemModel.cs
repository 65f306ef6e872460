/*
 * Input model for a stock location, with one quantity and a set of validated item fields. Null
 * Ordem passes its Range check, since Range only tests values that are present.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecArmazemModel
    {
        public String PegarDesteArmazem { get; set; }
        public decimal QuantArmazem { get; set; }

        [Range(0, 99999999)]
        public int ClienteArmazem { get; set; }
        public string Nome { get; set; }

        [Range(0, 9999999)]
        public int ItemEstoqueTela { get; set; }

        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        [MaxLength(2)]
        public string UnidadeMedida { get; set; }

        [Range(0, 999)]
        public int? Ordem { get; set; }

        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }
        public int ArmazemEmUso { get; set; }
    }
}
