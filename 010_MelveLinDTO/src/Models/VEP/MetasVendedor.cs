/*
 * Goal set for one seller in a company, dealer and AnoMes. The four key fields are required, and
 * every goal value defaults to 0.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP
{
    public class MetasVendedor
    {
        [Required]
        public int Empresa {  get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public long Vendedor { get; set; }

        [Required]
        public long AnoMes {  get; set; }

        /// <summary>
        /// Because each goal starts at 0, a goal left out of the input cannot be told apart from an
        /// explicit zero.
        /// </summary>
        public double ValorObjetivo { get; set; } = 0;
        public double QuantidadeObjetivo { get; set; } = 0;
        public double MetaMensalContatos { get; set; } = 0;
        public double LucroObjetivoValor { get; set; } = 0;
        public double LucroObjetivo { get; set; } = 0;
        public double ValorTicketMedio { get; set; } = 0;
    }
}
